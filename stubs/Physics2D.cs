// Stand-in for the Unity engine (not the real engine): plain 2D physics with circle colliders and joints that hold fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        public float angularVelocity, mass = 1, drag, angularDrag = 0.05f;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal float torque;
        [NonSerialized] internal Vector2? moveTo;

        public Vector2 position => transform.position;
        // Forces act at the next physics step; impulses change a dynamic body's velocity at once (as Box2D does).
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Force) this.force += force;
            else velocity += force / mass;
        }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            // An Impulse torque, in the else branch, changes angularVelocity by torque / mass,
            // where Unity divides by the body's rotational inertia.
            if (mode == ForceMode2D.Force) this.torque += torque;
            else angularVelocity += torque / mass;
        }
        public void MovePosition(Vector2 position) => moveTo = position;
    }

    public class ConstantForce2D : Behaviour
    {
        public Vector2 force;
    }

    // Every collider counts as a circle of its radius, scaled by the larger of its lossy x and y scale.
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var r = t.GetComponent<Rigidbody2D>();
                    if (r != null) return r;
                }
                return null;
            }
        }
        internal virtual float Radius => 0.5f;
        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    public class CircleCollider2D : Collider2D { public float radius = 0.5f; internal override float Radius => radius; }
    public class PolygonCollider2D : Collider2D { public float radius = 0.5f; internal override float Radius => radius; }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; internal override float Radius => Math.Max(size.x, size.y) / 2; }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public Transform transform => collider?.transform;
    }

    public class Joint2D : Behaviour
    {
        Rigidbody2D body;
        /// <summary>
        /// Never read in this stub, so joints never break, unlike Unity, where a joint breaks once
        /// the force on it passes breakForce.
        /// </summary>
        public float breakForce = float.PositiveInfinity;
        public bool autoConfigureConnectedAnchor = true;
        public Vector2 anchor, connectedAnchor;
        // With autoConfigureConnectedAnchor, joining sets the connected anchor where the anchor is now, in the connected body's space.
        public Rigidbody2D connectedBody
        {
            get => body;
            set
            {
                body = value;
                if (autoConfigureConnectedAnchor && value != null) connectedAnchor = value.transform.InverseTransformPoint(transform.TransformPoint(anchor));
            }
        }
    }
    public class HingeJoint2D : Joint2D { }
    public class SpringJoint2D : Joint2D
    {
        public float distance = 1, dampingRatio, frequency = 1;
        public bool autoConfigureDistance = true;
    }
    public class DistanceJoint2D : Joint2D
    {
        public float distance = 1;
        public bool autoConfigureDistance = true, maxDistanceOnly;
    }

    public static class Physics2D
    {
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) => ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching.Clear();
        }

        static bool Live(Collider2D c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            var d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Host.colliders)
            {
                if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 p = c.transform.position;
                // The hit distance is the projection of the collider's centre onto the cast line,
                // clamped to [0, distance], not the distance travelled when the circles first
                // touch as in Unity; the point is on the collider's rim toward the line.
                float t = Mathf.Clamp(Vector2.Dot(p - origin, d), 0, distance);
                var q = origin + d * t;
                if ((p - q).magnitude <= radius + c.WorldRadius)
                    hits.Add(new RaycastHit2D { collider = c, distance = t, point = p + (q - p).normalized * c.WorldRadius });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // The physics step of a frame: move the bodies, then report pairs that began to overlap.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var r in Host.bodies.ToArray())
            {
                if (r.destroyed || !r.gameObject.activeInHierarchy) continue;
                var t = r.transform;
                var to = r.moveTo;
                if (!r.isKinematic)
                {
                    var f = r.force;
                    foreach (var k in r.GetComponents<ConstantForce2D>()) if (k.enabled) f += k.force;
                    // No gravity is added here, unlike Unity, where dynamic bodies are pulled by
                    // Physics2D.gravity times their gravity scale.
                    r.velocity = (r.velocity + f / r.mass * dt) * (1 / (1 + r.drag * dt));
                    r.angularVelocity = (r.angularVelocity + r.torque / r.mass * dt) * (1 / (1 + r.angularDrag * dt));
                    if (r.angularVelocity != 0) t.rotation = Quaternion.AngleAxis(r.angularVelocity * dt, Vector3.forward) * t.rotation;
                    if (to == null) t.position += (Vector3)(r.velocity * dt);
                }
                if (to != null) t.position = new Vector3(to.Value.x, to.Value.y, t.position.z);
                r.moveTo = null;
                r.force = Vector2.zero;
                r.torque = 0;
            }

            // The one joint rule: a hinged body moves by the mean gap between its anchors and their connected anchors.
            var gaps = new Dictionary<Transform, (Vector2 sum, int count)>();
            foreach (var h in Host.hinges)
            {
                if (h.destroyed || !h.enabled || h.connectedBody == null || !h.gameObject.activeInHierarchy) continue;
                gaps.TryGetValue(h.transform, out var g);
                gaps[h.transform] = (g.sum + (Vector2)h.connectedBody.transform.TransformPoint(h.connectedAnchor) - (Vector2)h.transform.TransformPoint(h.anchor), g.count + 1);
            }
            // Only the hinged body's transform moves, by the whole mean gap and regardless of
            // mass, where Unity's solver acts on both bodies.
            foreach (var (t, g) in gaps) t.position += (Vector3)(g.sum / g.count);

            // Broad phase: a spatial hash of every live collider, queried around the ones with a body.
            const float cellSize = 2f;
            var entries = new List<(Collider2D c, bool body, int x0, int x1, int y0, int y1)>();
            foreach (var c in Host.colliders)
            {
                if (!Live(c)) continue;
                Vector2 p = c.transform.position;
                float rad = c.WorldRadius;
                entries.Add((c, c.attachedRigidbody != null, (int)Math.Floor((p.x - rad) / cellSize), (int)Math.Floor((p.x + rad) / cellSize),
                    (int)Math.Floor((p.y - rad) / cellSize), (int)Math.Floor((p.y + rad) / cellSize)));
            }
            var grid = new Dictionary<(int, int), List<int>>();
            for (int i = 0; i < entries.Count; i++)
                for (int x = entries[i].x0; x <= entries[i].x1; x++)
                    for (int y = entries[i].y0; y <= entries[i].y1; y++)
                    {
                        if (!grid.TryGetValue((x, y), out var l)) grid[(x, y)] = l = new List<int>();
                        l.Add(i);
                    }
            var now = new HashSet<(Collider2D, Collider2D)>();
            var fresh = new List<(Collider2D, Collider2D)>();
            var seen = new int[entries.Count];
            for (int i = 0; i < entries.Count; i++)
            {
                if (!entries[i].body) continue;
                for (int x = entries[i].x0; x <= entries[i].x1; x++)
                    for (int y = entries[i].y0; y <= entries[i].y1; y++)
                        foreach (int j in grid[(x, y)])
                        {
                            if (j == i || seen[j] == i + 1 || entries[j].body && j < i) continue;
                            seen[j] = i + 1;
                            Collider2D a = entries[i].c, b = entries[j].c;
                            if (a.GetInstanceID() > b.GetInstanceID()) (a, b) = (b, a);
                            // Overlapping colliders are only reported, never pushed apart, and
                            // only enter messages follow, with no Stay or Exit, unlike Unity,
                            // which resolves non-trigger contacts.
                            if (!Touch(a, b)) continue;
                            now.Add((a, b));
                            if (!touching.Contains((a, b))) fresh.Add((a, b));
                        }
            }
            touching = now;
            // Every contact found in the step gets its messages, even one that an earlier message moved;
            // only a collider disabled or deactivated meanwhile gets none.
            foreach (var (a, b) in fresh)
            {
                if (!Live(a) || !Live(b)) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    if (Live(a) && Live(b)) Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else if (Dynamic(a) || Dynamic(b))
                {
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    if (Live(a) && Live(b)) Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        static bool Touch(Collider2D a, Collider2D b)
        {
            if (!Live(a) || !Live(b) || ignored[a.gameObject.layer, b.gameObject.layer]) return false;
            var ra = a.attachedRigidbody;
            var rb = b.attachedRigidbody;
            if (ra == null && rb == null || ra != null && ra == rb) return false;
            float d = a.WorldRadius + b.WorldRadius;
            return ((Vector2)a.transform.position - (Vector2)b.transform.position).sqrMagnitude < d * d;
        }

        static bool Dynamic(Collider2D c)
        {
            var r = c.attachedRigidbody;
            return r != null && !r.isKinematic;
        }

        static void Send(GameObject g, string message, object arg)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour m && m.awoken) Host.Call(m, message, arg);
        }
    }
}
