// Stand-in for Unity's engine: the player loop and the host API (frames, scene loads, input, Destroy),
// plus message dispatch by reflection and Object.Instantiate's deep copy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static Action SceneBuilder;
        public static string PrefsPath = DefaultPrefsPath();
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static event Action LateUpdate;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Animator> animators = new List<Animator>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Queue<Pointer> pointerQueue = new Queue<Pointer>();
        static bool inFrame;
        static bool loadPending;
        static bool anyDestroyed;
        // Above zero while a scene is built or an Instantiate copies: Awake and activation wait.
        internal static int suppressActivation;
        internal static bool mouseDown;
        internal static bool mousePrevDown;
        internal static Vector3 mousePos;

        struct Pointer
        {
            public bool down;
            public Vector3 pos;
            public GameObject ui;
        }

        static string DefaultPrefsPath()
        {
            string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (!string.IsNullOrEmpty(env))
            {
                return env;
            }
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.GetTempPath();
            }
            return Path.Combine(dir, "ArcadeShooter", "playerprefs.txt");
        }

        // The UI object under the pointer in the current frame (null = game area).
        public static GameObject PointerObject { get; private set; }

        // Every live object, each root followed by its descendants (depth-first).
        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                List<GameObject> list = new List<GameObject>();
                foreach (GameObject r in roots)
                {
                    Collect(r, list);
                }
                return list;
            }
        }

        static void Collect(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform c in g.transform.children)
            {
                Collect(c.gameObject, list);
            }
        }

        internal static bool ActivationAllowed { get { return suppressActivation == 0; } }

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            if (c is Collider col)
            {
                colliders.Add(col);
            }
            if (c is Rigidbody rb)
            {
                bodies.Add(rb);
            }
            if (c is Animator an)
            {
                animators.Add(an);
            }
        }

        internal static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour)
                {
                    Messages.Send(c, "Awake", null);
                }
            }
            c.OnActivated();
        }

        // g has just become active in hierarchy: Awake (first time) and activation for it and its active children.
        internal static void ActivateTree(GameObject g)
        {
            if (!ActivationAllowed)
            {
                return;
            }
            foreach (Component c in g.comps.ToArray())
            {
                if (!g.activeInHierarchy)
                {
                    return;
                }
                if (!c.destroyed)
                {
                    Activate(c);
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && g.activeInHierarchy)
                {
                    ActivateTree(child.gameObject);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            if (inFrame)
            {
                destroyQueue.Add(obj);
            }
            else
            {
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            anyDestroyed = true;
            if (obj is GameObject g)
            {
                g.transform.Link(null);
                roots.Remove(g);
                MarkDestroyed(g);
            }
            else if (obj is Transform t)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform component and logs an error instead.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                c.gameObject.comps.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.comps)
            {
                c.destroyed = true;
            }
            foreach (Transform child in g.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        static void Cleanup()
        {
            if (!anyDestroyed)
            {
                return;
            }
            anyDestroyed = false;
            components.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(c => c.destroyed);
            animators.RemoveAll(c => c.destroyed);
        }

        static void DropAll()
        {
            foreach (GameObject r in roots)
            {
                MarkDestroyed(r);
            }
            roots.Clear();
            components.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            animators.Clear();
            destroyQueue.Clear();
            loadPending = false;
            anyDestroyed = false;
            Physics.Reset();
        }

        internal static void RequestLoad()
        {
            if (inFrame)
            {
                loadPending = true;
            }
            else
            {
                LoadScene();
            }
        }

        // Destroys every object and runs SceneBuilder; Awake is deferred until it returns, then runs in
        // creation order for the active objects, as Unity loads a scene.
        public static void LoadScene()
        {
            DropAll();
            suppressActivation++;
            try
            {
                SceneBuilder();
            }
            finally
            {
                suppressActivation--;
            }
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && !c.awoken && c.gameObject.activeInHierarchy)
                {
                    Activate(c);
                }
            }
        }

        // One frame of 1/60 s: time, input, Start, Update, physics, animator clips, LateUpdate,
        // Destroy queue, pending scene load.
        public static void Step()
        {
            inFrame = true;
            try
            {
                Time.Advance();
                mousePrevDown = mouseDown;
                if (pointerQueue.Count > 0)
                {
                    Pointer p = pointerQueue.Dequeue();
                    mouseDown = p.down;
                    mousePos = p.pos;
                    PointerObject = p.ui;
                }
                MonoBehaviour[] snapshot = behaviours.ToArray();
                foreach (MonoBehaviour mb in snapshot)
                {
                    if (!mb.started && Runs(mb))
                    {
                        mb.started = true;
                        Messages.Send(mb, "Start", null);
                    }
                }
                foreach (MonoBehaviour mb in snapshot)
                {
                    if (mb.started && Runs(mb))
                    {
                        if (!mb.updateResolved)
                        {
                            mb.updateResolved = true;
                            MethodInfo mi = Messages.Find(mb.GetType(), "Update", false);
                            mb.updateFn = mi == null ? null : (Action)mi.CreateDelegate(typeof(Action), mb);
                        }
                        mb.updateFn?.Invoke();
                    }
                }
                // Physics advances once per frame by that frame's deltaTime. Unity steps physics
                // on a fixed timestep, which may run several times in one frame or not at all.
                Physics.Step(Time.deltaTime);
                foreach (Animator an in animators.ToArray())
                {
                    if (!an.destroyed)
                    {
                        an.Tick();
                    }
                }
                LateUpdate?.Invoke();
            }
            finally
            {
                inFrame = false;
            }
            Object[] queued = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in queued)
            {
                DestroyNow(o);
            }
            Cleanup();
            if (loadPending)
            {
                loadPending = false;
                LoadScene();
            }
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.gameObject.activeInHierarchy; }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // Queued: each following frame takes the next pointer state, so a press and a release given
        // between two frames still give GetMouseButton then GetMouseButtonUp.
        public static void SetPointer(bool down, float x, float y, GameObject ui)
        {
            pointerQueue.Enqueue(new Pointer { down = down, pos = new Vector3(x, y, 0f), ui = ui });
        }

        public static void Reset()
        {
            DropAll();
            Time.Reset();
            pointerQueue.Clear();
            mouseDown = false;
            mousePrevDown = false;
            mousePos = Vector3.zero;
            PointerObject = null;
            PlayerPrefs.Drop();
        }

        public static void Seed(int seed) { Random.rng = new System.Random(seed); }
    }

    // Messages (Awake, Start, Update, OnTriggerEnter, SendMessage...) found by name, private included.
    static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        // A method named name with 0 parameters, or (allowArg) 0 or 1, on type or its bases, most derived first.
        internal static MethodInfo Find(Type type, string name, bool allowArg)
        {
            if (cache.TryGetValue((type, name, allowArg), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && (n == 0 || (allowArg && n == 1)) && (found == null || n > found.GetParameters().Length))
                    {
                        found = m;
                    }
                }
            }
            cache[(type, name, allowArg)] = found;
            return found;
        }

        internal static void Send(Component target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, true);
            if (m != null)
            {
                object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
                // An exception thrown by a message escapes to whoever called Step or LoadScene and
                // ends the frame there. Unity logs such an exception and goes on calling the other
                // scripts.
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    // Object.Instantiate: deep copy of a GameObject hierarchy and its components' fields; references into the
    // copied hierarchy (also inside arrays) point at the copies.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // The game instantiates GameObjects only.
        internal static Object Clone(Object original)
        {
            // Cloning a Component throws an InvalidCastException here. Unity's Instantiate also
            // accepts a component and copies its whole GameObject.
            GameObject src = (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Host.suppressActivation++;
            try
            {
                root = Copy(src, null, map, pairs);
                root.name = src.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    for (Type t = p.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo f in Fields(t))
                        {
                            f.SetValue(p.Value, Remap(f.GetValue(p.Key), map));
                        }
                    }
                }
            }
            finally
            {
                Host.suppressActivation--;
            }
            if (root.activeInHierarchy)
            {
                Host.ActivateTree(root);
            }
            return root;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.activeField = src.activeField;
            Transform st = src.transform, t = g.transform;
            t.lp = st.lp;
            t.le = st.le;
            t.ls = st.ls;
            if (parent != null)
            {
                t.Link(parent);
            }
            map[src] = g;
            map[st] = t;
            foreach (Component c in src.comps)
            {
                if (!(c is Transform))
                {
                    Component copy = g.AddComponent(c.GetType());
                    map[c] = copy;
                    pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                }
            }
            foreach (Transform child in st.children)
            {
                Copy(child.gameObject, t, map, pairs);
            }
            return g;
        }

        static FieldInfo[] Fields(Type t)
        {
            if (!fieldCache.TryGetValue(t, out FieldInfo[] fs))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
#pragma warning disable SYSLIB0050
                    // Private fields are copied too, unless they are marked NonSerialized or are
                    // readonly. Unity's Instantiate copies only serialized fields (public or
                    // SerializeField) and leaves the others at their initial values.
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly)
#pragma warning restore SYSLIB0050
                    {
                        list.Add(f);
                    }
                }
                fs = list.ToArray();
                fieldCache[t] = fs;
            }
            return fs;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null)
            {
                return null;
            }
            if (map.TryGetValue(v, out object m))
            {
                return m;
            }
            if (v is Material mat)
            {
                // Every Material reached through a copied field is duplicated for each clone.
                // Unity's Instantiate keeps references to assets such as materials shared between
                // the original and the copy.
                return new Material(mat);
            }
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            return v;
        }
    }
}
