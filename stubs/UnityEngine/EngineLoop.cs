// Stand-in for the Unity engine's player loop, messages, coroutines and box physics. Not part of
// Unity's API: the host calls EngineLoop to run frames, as the Unity player does on a device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int frame;
            public float until;
            public bool endOfFrame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs that many seconds of frames.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Frame();
        }

        /// <summary>
        /// One frame: pending Starts, FixedUpdate, physics contacts, Update, coroutines,
        /// end-of-frame coroutines, then the destroys.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) Start(b, routine, "Start");
                }
            Each("FixedUpdate");
            Contacts();
            Each("Update");
            foreach (Routine r in routines.ToList())
                if (!r.endOfFrame && r.frame < Time.frameCount && Time.time >= r.until) Step(r);
            foreach (Routine r in routines.Where(r => r.endOfFrame).ToList()) Step(r);
            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
        }

        /// <summary>A new device: no objects, time, stored preferences or plugin state.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            toDestroy.Clear();
            routines.Clear();
            touching.Clear();
            Time.frameCount = 0;
            Application.loadedLevel = 0;
            Input.acceleration = Vector3.zero;
            PlayerPrefs.DeleteAll();
            FB.Reset();
            AdMob.Reset();
            FlurryAndroid.sessions.Clear();
        }

        /// <summary>The components of that type on active objects, in the order the objects were made.</summary>
        internal static List<T> Active<T>()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();
        }

        static bool Live(MonoBehaviour b) { return b != null && b.enabled && b.gameObject.activeInHierarchy; }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in Active<MonoBehaviour>())
                if (Live(b) && b.started) Call(b, message);
        }

        /// <summary>Calls the method of that name on the most derived type, private ones included.</summary>
        internal static object Call(Component target, string name, object value = null)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return null;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Send(GameObject target, string name, object value)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                if (b != null) Call(b, name, value);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b != null && b.enabled) Call(b, "OnEnable");
        }

        internal static void WakeTree(GameObject g)
        {
            foreach (Component c in g.components.ToList())
            {
                if (g.destroyed) return;
                Wake(c);
            }
            foreach (Transform child in g.transform.children.ToList())
                if (child.gameObject.activeSelf) WakeTree(child.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyNow(c);
                if ((object)g.transform.parentTransform != null) g.transform.parentTransform.children.Remove(g.transform);
                objects.Remove(g);
                g.destroyed = true;
                return;
            }
            // An asset, such as a texture, is only freed.
            if (!(o is Component component)) { o.destroyed = true; return; }
            if (component.awoken) Call(component, "OnDestroy");
            routines.RemoveAll(r => r.owner == component);
            component.gameObject.components.Remove(component);
            component.destroyed = true;
        }

        internal static void Start(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
        }

        /// <summary>
        /// Runs the coroutine to its next yield: null or a number waits a frame, WaitForSeconds
        /// that much game time, WaitForEndOfFrame the end of this frame.
        /// </summary>
        static void Step(Routine r)
        {
            if (!routines.Contains(r)) return;
            if (r.owner == null || !r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            object wait = r.body.Current;
            r.frame = Time.frameCount;
            r.endOfFrame = wait is WaitForEndOfFrame;
            r.until = wait is WaitForSeconds w ? Time.time + w.seconds - 0.0001f : 0;
        }

        /// <summary>
        /// Axis-aligned boxes, where at least one side has a Rigidbody: OnTriggerEnter or
        /// OnCollisionEnter on both when they begin to overlap, OnTriggerExit when a trigger
        /// overlap ends. As in Unity, each side's contact normal points from the other collider
        /// toward itself.
        /// </summary>
        static void Contacts()
        {
            List<BoxCollider> boxes = Active<BoxCollider>();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.gameObject == b.gameObject || (a.rigidbody == null && b.rigidbody == null)) continue;
                    Vector3 overlap = a.Overlap(b);
                    if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                        continue;
                    }
                    Vector3 d = b.Center - a.Center, normal;
                    if (overlap.x <= overlap.y && overlap.x <= overlap.z) normal = new Vector3(Mathf.Sign(d.x), 0, 0);
                    else if (overlap.y <= overlap.z) normal = new Vector3(0, Mathf.Sign(d.y), 0);
                    else normal = new Vector3(0, 0, Mathf.Sign(d.z));
                    Send(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject, -normal));
                    Send(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject, normal));
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && a != null && b != null && (a.isTrigger || b.isTrigger))
                {
                    Send(a.gameObject, "OnTriggerExit", b);
                    Send(b.gameObject, "OnTriggerExit", a);
                }
            touching = now;
        }
    }
}
