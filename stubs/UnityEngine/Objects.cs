// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform). Not the engine: the scripts' objects live in this
// process, and EngineLoop sends them the messages Unity would. No scene files, editor or window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed, kept;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Plain reference equality here, so a destroyed object's Equals(null) is false while ==
        /// null is true; Unity's Equals follows the same null rule as ==.
        /// </summary>
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Deep-copies the GameObject (or the component's GameObject) with its children and
        /// components; references into the copied hierarchy point at the copies. The copy is a
        /// root at the given pose, and wakes if active.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Copy(source, null, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        // Only a field holding one Object or an Object[] is pointed at the copies;
                        // a List that refers into the hierarchy keeps the originals, unlike Unity,
                        // which remaps serialized lists too.
                        object value = f.GetValue(c);
                        if (value is Object o && map.ContainsKey(o))
                            f.SetValue(c, map[o]);
                        else if (value is Object[] array && array.Any(e => (object)e != null && map.ContainsKey(e)))
                        {
                            var mapped = (Object[])array.Clone();
                            for (int i = 0; i < mapped.Length; i++)
                                if ((object)mapped[i] != null && map.ContainsKey(mapped[i])) mapped[i] = map[mapped[i]];
                            f.SetValue(c, mapped);
                        }
                    }
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            if (copy.activeInHierarchy) EngineLoop.WakeTree(copy);
            return map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name) { tag = source.tag };
            copy.activeSelf = source.activeSelf;
            copy.transform.parentTransform = parent;
            if (parent != null) parent.children.Add(copy.transform);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                // A shallow copy of every field, private and unserialized ones included, sharing
                // lists with the source; Unity's Instantiate copies only serialized fields.
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                clone.awoken = clone.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { EngineLoop.toDestroy.Add(obj); }

        /// <summary>
        /// DestroyNow sends OnDestroy but no OnDisable; Unity sends OnDisable first to enabled
        /// behaviours on active objects.
        /// </summary>
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).transform.root.gameObject.kept = true;
        }

        /// <summary>The first live component of the type on an active object, or null.</summary>
        public static Object FindObjectOfType(Type type)
        {
            return EngineLoop.Active<Component>().FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds what RequireComponent names first; wakes the component on an active object.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) EngineLoop.Wake(component);
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Turning an object off sends no OnDisable here, unlike Unity, which calls it on the
            // enabled behaviours of the tree it deactivates.
            activeSelf = value;
            if (!was && activeInHierarchy) EngineLoop.WakeTree(this);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options are ignored: a message with no receiver passes silently here, while
            // Unity logs an error under RequireReceiver.
            EngineLoop.Send(this, methodName, value);
        }

        /// <summary>The active object of that name, or null.</summary>
        public static GameObject Find(string name)
        {
            // Names are compared whole; Unity's Find also accepts a path of names separated by
            // '/'.
            return EngineLoop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            foreach (Transform t in transform.Tree().ToList())
                EngineLoop.Send(t.gameObject, methodName, null);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                bool was = isEnabled;
                isEnabled = value;
                // Setting false sends no OnDisable here, unlike Unity.
                if (value && !was && awoken && gameObject.activeInHierarchy) EngineLoop.Call(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { EngineLoop.Start(this, routine, null); }

        public void StartCoroutine(string methodName, object value = null)
        {
            EngineLoop.Start(this, (IEnumerator)EngineLoop.Call(this, methodName, value), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.routines.RemoveAll(r => r.owner == this && r.name == methodName);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position and rotation, as Unity does.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            // Only world position and rotation are restored; Unity's parent setter also changes
            // localScale to keep the world scale.
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if ((object)parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if ((object)value != null) value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Transform root { get { return parent == null ? this : parent.root; } }

        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 s = parent.lossyScale;
                localPosition = Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), new Vector3(1 / s.x, 1 / s.y, 1 / s.z));
            }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        /// <summary>The direct child of that name, active or not.</summary>
        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }

        internal IEnumerable<Transform> Tree() { return new[] { this }.Concat(children.SelectMany(c => c.Tree())); }
    }
}
