// Stand-in for the Unity engine's player loop: Unity can't run here. The host (example/) calls RunFrame
// once a frame: Start once before a behaviour's first Update, FixedUpdate at fixed 0.02 s steps, Update,
// coroutines, then the destroys that are due. Only objects active in the hierarchy take part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FIXED_STEP = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static float fixedTime;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float waitUntil;
        }

        /// <summary>
        /// The objects of the scene that have no parent, in the order they were made.
        /// </summary>
        public static List<GameObject> Roots()
        {
            return objects.FindAll(o => o.transform.parent == null);
        }

        /// <summary>
        /// Empties the scene and starts the clock again, for a new scene.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            destroys.Clear();
            Time.time = fixedTime = 0;
            Input.touches = new Touch[0];
            Input.pressedButton = null;
        }

        public static void RunFrame(float deltaTime)
        {
            Time.time += deltaTime;
            Call("Start");
            while (fixedTime + FIXED_STEP <= Time.time + 0.0001f)
            {
                fixedTime += FIXED_STEP;
                // Time.time keeps the frame's time during these calls, where Unity reports the
                // fixed step's time inside FixedUpdate.
                Time.deltaTime = FIXED_STEP;
                Call("FixedUpdate");
            }
            Time.deltaTime = deltaTime;
            // No LateUpdate is ever called, unlike Unity.
            Call("Update");

            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner.gameObject.activeInHierarchy || routine.owner.destroyed)
                    routines.Remove(routine);
                else if (Time.time >= routine.waitUntil && Step(routine))
                    routines.Remove(routine);
            }

            foreach (KeyValuePair<Object, float> pending in destroys.ToArray())
            {
                if (pending.Value <= Time.time)
                {
                    destroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            Input.pressedButton = null;
        }

        static void Call(string methodName)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour behaviour = c as MonoBehaviour;
                    if (behaviour == null || !go.activeInHierarchy)
                        continue;
                    if (methodName == "Start")
                    {
                        if (behaviour.started)
                            continue;
                        behaviour.started = true;
                    }
                    else if (!behaviour.started)
                        continue;
                    Message(behaviour, methodName);
                }
            }
        }

        // Calls the behaviour's own method of that name without parameters, when it has one.
        static void Message(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
                Invoke(behaviour, method, null);
        }

        internal static void Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Awaken(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour behaviour = c as MonoBehaviour;
                if (behaviour == null || behaviour.awoken || !go.activeInHierarchy)
                    continue;
                behaviour.awoken = true;
                Message(behaviour, "Awake");
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeInHierarchy)
                    Awaken(child);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator enumerator)
        {
            Routine routine = new Routine();
            routine.owner = owner;
            routine.stack.Push(enumerator);
            if (!Step(routine))
                routines.Add(routine);
            return new Coroutine();
        }

        // Runs a coroutine up to its next yield; true once it has ended.
        static bool Step(Routine routine)
        {
            while (routine.stack.Count > 0)
            {
                IEnumerator top = routine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    return true;
                }
                if (!moved)
                {
                    routine.stack.Pop();
                    continue;
                }
                IEnumerator nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    routine.stack.Push(nested);
                    continue;
                }
                WaitForSeconds wait = top.Current as WaitForSeconds;
                // A yielded Coroutine, or any other value, resumes next frame, where Unity waits
                // for that coroutine to end.
                routine.waitUntil = wait == null ? 0 : Time.time + wait.seconds;
                return false;
            }
            return true;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null))
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            // No OnDisable or OnDestroy is sent to destroyed behaviours, unlike Unity.
            GameObject go = obj as GameObject;
            if (go == null)
            {
                obj.destroyed = true;
                return;
            }
            for (int i = go.transform.childCount - 1; i >= 0; i--)
                DestroyNow(go.transform.GetChild(i).gameObject);
            foreach (Component c in go.components)
                c.destroyed = true;
            go.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
