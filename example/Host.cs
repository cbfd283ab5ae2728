/*
 * Runs a text session against the engine: Start registers the scenes, queues one and runs two
 * frames, and Run turns each input line into an action. The first word picks a command; any other
 * word naming a KeyCode is held down for a number of frames. Most commands answer with Status, one
 * line of scene, time, player and canvas state, while show and prefs answer with their own text.
 * Format, index, argument and null-reference errors become a "Cannot read" line, and exceptions
 * thrown inside an invoked method become a "failed" line.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads a scene, runs frames and carries out typed commands, one a line, each
/// answered with a status line.
/// </summary>
public static class Host
{
    /// <summary>
    /// Canvas children that Status reports as open; each must be a direct child of Canvas, because
    /// Status uses Find's result without a null check.
    /// </summary>
    static readonly string[] Panels = { "PausePanel", "AudioSettingsPanel", "StorySecretsPanel", "EndOfLevelPanel" };

    public static string Start(string sceneName)
    {
        Scenes.Register();
        SceneManager.LoadScene(sceneName);
        // The load takes effect at the end of the first frame; the second runs the scene's Starts.
        Engine.Frame();
        Engine.Frame();
        return Status();
    }

    public static string Run(string line)
    {
        // RemoveEmptyEntries makes runs of spaces act as one separator, so a blank line gives no
        // words and reports status without running a frame.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return Status();
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    Frames(int.Parse(words[1]));
                    return Status();
                case "call":
                    Call(words[1], words.Length > 2 ? words[2] : null);
                    return Status();
                case "slide":
                    // The words between the command and the last one form the path, so names with
                    // spaces work. For "slide Canvas/AudioSettingsPanel/VolumeSlider 0.5", 0.5
                    // goes through the Slider setter, which clamps it and calls its listeners.
                    FindAny(string.Join(" ", words[1..^1])).GetComponent<Slider>().value = Number(words[^1]);
                    return Status();
                case "show":
                    return Show(FindAny(string.Join(" ", words[1..])));
                case "move":
                    // The last two words are x and y, and z becomes 0: "move Main Camera 5 2" puts
                    // "Main Camera" at (5, 2, 0).
                    FindAny(string.Join(" ", words[1..^2])).transform.position = new Vector3(Number(words[^2]), Number(words[^1]));
                    return Status();
                case "prefs":
                    return string.Join(Environment.NewLine, PlayerPrefs.entries.Select(e => $"{e.Key} = {e.Value}"));
            }
            // The letter check keeps Enum.TryParse from accepting numeric text such as "3", which
            // it would turn into a KeyCode value. None is rejected because it names no key.
            if (!char.IsLetter(words[0][0]) || !Enum.TryParse(words[0], out KeyCode key) || key == KeyCode.None)
            {
                return $"Cannot read '{line}': commands are KEY [frames], wait N, call Type.Method [arg], slide Path value, show Name, move Name x y, prefs.";
            }
            // Input clears its pressed set at each frame's end. So "Space 3" reads as GetKeyDown
            // only in the first of the three frames, and as held in all three.
            Input.PressKey(key);
            Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
            Input.ReleaseKey(key);
            return Status();
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is NullReferenceException)
        {
            return $"Cannot read '{line}': {e.Message}";
        }
        catch (TargetInvocationException e)
        {
            // MethodInfo.Invoke wraps whatever the called method throws, so the inner exception
            // holds the message to report.
            return $"'{line}' failed: {e.InnerException.Message}";
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    // What a UI button or slider does: the method is called on that component in the scene.
    static void Call(string target, string argument)
    {
        string[] parts = target.Split('.');
        // Behaviours come from every root's hierarchy in Engine.Objects order. The first one whose
        // object is active and whose class name matches exactly is used.
        Component component = Engine.Objects.Where(o => o.transform.parent == null)
            .SelectMany(o => o.GetComponentsInChildren<MonoBehaviour>())
            .FirstOrDefault(c => c.gameObject.activeInHierarchy && c.GetType().Name == parts[0])
            ?? throw new ArgumentException($"no active {parts[0]} in the scene");
        MethodInfo method = component.GetType().GetMethod(parts[1])
            ?? throw new ArgumentException($"{parts[0]} has no method {parts[1]}");
        ParameterInfo[] parameters = method.GetParameters();
        // Only the first parameter is filled, from the argument word converted with invariant
        // culture. "call SetAudioVolume.SetMusicVolume 0.25" passes the float 0.25, and a method
        // with no parameters gets null arguments.
        object[] arguments = parameters.Length == 0 ? null
            : new[] { Convert.ChangeType(argument, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
        method.Invoke(component, arguments);
    }

    // A name, or a path from a root such as "Canvas/PausePanel"; inactive objects included.
    public static GameObject FindAny(string path)
    {
        // The path splits at the first slash only. "Canvas/PausePanel" takes the root named
        // Canvas, then Transform.Find("PausePanel") below it. A bare name matches the first object
        // of that name at any depth.
        string[] parts = path.Split('/', 2);
        GameObject found = Engine.Objects.FirstOrDefault(o => o.name == parts[0] && (parts.Length == 1 || o.transform.parent == null));
        return (parts.Length == 1 ? found : found?.transform.Find(parts[1])?.gameObject)
            ?? throw new ArgumentException($"no object {path} in the scene");
    }

    static string Show(GameObject gameObject)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        Text text = gameObject.GetComponent<Text>();
        Image image = gameObject.GetComponent<Image>();
        Camera camera = gameObject.GetComponent<Camera>();
        SetAudioVolume audio = gameObject.GetComponent<SetAudioVolume>();
        string colliders = string.Join(",", gameObject.GetComponentsInChildren<Collider2D>().Select(c => c.name + ":" + c.enabled));
        return $"{gameObject.name} active={gameObject.activeInHierarchy} pos={(Vector2)gameObject.transform.position}"
            + (sprite == null ? "" : $" sprite={Name(sprite.color)} shown={sprite.enabled} flipX={sprite.flipX}")
            + (text == null ? "" : $" text=\"{text.text}\"")
            + (image == null ? "" : $" image={image.sprite?.name}")
            + (camera == null ? "" : $" size={camera.orthographicSize.ToString("F2", CultureInfo.InvariantCulture)}")
            + (audio == null ? "" : $" mixer={Volumes(audio.mixer)}")
            + (colliders == "" ? "" : $" colliders={colliders}");
    }

    static string Volumes(AudioMixer mixer)
    {
        return string.Join(",", new[] { "MasterVolume", "EffectsVolume", "MusicVolume" }.Select(name =>
        {
            // A name the mixer holds no value for prints as 0.00, the out value's default.
            mixer.GetFloat(name, out float value);
            return name + ":" + value.ToString("F2", CultureInfo.InvariantCulture);
        }));
    }

    public static string Status()
    {
        string status = $"scene={SceneManager.GetActiveScene().name} t={Time.time:F2} timeScale={Time.timeScale}";
        GameObject player = GameObject.Find("Player");
        GameObject canvas = GameObject.Find("Canvas");
        PlayerController controller = player?.GetComponent<PlayerController>();
        PlayerMovement movement = controller?.GetPlayerMovement();
        // A level that has not run its first frame yet shows only the scene.
        if (movement == null || canvas == null)
        {
            return status;
        }
        // isGrounded is private, so it is read by reflection. If the field is renamed, GetField
        // returns null and this line throws.
        bool grounded = (bool)typeof(PlayerMovement).GetField("isGrounded", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(movement);
        string open = string.Join(",", Panels.Where(p => canvas.transform.Find(p).gameObject.activeSelf));
        return status + $" form={controller.GetCurrentForm()} colour={Name(controller.GetCurrentColor())} layer={movement.gameObject.layer}"
            + $" pos={(Vector2)movement.transform.position} vel={movement.GetComponent<Rigidbody2D>().velocity}"
            + $" dead={movement.IsDead()} grounded={grounded}"
            + $" coins={Text(canvas, "Counters/Coin/CoinCounter")} secrets={Text(canvas, "Counters/Secret/SecretCounter")}"
            + $" timer={Text(canvas, "Timer")} panels={(open == "" ? "none" : open)}";
    }

    static string Text(GameObject canvas, string path)
    {
        return canvas.transform.Find(path).GetComponent<Text>().text;
    }

    static string Name(Color color)
    {
        return color == Color.white ? "white" : color == Color.red ? "red" : color == Color.blue ? "blue" : color.ToString();
    }
}
