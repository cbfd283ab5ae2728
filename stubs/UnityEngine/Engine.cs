// A plain stand-in for the game engine, not the engine: the frame loop the host drives, with time,
// input, platform, player preferences and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: one call to Frame runs one frame of 1/60 s.
    /// </summary>
    public static class Engine
    {
        const float FrameSeconds = 1f / 60f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static int frameCount;
        static List<(GameObject gameObject, double at)> destroys = new List<(GameObject, double)>();

        // Host call: every object of the scene and those kept across loads, in creation order.
        public static IReadOnlyList<GameObject> Objects
        {
            get { return objects; }
        }

        public static void Frame()
        {
            frameCount++;
            // Every frame lasts exactly 1/60 s of game time, scaled by timeScale, rather than the
            // measured frame time Unity uses.
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Time.clock += Time.deltaTime;

            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.awoken && !behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            // One FixedUpdate and one physics step run per frame here, while Unity runs them on
            // their own fixed timestep, zero or more times a frame.
            if (Time.timeScale > 0)
            {
                SendToStarted("FixedUpdate");
                Physics2D.Step();
            }
            SendToStarted("Update");
            // Coroutines resume here even for behaviours whose object is inactive, whereas Unity
            // stops a behaviour's coroutines when its object is deactivated.
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToList())
                {
                    if (behaviour.coroutines.Contains(coroutine) && coroutine.Ready && !coroutine.MoveNext())
                    {
                        behaviour.coroutines.Remove(coroutine);
                    }
                }
            }
            foreach (var destroy in destroys.Where(d => d.at <= Time.clock + 1e-6).ToList())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.gameObject);
            }
            SceneManager.LoadPending();
            Input.EndFrame();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void SendToStarted(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send(message);
                }
            }
        }

        // Awake runs once for each behaviour whose object is active, in creation order; while the
        // host builds a scene it waits until the scene is whole.
        internal static void AwakeActive()
        {
            if (building)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
            }
        }

        internal static void Destroy(GameObject gameObject, float delay)
        {
            destroys.Add((gameObject, Time.clock + delay));
        }

        internal static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            gameObject.transform.SetParent(null);
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>())
            {
                behaviour.StopAllCoroutines();
            }
            gameObject.destroyed = true;
            objects.Remove(gameObject);
        }

        internal static void BuildScene(Action build)
        {
            foreach (GameObject gameObject in objects.Where(o => !o.transform.root.gameObject.keptOnLoad).ToList())
            {
                DestroyNow(gameObject);
            }
            building = true;
            build();
            building = false;
            AwakeActive();
        }
    }

    public static class Time
    {
        internal static double clock;
        public static float deltaTime;
        public static float timeScale = 1f;

        public static float time
        {
            get { return (float)clock; }
        }
    }

    public enum KeyCode
    {
        None, Space, LeftShift, LeftControl, Escape, Period, T, Y, A, D, LeftArrow, RightArrow
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        public static float GetAxisRaw(string axisName)
        {
            float right = held.Contains(KeyCode.RightArrow) || held.Contains(KeyCode.D) ? 1f : 0f;
            float left = held.Contains(KeyCode.LeftArrow) || held.Contains(KeyCode.A) ? 1f : 0f;
            // Only the arrow and A/D keys drive Horizontal here. Any other axis name gives 0,
            // where Unity throws for an axis that is not set up.
            return axisName == "Horizontal" ? right - left : 0f;
        }

        // Host calls: a key goes down and stays held until released.
        public static void PressKey(KeyCode key)
        {
            if (held.Add(key))
            {
                pressed.Add(key);
            }
        }

        public static void ReleaseKey(KeyCode key)
        {
            held.Remove(key);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer, Android
    }

    public static class Application
    {
        // Set by the host before the first scene loads.
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        public static SortedDictionary<string, object> entries = new SortedDictionary<string, object>();

        public static void SetString(string key, string value)
        {
            entries[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return entries.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            entries[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return entries.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            entries[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return entries.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static void DeleteAll()
        {
            entries.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        static List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene activeScene = new Scene { buildIndex = -1 };
        static int pending = -1;

        // Host call: scenes are registered in build order, each with the code that builds it.
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static void LoadScene(string sceneName)
        {
            int index = scenes.FindIndex(s => s.name == sceneName);
            if (string.IsNullOrEmpty(sceneName) || index < 0)
            {
                Console.Error.WriteLine($"Error: scene '{sceneName}' cannot be loaded: no scene of that name is in the build list.");
                return;
            }
            pending = index;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
            {
                Console.Error.WriteLine($"Error: scene {sceneBuildIndex} cannot be loaded: no scene has that build index.");
                return;
            }
            pending = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        internal static void LoadPending()
        {
            if (pending < 0)
            {
                return;
            }
            activeScene = new Scene { name = scenes[pending].name, buildIndex = pending };
            pending = -1;
            Engine.BuildScene(scenes[activeScene.buildIndex].build);
        }
    }
}
