// Stand-in for Unity's engine: the object model (Object, Component, MonoBehaviour, GameObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        internal static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        // Unity's null test: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !Alive(this);
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        // Destroyed at the end of the current frame (at once outside a frame).
        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Host.components)
            {
                if (!c.destroyed && c is T t && c.gameObject.activeInHierarchy)
                {
                    return t;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        // Engine bookkeeping lives here so Instantiate (which copies fields of subclasses only) skips it.
        internal GameObject go;
        internal bool awoken;
        internal bool started;
        internal bool updateResolved;
        internal Action updateFn;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }

        /// <summary>
        /// Only a getter is given here, while Unity's Component.tag can also be set.
        /// </summary>
        public string tag { get { return go.tag; } }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        // Called each time the object becomes active in hierarchy (after Awake on the first time).
        internal virtual void OnActivated()
        {
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeField = true;
        readonly Transform tf;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name)
        {
            this.name = name;
            tf = new Transform();
            tf.go = this;
            comps.Add(tf);
            Host.roots.Add(this);
        }

        public Transform transform { get { return tf; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeField; } }

        public bool activeInHierarchy
        {
            get
            {
                return !destroyed && activeField && (tf.parentT == null || tf.parentT.go.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeField == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeField = value;
            // Only a switch from inactive to active in hierarchy does anything here, so turning an
            // object off sends no message, while Unity calls OnDisable on its components.
            if (!was && activeInHierarchy)
            {
                Host.ActivateTree(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in comps)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Host.Register(c);
            if (activeInHierarchy && Host.ActivationAllowed)
            {
                Host.Activate(c);
            }
            return c;
        }

        // Calls methodName (private too, 0 or 1 parameter) on every component that has it.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in comps.ToArray())
            {
                Messages.Send(c, methodName, value);
            }
        }

        // A plain name finds an active object anywhere; "A/B/C" starts at the active root A and
        // walks down with Transform.Find, which finds inactive children too.
        public static GameObject Find(string name)
        {
            // A leading slash is dropped, so "/A" finds an active object named A at any depth,
            // while in Unity a leading slash matches only a root object.
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            if (slash < 0)
            {
                foreach (GameObject root in Host.roots.ToArray())
                {
                    GameObject found = FindActive(root, path);
                    if (found != null)
                    {
                        return found;
                    }
                }
                return null;
            }
            string first = path.Substring(0, slash);
            foreach (GameObject root in Host.roots)
            {
                if (root.activeInHierarchy && root.name == first)
                {
                    Transform t = root.tf.Find(path.Substring(slash + 1));
                    if (t != null)
                    {
                        return t.go;
                    }
                }
            }
            return null;
        }

        static GameObject FindActive(GameObject g, string name)
        {
            if (!g.activeInHierarchy)
            {
                return null;
            }
            if (g.name == name)
            {
                return g;
            }
            foreach (Transform child in g.tf.children)
            {
                GameObject found = FindActive(child.go, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
