// Stand-in for the Unity engine (not the real engine): the host side that runs scenes, frames, messages and copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), starts = new List<MonoBehaviour>(), pending = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<HingeJoint2D> hinges = new List<HingeJoint2D>();
        static bool building;
        // Exceptions thrown by scripts inside engine messages and coroutines (logged, not rethrown, as Unity does).
        public static readonly List<Exception> Errors = new List<Exception>();

        internal class Timer { public Object target; public string method; public float due, rate; public bool done; }

        public static void BeginScene() => building = true;

        public static void EndScene()
        {
            building = false;
            var list = pending.ToArray();
            pending.Clear();
            foreach (var b in list)
            {
                b.pending = false;
                if (!b.destroyed && b.gameObject.activeInHierarchy) Awaken(b);
            }
        }

        public static GameObject MakeAsset(GameObject go)
        {
            bool was = go.activeInHierarchy;
            go.asset = true;
            if (was) Deactivate(go);
            return go;
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                Time.frameCount++;
                // Time advances by exactly 0.02 seconds per frame, so frame 50 reads 1.0, whereas
                // Unity's Time.time follows real elapsed time and varies from frame to frame.
                Time.time = (float)(Time.frameCount * 0.02);
                Input.Advance();
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                colliders.RemoveAll(c => c.destroyed);
                bodies.RemoveAll(r => r.destroyed);
                cameras.RemoveAll(c => c.destroyed);
                hinges.RemoveAll(h => h.destroyed);
                routines.RemoveAll(c => c.done);
                timers.RemoveAll(t => t.done);
                RunStarts();
                // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero, one or
                // several times in a frame depending on how much time has passed since the last
                // fixed step.
                Each("FixedUpdate");
                Physics2D.Step();
                RunStarts();
                Each("Update");
                foreach (var c in routines.ToArray())
                    if (!c.done && Time.frameCount > c.frame && (c.wait is WaitForSeconds ? Time.time >= c.until - 1e-4f : !(c.wait is Coroutine)))
                        Step(c);
                foreach (var t in timers.ToArray())
                {
                    if (t.done || Time.time < t.due - 1e-4f) continue;
                    if (t.rate > 0) t.due += t.rate; else t.done = true;
                    if (t.target is MonoBehaviour b) { if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, t.method); }
                    else if (t.target is GameObject g && g.activeInHierarchy) g.SendMessage(t.method);
                }
                Each("LateUpdate");
            }
        }

        public static void Clear()
        {
            foreach (var g in objects.ToArray())
                if (g.transform.parent == null && g.activeInHierarchy) Deactivate(g);
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); starts.Clear(); pending.Clear(); routines.Clear(); timers.Clear();
            colliders.Clear(); bodies.Clear(); cameras.Clear(); hinges.Clear(); Errors.Clear();
            building = false;
            Input.Reset();
            Physics2D.Reset();
            Analytics.Analytics.Events.Clear();
            Social.Reset();
        }

        static void RunStarts()
        {
            var list = starts.ToArray();
            starts.Clear();
            foreach (var b in list)
            {
                if (b.destroyed) continue;
                if (!b.enabled || !b.gameObject.activeInHierarchy) { starts.Add(b); continue; }
                b.started = true;
                if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
            }
        }

        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enabled && !b.destroyed && Method(b.GetType(), message) != null && b.gameObject.activeInHierarchy)
                    Call(b, message);
        }

        // Messages are found by name on the script's own type and its script base types, any access modifier.
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var k = t; m == null && k != null && k.Assembly != typeof(Host).Assembly; k = k.BaseType)
                foreach (var x in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && x.GetParameters().Length <= 1) { m = x; break; }
            return methods[(t, name)] = m;
        }

        internal static object Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = Method(b.GetType(), name);
            if (m == null || b.destroyed) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e);
        }

        static void Awaken(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                if (Method(b.GetType(), "Start") == null) b.started = true;
                else starts.Add(b);
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static Component Add(GameObject go, Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(go, c);
            if (c is MonoBehaviour b)
            {
                if (building) { b.pending = true; pending.Add(b); }
                else if (go.activeInHierarchy) Awaken(b);
            }
            return c;
        }

        static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.comps.Add(c);
            switch (c)
            {
                case MonoBehaviour b: behaviours.Add(b); break;
                case Collider2D k: colliders.Add(k); break;
                case Rigidbody2D r: bodies.Add(r); break;
                case Camera cam: cameras.Add(cam); break;
                case HingeJoint2D h: hinges.Add(h); break;
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was && !now) Deactivate(go);
            else if (!was && now) Activate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour b && !b.pending && go.activeInHierarchy) Awaken(b);
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.active) Activate(t.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour b)
                {
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                    Stop(b, true);
                }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.active) Deactivate(t.gameObject);
        }

        internal static void Stop(MonoBehaviour b, bool invokes)
        {
            foreach (var c in routines) if (c.owner == b) c.done = true;
            if (invokes) foreach (var t in timers) if (t.target == b) t.done = true;
        }

        /// <summary>
        /// Destruction takes effect at once here, so the object compares equal to null right after
        /// the call and OnDestroy is never sent; Unity delays the actual destruction until after
        /// the current Update loop and calls OnDestroy on scripts.
        /// </summary>
        internal static void Destroy(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                g.transform.Reparent(null);
                Kill(g);
            }
            else if (o is Component c)
            {
                // Destroying a Transform silently does nothing in this stub, whereas Unity refuses
                // it and logs an error.
                if (c is Transform) return;
                if (c is MonoBehaviour b)
                {
                    if (b.awoken && b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                    Stop(b, true);
                }
                c.gameObject.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
            foreach (var t in g.transform.children) Kill(t.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, routine = routine };
            routines.Add(c);
            Step(c);
            return c;
        }

        // Runs a coroutine to its next yield. One stopped while it ran just ends at that yield.
        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Fail(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                var w = c.waiter;
                if (w != null && !w.done && w.wait == c) Step(w);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds s) c.until = Time.time + s.seconds;
            if (c.wait is Coroutine k)
            {
                if (k.done) c.wait = null;
                else k.waiter = c;
            }
        }

        // Instantiate: a deep copy of the whole hierarchy with references inside it pointing into the copy.
        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<(Component, Component)>();
            var copy = CopyTree(src, null, map, made);
            copy.name = src.name + "(Clone)";
            copy.transform.position = position ?? src.transform.position;
            copy.transform.rotation = position.HasValue ? rotation : src.transform.rotation;
            foreach (var (a, b) in made)
                foreach (var f in Fields(a.GetType())) f.SetValue(b, Map(f.GetValue(a), map));
            foreach (var (_, b) in made)
                if (building && b is MonoBehaviour mb) { mb.pending = true; pending.Add(mb); }
            if (!building) Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> made)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
            var t = g.transform;
            map[s] = g;
            map[s.transform] = t;
            t.localPosition = s.transform.localPosition;
            t.localRotation = s.transform.localRotation;
            t.localScale = s.transform.localScale;
            t.Reparent(parent);
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, n);
                map[c] = n;
                made.Add((c, n));
            }
            foreach (var ch in s.transform.children) CopyTree(ch.gameObject, t, map, made);
            return g;
        }

        // Script types: public and [SerializeField] fields; stand-in engine types: all their own state.
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var k = t; k != typeof(Component); k = k.BaseType)
            {
                bool engine = k.Assembly == typeof(Host).Assembly;
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        l.Add(f);
            }
            return fieldCache[t] = l.ToArray();
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v?.GetType();
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                if (typeof(Object).IsAssignableFrom(type.GetElementType()))
                    for (int i = 0; i < n.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var e in l) n.Add(Map(e, map));
                return n;
            }
            return v;
        }
    }
}
