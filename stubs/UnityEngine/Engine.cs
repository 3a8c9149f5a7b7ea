// The engine's frame loop, for the host that stands in for Unity: steps frames of 1/30 s and runs
// Start/Update, the simulated Rigidbody2D, Invoke, coroutines and end-of-frame destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at, repeat;
        }

        /// <summary>Every live object of the scene, active or not.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Steps the frame loop for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Removes the whole scene and everything pending, for a new start.</summary>
        public static void Clear()
        {
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
        }

        static void Frame()
        {
            frame++;
            // Time.time and deltaTime advance by exactly 1/30 s each frame, whatever real time
            // passes, unlike Unity's measured frame times.
            Time.time = frame * FrameTime;
            Time.deltaTime = FrameTime;
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                if (body.simulated)
                {
                    // Only Physics2D.gravity moves bodies, once per frame; gravityScale, mass,
                    // drag and collisions are not modelled, and Unity steps physics on its fixed
                    // timestep instead.
                    body.velocity += Physics2D.gravity * FrameTime;
                    body.transform.position += (Vector3)(body.velocity * FrameTime);
                    body.transform.Rotate(new Vector3(0, 0, body.angularVelocity * FrameTime));
                }
            }
            foreach (Behaviour behaviour in Live<Behaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (Behaviour behaviour in Live<Behaviour>().Where(b => b.started))
            {
                Send(behaviour, "Update");
            }
            foreach (Invocation invocation in invokes.ToList())
            {
                if (Due(invocation.at) && invokes.Contains(invocation) && !invocation.target.gameObject.destroyed)
                {
                    if (invocation.repeat < 0)
                    {
                        invokes.Remove(invocation);
                    }
                    else
                    {
                        invocation.at += invocation.repeat;
                    }
                    Send(invocation.target, invocation.method);
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.www != null)
                {
                    coroutine.www.Wait();
                    coroutine.Step();
                }
                else if (!coroutine.done && Due(coroutine.wakeAt))
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var entry in destroys.Where(d => Due(d.at)).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.obj);
            }
        }

        static bool Due(float at)
        {
            return Time.time + 0.0001f >= at;
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            return objects.ToList().SelectMany(o => o.components.OfType<T>().ToList())
                .Where(c => c.gameObject.activeInHierarchy && c.gameObject.components.Contains(c));
        }

        static void DestroyNow(Object obj)
        {
            // A destroyed component is only detached and flagged; no OnDisable or OnDestroy is
            // sent to it, unlike Unity.
            if (obj is Component component && !(obj is Transform))
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            GameObject gameObject = obj as GameObject ?? (obj as Component)?.gameObject;
            if (gameObject == null || gameObject.destroyed)
            {
                return;
            }
            gameObject.transform.parent = null;
            gameObject.SetActive(false);
            foreach (GameObject o in Subtree(gameObject))
            {
                // The destroyed objects' scripts get no OnDestroy message here, unlike Unity.
                o.destroyed = true;
                objects.Remove(o);
                invokes.RemoveAll(i => i.target.gameObject == o);
                StopCoroutines(o);
            }
        }

        static void StopCoroutines(GameObject o)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner.gameObject == o))
            {
                coroutine.done = true;
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            }
            return list;
        }

        /// <summary>Applies a change, then sends Awake/OnEnable or OnDisable where the active state in
        /// the hierarchy changed; going inactive stops that object's coroutines.</summary>
        internal static void ChangeActive(GameObject root, Action change)
        {
            List<GameObject> subtree = Subtree(root);
            bool[] before = subtree.Select(o => o.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject o = subtree[i];
                if (!before[i] && o.activeInHierarchy)
                {
                    foreach (Behaviour behaviour in o.components.OfType<Behaviour>().ToList())
                    {
                        if (o.activeInHierarchy)
                        {
                            Enable(behaviour);
                        }
                    }
                }
                else if (before[i] && !o.activeInHierarchy)
                {
                    StopCoroutines(o);
                    foreach (Behaviour behaviour in o.components.OfType<Behaviour>().Where(b => b.awoken).ToList())
                    {
                        Send(behaviour, "OnDisable");
                    }
                }
            }
        }

        internal static void Enable(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            Send(behaviour, "OnEnable");
        }

        internal static GameObject Clone(GameObject source, bool root = true)
        {
            GameObject clone = new GameObject(source.name);
            // The root copy starts inactive and its Behaviours unawoken, so Awake and OnEnable
            // wait for a later activation; Unity's Instantiate keeps the source's active state and
            // wakes an active copy at once.
            clone.activeSelf = !root && source.activeSelf;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.eulerAngles = source.transform.eulerAngles;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)component.CloneMembers();
                copy.gameObject = clone;
                if (copy is Behaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                clone.components.Add(copy);
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, false).transform.Attach(clone.transform);
            }
            return clone;
        }

        /// <summary>The instance method of that name, of any access, on the type or its bases.</summary>
        public static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        static void Send(Behaviour behaviour, string name)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name);
            if (method != null && method.GetParameters().Length == 0)
            {
                Call(behaviour, method, null);
            }
        }

        /// <summary>Calls a script's method; an exception is logged and the game goes on, as in Unity.</summary>
        public static object Call(object target, MethodBase method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
