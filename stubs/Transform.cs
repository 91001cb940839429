// Stand-in for the Unity engine (not the real engine): Transform, local values with world values through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Transform parent { get => p; set => SetParent(value); }

        public Vector3 position
        {
            get => p == null ? lp : p.TransformPoint(lp);
            set => lp = p == null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p == null ? lr : p.rotation * lr;
            set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        // Moves along the object's own axes (Space.Self); the step is not scaled.
        public void Translate(Vector3 translation) => position += rotation * translation;

        public Vector3 TransformPoint(Vector3 point)
        {
            var q = lp + lr * Vector3.Scale(ls, point);
            return p == null ? q : p.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (p != null) point = p.InverseTransformPoint(point);
            var v = Quaternion.Inverse(lr) * (point - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        // Direct children only, inactive ones included.
        public Transform Find(string name)
        {
            // A name with slashes is matched whole against each child's name, unlike Unity's Find,
            // which walks it as a path.
            foreach (var c in children) if (c.name == name) return c;
            return null;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, sc = lossyScale;
            Quaternion wr = rotation;
            Reparent(parent);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                if (p != null)
                {
                    var ps = p.lossyScale;
                    ls = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
                }
                else ls = sc;
            }
            Host.ActiveChanged(gameObject, was);
        }

        internal void Reparent(Transform parent)
        {
            p?.children.Remove(this);
            p = parent;
            parent?.children.Add(this);
        }
    }
}
