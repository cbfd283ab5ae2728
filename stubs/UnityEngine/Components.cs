// A plain stand-in for the game engine, not the engine: camera, sprites, trails, particles,
// animator, sound and UI components keep the state the scripts set; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        // The first active camera tagged "MainCamera".
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Color color = Color.white;
        public bool flipX;
        public Sprite sprite;
    }

    public class TrailRenderer : Component
    {
        public Color startColor, endColor;
    }

    public class ParticleSystem : Component
    {
        Color color = Color.white;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // Writes through to its particle system, as the engine's module does.
        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                get { return system.color; }
                set { system.color = value; }
            }
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public int playCount { get; private set; }

        public void Play()
        {
            playCount++;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Setting minValue or maxValue here leaves the current value unclamped, whereas Unity's
        /// Slider reclamps it at once.
        /// </summary>
        public float minValue = 0f, maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        // Clamped to its range; listeners hear of each change.
        public float value
        {
            get { return current; }
            set
            {
                float clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        public class SliderEvent
        {
            List<Action<float>> listeners = new List<Action<float>>();

            public void AddListener(Action<float> call)
            {
                listeners.Add(call);
            }

            public void Invoke(float value)
            {
                listeners.ForEach(l => l(value));
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// This stub stores any name and returns true, while Unity's mixer returns false for a
        /// parameter it does not expose. GetFloat here returns false for names never set, where
        /// Unity reads the mixer's own values.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return floats.TryGetValue(name, out value);
        }
    }
}

namespace TMPro
{
    // The scripts import this namespace and use nothing from it.
    internal static class Placeholder
    {
    }
}
