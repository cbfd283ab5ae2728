/*
 * Registers four scenes in build order, each with code that creates its objects when SceneManager
 * loads it. The objects come from a few Make helpers that name, parent and place them and can add
 * a coloured sprite and a sized box collider. Level 1 is a strip of obstacles along x on one long
 * ground. References between its objects are set directly on public fields, or through SetField
 * reflection for private ones. The canvas tree keeps the names and nesting that Host and the
 * scripts look up, such as Canvas/Timer and Canvas/Counters/Coin/CoinCounter.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes in code, as the editor's scene files would: objects, names, tags, layers,
/// components and the fields the editor sets. Art and sounds are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set on the first Register, so a second call returns at once instead of appending every scene
    /// again.
    /// </summary>
    static bool registered;

    public static void Register()
    {
        if (registered)
        {
            return;
        }
        registered = true;
        // AddScene appends, so this order gives build indices 0 to 3: MainMenuScene 0, Level 1 1,
        // Victory 2, SpecialThanks 3.
        SceneManager.AddScene("MainMenuScene", BuildMainMenu);
        SceneManager.AddScene("Level 1", BuildLevel1);
        SceneManager.AddScene("Victory", () => Make("VictoryMenu", 0, 0).AddComponent<VictoryMenu>());
        // An empty build: loading it clears every object not kept across loads and adds nothing.
        SceneManager.AddScene("SpecialThanks", () => { });
    }

    static void BuildMainMenu()
    {
        MakeMusic();
        GameObject storyPanel = Make("StoryPanel", 0, 0);
        StoryPlayer storyPlayer = Make("StoryPlayer", 0, 0).AddComponent<StoryPlayer>();
        SetField(storyPlayer, "storyPlayerPanel", storyPanel);
        SetField(storyPlayer, "image", storyPanel.AddComponent<Image>());
        SetField(storyPlayer, "sprites", new[] { Blank("Story1"), Blank("Story2"), Blank("Story3") });
        Make("SpecialThanks", 0, 0).AddComponent<SpecialThanks>();
    }

    static void BuildLevel1()
    {
        // 120 wide and centred at (40, -1), the ground spans x -20 to 100 with its top at y 0,
        // where most of the level's objects rest.
        Make("Ground", 40, -1, Color.white, 120, 2).layer = LayerMask.NameToLayer("Ground");
        Make("LeftWall", -11, 10, Color.white, 2, 30).layer = LayerMask.NameToLayer("Ground");

        // Prefabs the scripts spawn copies of
        GameObject prefabs = Make("Prefabs", 0, -20);
        // Each sound prefab is an AudioSource with a blank clip. Their lengths are 2, 1, 1 and 0.5
        // seconds, and all sit under one parent at y -20.
        GameObject deathSound = Sound("DeathSound", prefabs, 2f);
        GameObject coinSound = Sound("CoinSound", prefabs, 1f);
        GameObject secretSound = Sound("SecretSound", prefabs, 1f);
        GameObject pushBackSound = Sound("PushBackSound", prefabs, 0.5f);

        GameObject respawnPoint = Make("RespawnPoint1", 0, 1, 1, 2, true);
        respawnPoint.AddComponent<RespawnPoint>();

        // Player and its two forms
        GameObject player = Make("Player", 0, 0);
        player.tag = "Player";
        PlayerController playerController = player.AddComponent<PlayerController>();
        playerController.inkMan = MakeForm("InkMan", player, deathSound, respawnPoint.transform);
        playerController.bounceMan = MakeForm("BounceMan", player, deathSound, respawnPoint.transform);

        GameObject mainCamera = Make("Main Camera", 0, 0);
        mainCamera.tag = "MainCamera";
        // Make puts every object at z 0, so the camera is moved back to -10 afterwards.
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>();
        CameraController cameraController = mainCamera.AddComponent<CameraController>();
        // With the maximum below, these bound the camera to x -10 to 80 and y -5 to 20.
        cameraController.minimumWorldPosition = new Vector2(-10, -5);
        cameraController.maximumWorldPosition = new Vector2(80, 20);

        MakeCanvas();
        MakeMusic();

        // The level, left to right
        Drop("RedDrop", 4, Color.red, "Red");
        Drop("BlueDrop", 6, Color.blue, "Blue");
        // A centre at y 1.5 with height 3 puts the wall's bottom on the ground top at 0. The
        // spring and spikes, at 0.25 with height 0.5, rest there the same way.
        Make("RedWall", 9, 1.5f, Color.red, 1, 3).AddComponent<ColoredWall>();
        Coin("Coin1", 12, coinSound);
        Coin("Coin2", 13, coinSound);
        Make("Spring", 17, 0.25f, Color.red, 2, 0.5f).AddComponent<BoostPlayerOnCollision>();

        GameObject pushBlock = Make("PushBlock", 21, 1, Color.blue, 1, 2, true);
        Make("PushParticles", 0, 0, pushBlock).AddComponent<ParticleSystem>();
        PushPlayerOnCollision push = pushBlock.AddComponent<PushPlayerOnCollision>();
        push.force = 600f;
        push.pushBackAudio = pushBackSound;

        Make("RespawnPoint2", 24, 1, 1, 2, true).AddComponent<RespawnPoint>();
        Make("DeathSpikes", 27, 0.25f, Color.white, 2, 0.5f).AddComponent<KillPlayerOnCollision>();
        // This geyser has isButtonActivated off, while Geyser1 and Geyser2 below are listed under
        // the button.
        Make("TimedGeyser", 31, 1, Color.white, 1, 2).AddComponent<GeyserTrap>().isButtonActivated = false;

        GameObject enemy = Make("RedEnemy", 35, 0.5f, Color.red, 1, 1);
        enemy.tag = "Enemy";
        // The enemy's body is kinematic, and its child PlatformCollider starts disabled.
        enemy.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        BoxCollider2D platformCollider = Make("PlatformCollider", 0, 0, enemy).AddComponent<BoxCollider2D>();
        platformCollider.enabled = false;
        EnemyAIController enemyAI = enemy.AddComponent<EnemyAIController>();
        // The two end points are root objects, not children of the enemy, at x 35 and 39 at the
        // enemy's height.
        enemyAI.startTransform = Make("EnemyStart", 35, 0.5f).transform;
        enemyAI.endTransform = Make("EnemyEnd", 39, 0.5f).transform;
        enemyAI.speed = 2f;

        GeyserButton geyserButton = Make("GeyserButton", 39.5f, 0.25f, Color.white, 0.5f, 0.5f, true).AddComponent<GeyserButton>();
        geyserButton.firstTraps = new List<GeyserTrap> { Make("Geyser1", 42, 1, Color.white, 1, 2).AddComponent<GeyserTrap>() };
        geyserButton.secondTraps = new List<GeyserTrap> { Make("Geyser2", 43, 1, Color.white, 1, 2).AddComponent<GeyserTrap>() };
        // Geyser2 is deactivated before the build ends, so Awake skips its behaviours when the
        // finished scene is woken.
        geyserButton.secondTraps[0].gameObject.SetActive(false);

        Destroy doorSwitch = Make("DoorSwitch", 47, 0.25f, Color.white, 1, 0.5f).AddComponent<Destroy>();
        doorSwitch.Door = Make("Door", 50, 2, Color.white, 1, 4);
        doorSwitch.timeDelay = 3f;

        TeleportTrigger teleport = Make("Teleport", 53, 1, 1, 2, true).AddComponent<TeleportTrigger>();
        // teleportTo is private, so it goes through SetField. The target is a bare transform 5
        // units past the teleport.
        SetField(teleport, "teleportTo", Make("TeleportTarget", 58, 1).transform);

        GameObject secret = Make("Secret", 61, 0.5f, Color.white, 0.5f, 0.5f, true);
        secret.tag = "Secret";
        PickUpSecret pickUpSecret = secret.AddComponent<PickUpSecret>();
        pickUpSecret.secretText = "A secret page of the painter's diary.";
        pickUpSecret.soundPrefab = secretSound;

        Make("CycleFormsTrigger", 64, 1, 1, 2, true).AddComponent<CycleFormsTrigger>();

        GameObject paintWorld = Make("PaintWorldTrigger", 70, 1, 1, 2, true);
        paintWorld.tag = "PaintWorldTrigger";
        paintWorld.AddComponent<PaintWorldTrigger>().levelNameToLoad = "Victory";

        Make("LoadLevelTrigger", 76, 1, 1, 2, true).AddComponent<LoadLevelTrigger>().levelNameToLoad = "SpecialThanks";
    }

    static GameObject MakeForm(string name, GameObject player, GameObject deathSound, Transform respawnPoint)
    {
        // The name alone decides the form. InkMan starts active with a box collider. BounceMan
        // starts inactive with a circle collider, a slam effect child and its three abilities off.
        bool isInkMan = name == "InkMan";
        GameObject form = Make(name, 0, 0.5f, player);
        form.tag = "Player";
        form.SetActive(isInkMan);
        form.AddComponent<SpriteRenderer>();
        form.AddComponent<Rigidbody2D>();
        if (isInkMan)
        {
            form.AddComponent<BoxCollider2D>();
        }
        else
        {
            form.AddComponent<CircleCollider2D>();
        }
        form.AddComponent<Animator>();
        Make("Trail", -0.4f, 0, form).AddComponent<TrailRenderer>();
        Make("Particles", 0, 0, form).AddComponent<ParticleSystem>();
        // Awake is held back while Engine.BuildScene runs the build, so the fields set after
        // AddComponent are in place when this behaviour first wakes.
        PlayerMovement movement = form.AddComponent<PlayerMovement>();
        movement.jumpAudio = form.AddComponent<AudioSource>();
        movement.deathAudioPrefab = deathSound;
        movement.respawnPoint = respawnPoint;
        if (!isInkMan)
        {
            GameObject slamEffect = Make("SlamEffect", 0, -0.5f, form);
            slamEffect.AddComponent<ParticleSystem>();
            slamEffect.AddComponent<AudioSource>();
            // Each ability is granted by the first switch to its form.
            movement.canFloat = false;
            movement.canJump = false;
            movement.canSlam = false;
        }
        return form;
    }

    static void MakeCanvas()
    {
        GameObject canvas = Make("Canvas", 0, 0);
        InputManager inputManager = canvas.AddComponent<InputManager>();
        inputManager.selectedResumeSprite = Blank("SelectedResume");
        inputManager.selectedAudioSprite = Blank("SelectedAudio");
        inputManager.selectedQuitSprite = Blank("SelectedQuit");
        inputManager.selectedResetSprite = Blank("SelectedReset");
        // PickupCounter sits on the canvas itself, where PaintWorldTrigger finds it with
        // GetComponentInChildren.
        canvas.AddComponent<PickupCounter>();

        // Timer is a direct child of Canvas because Host.Status reads it by the path "Timer".
        GameObject timer = Make("Timer", 0, 0, canvas);
        timer.AddComponent<Text>();
        timer.AddComponent<LevelTimerCounter>();
        Button("JumpButton", canvas);
        Button("SlamButton", canvas).SetActive(false);
        Button("CycleColorsButton", canvas).SetActive(false);

        GameObject pausePanel = Panel("PausePanel", canvas);
        foreach (string button in new[] { "ResumeButton", "AudioButton", "QuitToMenuButton", "ResetButton" })
        {
            Button(button, pausePanel);
        }

        GameObject audioPanel = Panel("AudioSettingsPanel", canvas);
        SetAudioVolume audioVolume = audioPanel.AddComponent<SetAudioVolume>();
        // A fresh mixer holds no values, so Host prints each volume as 0.00 until something sets
        // them.
        audioVolume.mixer = new AudioMixer();
        // Each slider's listener is the matching SetAudioVolume method, so changing a slider calls
        // it with the clamped value.
        audioVolume.volumeSlider = VolumeSlider("VolumeSlider", audioPanel, audioVolume.SetMasterVolume);
        audioVolume.effectsSlider = VolumeSlider("EffectsSlider", audioPanel, audioVolume.SetEffectsVolume);
        audioVolume.musicSlider = VolumeSlider("MusicSlider", audioPanel, audioVolume.SetMusicVolume);
        audioVolume.selectedVolumeSprite = Blank("SelectedVolume");
        audioVolume.selectedEffectsSprite = Blank("SelectedEffects");
        audioVolume.selectedMusicSprite = Blank("SelectedMusic");

        GameObject secretsPanel = Panel("StorySecretsPanel", canvas);
        GameObject parent = secretsPanel;
        // Each name is nested under the previous one, giving StorySecretsPanel/Scroll
        // View/Viewport/Content/StorySecretsText; only the last gets the Text.
        foreach (string child in new[] { "Scroll View", "Viewport", "Content", "StorySecretsText" })
        {
            parent = Make(child, 0, 0, parent);
        }
        parent.AddComponent<Text>();

        Panel("EndOfLevelPanel", canvas);

        GameObject counters = Make("Counters", 0, 0, canvas);
        // This nesting gives Counters/Coin/CoinCounter and Counters/Secret/SecretCounter, the
        // paths Host.Status reads the counts from.
        Make("CoinCounter", 0, 0, Make("Coin", 0, 0, counters)).AddComponent<Text>();
        Make("SecretCounter", 0, 0, Make("Secret", 0, 0, counters)).AddComponent<Text>();
    }

    static void MakeMusic()
    {
        GameObject music = Make("BackgroundMusic", 0, 0);
        music.AddComponent<AudioSource>();
        music.AddComponent<BackgroundMusic>();
    }

    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        GameObject gameObject = new GameObject(name);
        // A null parent makes the object a root. The position is local, so children are placed
        // relative to their parent and roots in world space.
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    // An object with a sprite of the given colour and a box collider of the given size.
    static GameObject Make(string name, float x, float y, Color color, float width, float height, bool isTrigger = false)
    {
        GameObject gameObject = Make(name, x, y, width, height, isTrigger);
        gameObject.AddComponent<SpriteRenderer>().color = color;
        return gameObject;
    }

    static GameObject Make(string name, float x, float y, float width, float height, bool isTrigger)
    {
        GameObject gameObject = Make(name, x, y);
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return gameObject;
    }

    static void Drop(string name, float x, Color color, string layerName)
    {
        ColorDrop drop = Make(name, x, 0.5f, color, 0.5f, 0.5f, true).AddComponent<ColorDrop>();
        drop.color = color;
        // GetMask gives a bitmask with the layer's bit set, not the layer index that NameToLayer
        // gives for the ground.
        drop.colorLayer = LayerMask.GetMask(layerName);
    }

    static void Coin(string name, float x, GameObject coinSound)
    {
        GameObject coin = Make(name, x, 0.5f, Color.white, 0.5f, 0.5f, true);
        coin.tag = "Coin";
        coin.AddComponent<PickUpItem>().coinSoundPrefab = coinSound;
    }

    static GameObject Sound(string name, GameObject parent, float seconds)
    {
        GameObject sound = Make(name, 0, 0, parent);
        sound.AddComponent<AudioSource>().clip = new AudioClip { name = name, length = seconds };
        return sound;
    }

    static GameObject Panel(string name, GameObject parent)
    {
        GameObject panel = Make(name, 0, 0, parent);
        // Panels start inactive, so Host lists a panel as open only after something activates it.
        panel.SetActive(false);
        return panel;
    }

    static GameObject Button(string name, GameObject parent)
    {
        GameObject button = Make(name, 0, 0, parent);
        // The blank sprite takes the button's name, so Host's show prints that name after image=.
        button.AddComponent<Image>().sprite = Blank(name);
        return button;
    }

    static Slider VolumeSlider(string name, GameObject parent, System.Action<float> onValueChanged)
    {
        GameObject sliderObject = Make(name, 0, 0, parent);
        Slider slider = sliderObject.AddComponent<Slider>();
        // The range and start value are set before the listener is added, so moving the value from
        // 0 to 1 here calls no setter during the build.
        slider.minValue = 0.001f;
        slider.value = 1f;
        slider.onValueChanged.AddListener(onValueChanged);
        Button("Button", sliderObject);
        return slider;
    }

    static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    // Private [SerializeField] fields are set by name, as the editor's serializer does.
    static void SetField(object target, string field, object value)
    {
        // GetField looks only at non-public instance fields of the runtime type. A wrong name
        // gives null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
