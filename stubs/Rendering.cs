// Stand-in for the Unity engine (not the real engine): camera, renderers, materials, meshes, sound and animator that hold state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        /// <summary>
        /// aspect is a fixed field here, where Unity derives it from the screen or target size.
        /// </summary>
        public float orthographicSize = 5, aspect = 9 / 16f;

        public static Camera main
        {
            get
            {
                foreach (var c in Host.cameras)
                    if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>
        /// Uses the camera's position only, as if orthographic and unrotated; Unity also applies
        /// the camera's rotation and, when not orthographic, the perspective.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(p.x + (position.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (position.y - 0.5f) * 2 * orthographicSize, p.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3((position.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (position.y - p.y) / (2 * orthographicSize) + 0.5f, position.z - p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingLayerID, sortingOrder;
        [NonSerialized] bool own;

        // The first read gives this renderer its own copy of the material.
        public Material material
        {
            get
            {
                if (!own && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); own = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; own = false; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public float startWidth = 1, endWidth = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal readonly HashSet<int> properties = new HashSet<int>();
        // Host side: a shader declaring the properties that its materials have.
        public Shader(params string[] propertyNames)
        {
            foreach (var n in propertyNames) properties.Add(PropertyToID(n));
        }
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<int, float>(source.floats);
        }
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0;
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));
        public bool HasProperty(int nameID) => shader != null && shader.properties.Contains(nameID);
    }

    public class Sprite : Object { }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        /// <summary>
        /// Does nothing, as this stub's Mesh has no bounds to update.
        /// </summary>
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool own;
        // The first read gives this filter its own copy of the mesh.
        public Mesh mesh
        {
            get
            {
                if (!own) { sharedMesh = sharedMesh == null ? new Mesh() : new Mesh { name = sharedMesh.name, vertices = sharedMesh.vertices }; own = true; }
                return sharedMesh;
            }
            set { sharedMesh = value; own = false; }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        /// <summary>
        /// Never set back to false here, unlike Unity, where it turns false when a clip that does
        /// not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        // Host side: how many times Play was called.
        public int playCount;
        public void Play() { isPlaying = true; playCount++; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<(string param, float delay, string method)> events = new List<(string, float, string)>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            bools[name] = value;
            if (value && !old && enabled && gameObject.activeInHierarchy)
                foreach (var e in events)
                    if (e.param == name) Host.timers.Add(new Host.Timer { target = gameObject, method = e.method, due = Time.time + e.delay });
        }

        // Host side: a clip's animation event. When the bool parameter turns true, methodName is sent to
        // this GameObject after delay seconds of game time, if the object is still active.
        public void AddEvent(string boolParameter, float delay, string methodName) => events.Add((boolParameter, delay, methodName));
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
