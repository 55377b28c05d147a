// Stand-in for Unity's engine: Transform (plain hierarchy; rotation does not turn children's positions).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        internal Vector3 le;
        internal Vector3 ls = Vector3.one;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }

        // World position = parent position + parent lossyScale (component-wise) * localPosition.
        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.position + Vector3.Scale(parentT.lossyScale, lp); }
            set { lp = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale); }
        }

        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

        // Euler angles add up along the hierarchy; getters return 0..360 as Unity does.
        public Vector3 localEulerAngles
        {
            get { return Wrap(le); }
            set { le = value; }
        }

        public Vector3 eulerAngles
        {
            get { return Wrap(WorldEuler()); }
            // The parent's summed angles are subtracted axis by axis; this agrees with Unity only
            // when all turns are about one axis, since Unity composes rotations.
            set { le = parentT == null ? value : value - parentT.WorldEuler(); }
        }

        Vector3 WorldEuler()
        {
            return parentT == null ? le : parentT.WorldEuler() + le;
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT)
            {
                return;
            }
            Vector3 wp = position, we = WorldEuler(), ws = lossyScale;
            bool was = go.activeInHierarchy;
            Link(p);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                ls = p == null ? ws : Div(ws, p.lossyScale);
            }
            if (!was && go.activeInHierarchy)
            {
                Host.ActivateTree(go);
            }
        }

        // Re-links without keeping world values or running activation.
        internal void Link(Transform p)
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                Host.roots.Remove(go);
            }
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!go.destroyed)
            {
                Host.roots.Add(go);
            }
        }

        // Direct child by name, or a path "a/b"; inactive children are found too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.go.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }

        static float Wrap(float a)
        {
            a %= 360f;
            return a < 0 ? a + 360f : a;
        }

        static Vector3 Wrap(Vector3 v) { return new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z)); }
    }
}
