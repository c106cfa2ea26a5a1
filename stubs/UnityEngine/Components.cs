// Stand-in of the Unity 5 engine: built-in components and assets (Camera, Physics, Mesh and
// renderers, colliders, Animation/Animator, AudioSource, ParticleSystem) — data only, no rendering/physics/sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's built-in components and assets as plain data holders. The camera converts
    /// points using its transform and the Screen size. Meshes store per-vertex arrays and triangles
    /// and check them. Animation and AudioSource count as playing from start times read off Time
    /// and the enabled state that the core engine keeps in m_EnabledState. Physics queries always
    /// miss.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
        public bool orthographic;
        public static Camera main
        {
            get
            {
                Camera[] all = Engine.s_Behaviours.OfType<Camera>().Where(c => c.m_EnabledState).ToArray();
                // When no enabled camera is tagged MainCamera, this falls back to the first
                // enabled camera, unlike Unity, which then returns null.
                return all.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = Screen.height / 2f, w = Screen.width / 2f;
            if (orthographic) return new Vector3(w + v.x / orthographicSize * h, h + v.y / orthographicSize * h, v.z);
            float d = v.z == 0 ? 1e-6f : v.z;
            return new Vector3(w + v.x / (d * Tan) * h, h + v.y / (d * Tan) * h, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = Screen.height / 2f, w = Screen.width / 2f;
            Vector3 v = orthographic
                ? new Vector3((s.x - w) / h * orthographicSize, (s.y - h) / h * orthographicSize, s.z)
                : new Vector3((s.x - w) / h * s.z * Tan, (s.y - h) / h * s.z * Tan, s.z);
            return transform.rotation * v + transform.position;
        }
        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            Vector3 origin = orthographic ? near : transform.position;
            return new Ray(origin, orthographic ? transform.forward : near - transform.position);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        /// <summary>
        /// collider and transform are always null here, unlike Unity, where a hit reports the
        /// collider it struck.
        /// </summary>
        public Collider collider { get { return null; } }
        public Transform transform { get { return null; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Every overload always returns false and leaves hitInfo at its default, unlike Unity,
        /// which casts against the scene's colliders.
        /// </summary>
        public static bool Raycast(Ray ray) { return false; }
        public static bool Raycast(Ray ray, float maxDistance) { return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }
    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } set { m_Mesh = value; } }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        // as the engine: a per-vertex array must be empty or as long as the vertices, else it is refused and the old one kept
        T[] PerVertex<T>(T[] a, T[] old, string name)
        {
            if (a == null || a.Length == 0 || a.Length == m_Vertices.Length) return Copy(a);
            Debug.LogError("Mesh." + name + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return old;
        }
        bool IndicesInRange(int[] a)
        {
            if (a == null || a.All(i => i >= 0 && i < m_Vertices.Length)) return true;
            Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
            return false;
        }
        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = PerVertex(value, m_Normals, "normals"); } }
        public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = PerVertex(value, m_Tangents, "tangents"); } }
        public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = PerVertex(value, m_Uv, "uv"); } }
        public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = PerVertex(value, m_Uv2, "uv2"); } }
        public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = PerVertex(value, m_Colors, "colors"); } }
        public Color32[] colors32
        {
            get { return m_Colors.Select(c => (Color32)c).ToArray(); }
            set { m_Colors = PerVertex(value == null ? null : value.Select(c => (Color)c).ToArray(), m_Colors, "colors32"); }
        }
        public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { m_BoneWeights = PerVertex(value, m_BoneWeights, "boneWeights"); } }
        public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }
        public Bounds bounds { get; set; }
        public int vertexCount { get { return m_Vertices.Length; } }
        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                if (value >= 0 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }
        public int[] triangles
        {
            get { return m_SubMeshes.SelectMany(s => s).ToArray(); }
            set { if (IndicesInRange(value)) m_SubMeshes = new List<int[]> { Copy(value) }; }
        }
        public int[] GetTriangles(int submesh) { return Copy(m_SubMeshes[submesh]); }
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (!IndicesInRange(triangles)) return;
            if (submesh >= m_SubMeshes.Count) subMeshCount = submesh + 1;
            m_SubMeshes[submesh] = Copy(triangles);
        }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 a = m_Vertices[0], b = a;
            foreach (Vector3 v in m_Vertices) { a = Vector3.Min(a, v); b = Vector3.Max(b, v); }
            Bounds r = new Bounds();
            r.SetMinMax(a, b);
            bounds = r;
        }
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            int[] t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                if (t[i] >= n.Length || t[i + 1] >= n.Length || t[i + 2] >= n.Length) continue;
                Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0]; m_Uv = new Vector2[0]; m_Uv2 = new Vector2[0];
            m_Colors = new Color[0]; m_BoneWeights = new BoneWeight[0]; m_SubMeshes = new List<int[]> { new int[0] };
        }
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool m_Playing;
        /// <summary>
        /// Here isPlaying stays true from Play until Stop and no particles are emitted, unlike
        /// Unity, where a non-looping system stops playing once its particles are gone.
        /// </summary>
        public bool isPlaying { get { return m_Playing; } }
        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }

    /// <summary>
    /// This Animator is empty, with no controller, parameters or states, unlike Unity's Animator.
    /// </summary>
    public sealed class Animator : Behaviour { }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip) { this.clip = clip; name = clip.name; }
        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float length { get { return clip.length; } }
        public bool enabled { get; set; }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        [NonSerialized] AnimationClip m_Playing;
        [NonSerialized] float m_Start;

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            if (clip.name != newName) clip = new AnimationClip { name = newName, length = clip.length };
            m_Clips.RemoveAll(c => c.name == newName);
            m_Clips.Add(clip);
        }
        public void RemoveClip(string name) { m_Clips.RemoveAll(c => c.name == name); }
        public AnimationClip GetClip(string name) { return m_Clips.FirstOrDefault(c => c.name == name); }
        public int GetClipCount() { return m_Clips.Count; }
        public AnimationState this[string name]
        {
            get { AnimationClip c = GetClip(name); return c == null ? null : new AnimationState(c) { enabled = IsPlaying(name) }; }
        }
        /// <summary>
        /// A clip counts as playing for one second after Begin, whatever its length or wrap mode,
        /// unlike Unity, which plays for the clip's length or keeps looping.
        /// </summary>
        public bool isPlaying { get { return m_Playing != null && m_EnabledState && Time.time < m_Start + 1f; } }
        public bool IsPlaying(string name) { return isPlaying && m_Playing.name == name; }
        public bool Play() { return clip != null && Begin(clip); }
        public bool Play(string animation) { AnimationClip c = GetClip(animation); return c != null && Begin(c); }
        bool Begin(AnimationClip c)
        {
            if (!m_EnabledState) return false;
            m_Playing = c; m_Start = Time.time;
            return true;
        }
        public void Stop() { m_Playing = null; }
        public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) m_Playing = null; }
        public IEnumerator GetEnumerator() { return m_Clips.Select(c => new AnimationState(c) { enabled = IsPlaying(c.name) }).ToList().GetEnumerator(); }
        internal override void EngineOnEnable() { if (playAutomatically && clip != null) Begin(clip); }
    }

    public sealed class AudioClip : Object
    {
        public float length = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true, loop, mute;
        public float volume = 1f, pitch = 1f;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Start;
        public bool isPlaying
        {
            get { return m_Playing && m_EnabledState && clip != null && (loop || Time.time < m_Start + clip.length); }
        }
        public void Play() { if (m_EnabledState) { m_Playing = true; m_Start = Time.time; } }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        internal override void EngineOnEnable() { if (playOnAwake && clip != null) Play(); }
    }
}
