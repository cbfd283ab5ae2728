// A plain stand-in for the game engine, not the engine: behaviours, their messages by name and
// their coroutines, with the attributes the scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it sends neither OnEnable nor OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine };
            // Runs to its first yield at once, as the engine does.
            if (coroutine.MoveNext())
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            Coroutine coroutine = StartCoroutine((IEnumerator)Send(methodName, value));
            coroutine.methodName = methodName;
            return coroutine;
        }

        // Stops the coroutines started by this name.
        public void StopCoroutine(string methodName)
        {
            coroutines.RemoveAll(c => c.methodName == methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            coroutines.RemoveAll(c => c.routine == routine);
        }

        public void StopAllCoroutines()
        {
            coroutines.Clear();
        }

        // Calls a method by name, private ones included, with or without its one argument.
        internal object Send(string methodName, object value = null)
        {
            Type type = GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, methodName)] = method;
            }
            if (method == null)
            {
                return null;
            }
            return method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            copy.coroutines = new List<Coroutine>();
            return copy;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal string methodName;
        int yieldedFrame;
        double resumeAt;

        internal bool Ready
        {
            get { return Engine.frameCount > yieldedFrame && Time.clock + 1e-6 >= resumeAt; }
        }

        internal bool MoveNext()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            yieldedFrame = Engine.frameCount;
            // Only WaitForSeconds delays a resume in this stub. Any other yielded value, a
            // Coroutine included, resumes on the next frame, whereas Unity waits for a yielded
            // Coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds wait ? Time.clock + wait.seconds : 0;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class TextArea : Attribute
    {
    }

    public class Tooltip : Attribute
    {
        public Tooltip(string tooltip)
        {
        }
    }

    public class Range : Attribute
    {
        public Range(float min, float max)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
