// Stand-in for Unity's engine: plain physics (Rigidbody, Collider, SphereCollider, BoxCollider, Collision,
// Physics.gravity). Axis-aligned shapes, one step per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 v;
        Vector3 av;
        public bool useGravity = true;
        public bool isKinematic;
        internal bool sleeping;

        // Setting a velocity wakes the body, as in Unity.
        public Vector3 velocity
        {
            get { return v; }
            set { v = value; sleeping = false; }
        }

        public Vector3 angularVelocity
        {
            get { return av; }
            set { av = value; sleeping = false; }
        }

        internal Vector3 rawVelocity { get { return v; } set { v = value; } }

        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        // Host field: share of the speed kept when this body's collider hits a solid static collider.
        public float bounciness;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        /// <summary>
        /// Only the other collider is filled in, while Unity's Collision also carries contact
        /// points, impulse and relative velocity.
        /// </summary>
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        const float Skin = 0.002f;
        const float RestSpeed = 0.02f;
        static HashSet<long> contactsPrev = new HashSet<long>();
        static HashSet<long> triggersPrev = new HashSet<long>();

        struct Shape
        {
            public Collider c;
            public Rigidbody body;
            public bool sphere;
            public Vector3 center;
            public float r;
            public Vector3 half;
        }

        internal static void Reset()
        {
            contactsPrev.Clear();
            triggersPrev.Clear();
        }

        static Shape Make(Collider c, Rigidbody body)
        {
            Vector3 s = c.transform.lossyScale;
            Shape sh = new Shape { c = c, body = body };
            sh.center = c.transform.position + Vector3.Scale(s, c.center);
            if (c is SphereCollider sc)
            {
                sh.sphere = true;
                sh.r = sc.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                sh.half = new Vector3(sh.r, sh.r, sh.r);
            }
            else
            {
                Vector3 sz = Vector3.Scale(((BoxCollider)c).size, s);
                sh.half = new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)) * 0.5f;
            }
            return sh;
        }

        // True when the shapes overlap (or come within skin of each other).
        static bool Overlap(Shape a, Shape b, float skin)
        {
            if (a.sphere && b.sphere)
            {
                float rr = a.r + b.r + skin;
                return (a.center - b.center).sqrMagnitude < rr * rr;
            }
            if (!a.sphere && !b.sphere)
            {
                for (int k = 0; k < 3; k++)
                {
                    if (Math.Abs(a.center[k] - b.center[k]) >= a.half[k] + b.half[k] + skin)
                    {
                        return false;
                    }
                }
                return true;
            }
            Shape s = a.sphere ? a : b, box = a.sphere ? b : a;
            Vector3 d = Vector3.zero;
            for (int k = 0; k < 3; k++)
            {
                float lo = box.center[k] - box.half[k], hi = box.center[k] + box.half[k];
                float p = s.center[k] < lo ? lo : s.center[k] > hi ? hi : s.center[k];
                d[k] = s.center[k] - p;
            }
            float rs = s.r + skin;
            return d.sqrMagnitude < rs * rs;
        }

        static long Key(Collider a, Collider b)
        {
            int x = Math.Min(a.id, b.id), y = Math.Max(a.id, b.id);
            return ((long)x << 32) | (uint)y;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            foreach (Rigidbody rb in Host.bodies.ToArray())
            {
                if (rb.destroyed || rb.isKinematic || rb.sleeping || !rb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                // Exact for constant gravity, so a ball with bounciness 1 keeps its height.
                Vector3 v = rb.rawVelocity;
                Vector3 a = rb.useGravity ? gravity : Vector3.zero;
                Transform t = rb.transform;
                t.position += v * dt + a * (0.5f * dt * dt);
                rb.rawVelocity = v + a * dt;
                if (rb.angularVelocity != Vector3.zero)
                {
                    t.eulerAngles += rb.angularVelocity * (Mathf.Rad2Deg * dt);
                }
            }

            List<Shape> shapes = new List<Shape>();
            foreach (Collider c in Host.colliders)
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    // Every Rigidbody of the scene sits on its collider's own object.
                    shapes.Add(Make(c, c.GetComponent<Rigidbody>()));
                }
            }

            List<KeyValuePair<Collider, Collider>> hits = new List<KeyValuePair<Collider, Collider>>();
            HashSet<long> contactsNow = new HashSet<long>();
            foreach (Shape s0 in shapes)
            {
                Rigidbody rb = s0.body;
                if (s0.c.isTrigger || rb == null || rb.isKinematic || rb.sleeping)
                {
                    continue;
                }
                Shape a = s0;
                foreach (Shape b in shapes)
                {
                    // Only colliders without a Rigidbody stop a moving body, so two Rigidbodies
                    // pass through each other here, while in Unity they collide.
                    if (b.c.isTrigger || b.body != null)
                    {
                        continue;
                    }
                    long key = Key(a.c, b.c);
                    if (Overlap(a, b, 0f))
                    {
                        Resolve(a, b, rb, dt);
                        a = Make(a.c, rb);
                        contactsNow.Add(key);
                        if (!contactsPrev.Contains(key))
                        {
                            hits.Add(new KeyValuePair<Collider, Collider>(a.c, b.c));
                        }
                    }
                    else if (contactsPrev.Contains(key) && Overlap(a, b, Skin))
                    {
                        contactsNow.Add(key);
                    }
                }
            }
            contactsPrev = contactsNow;

            // Trigger pairs need a Rigidbody on at least one side, as in Unity. Sweep along x, then keep
            // the pairs in creation order so the messages go out in a fixed order.
            int n = shapes.Count;
            float[] keys = new float[n];
            int[] order = new int[n];
            for (int i = 0; i < n; i++)
            {
                keys[i] = shapes[i].center.x - shapes[i].half.x;
                order[i] = i;
            }
            Array.Sort(keys, order);
            List<(int, int)> found = new List<(int, int)>();
            for (int p = 0; p < n; p++)
            {
                Shape a = shapes[order[p]];
                float hi = a.center.x + a.half.x;
                for (int q = p + 1; q < n && keys[q] <= hi; q++)
                {
                    Shape b = shapes[order[q]];
                    if ((!a.c.isTrigger && !b.c.isTrigger) || (a.body is null && b.body is null)
                        || ReferenceEquals(a.c.gameObject, b.c.gameObject))
                    {
                        continue;
                    }
                    if (Overlap(a, b, 0f))
                    {
                        found.Add((Math.Min(order[p], order[q]), Math.Max(order[p], order[q])));
                    }
                }
            }
            found.Sort();
            List<KeyValuePair<Collider, Collider>> enters = new List<KeyValuePair<Collider, Collider>>();
            HashSet<long> triggersNow = new HashSet<long>();
            foreach ((int i, int j) in found)
            {
                long key = Key(shapes[i].c, shapes[j].c);
                triggersNow.Add(key);
                if (!triggersPrev.Contains(key))
                {
                    enters.Add(new KeyValuePair<Collider, Collider>(shapes[i].c, shapes[j].c));
                }
            }
            triggersPrev = triggersNow;

            // Only enter messages go out here, while Unity also sends OnCollisionStay,
            // OnCollisionExit, OnTriggerStay and OnTriggerExit.
            foreach (KeyValuePair<Collider, Collider> h in hits)
            {
                if (Live(h.Key) && Live(h.Value))
                {
                    h.Key.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = h.Value });
                    h.Value.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = h.Key });
                }
            }
            foreach (KeyValuePair<Collider, Collider> e in enters)
            {
                if (Live(e.Key) && Live(e.Value))
                {
                    e.Key.gameObject.SendMessage("OnTriggerEnter", e.Value);
                }
                if (Live(e.Key) && Live(e.Value))
                {
                    e.Value.gameObject.SendMessage("OnTriggerEnter", e.Key);
                }
            }
        }

        static bool Live(Collider c)
        {
            return !c.destroyed && c.gameObject.activeInHierarchy;
        }

        // Pushes the body out along the axis of least penetration. When it moves into the surface, the
        // bounce is worked out from the moment of impact within the frame (speed kept: bounciness).
        static void Resolve(Shape a, Shape b, Rigidbody rb, float dt)
        {
            int axis = 0;
            float d = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float pen = a.half[k] + b.half[k] - Math.Abs(a.center[k] - b.center[k]);
                if (pen < d)
                {
                    d = pen;
                    axis = k;
                }
            }
            float sign = a.center[axis] >= b.center[axis] ? 1f : -1f;
            Vector3 v = rb.rawVelocity;
            float into = -v[axis] * sign;
            float h = 0f;
            if (into > 0f)
            {
                float g = rb.useGravity ? -gravity[axis] * sign : 0f;
                float tau = g > 1e-6f ? (into - (float)Math.Sqrt(Math.Max(0f, into * into - 2f * g * d))) / g : d / into;
                tau = Math.Max(0f, Math.Min(dt, tau));
                float w = (into - g * tau) * a.c.bounciness;
                float vOut = w - g * tau;
                h = Math.Max(0f, w * tau - 0.5f * g * tau * tau);
                if (Math.Abs(vOut) < RestSpeed)
                {
                    vOut = 0f;
                    h = 0f;
                }
                v[axis] = vOut * sign;
                rb.rawVelocity = v;
            }
            Vector3 delta = Vector3.zero;
            delta[axis] = sign * (d + h);
            rb.transform.position += delta;
        }
    }
}
