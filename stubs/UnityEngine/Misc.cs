// Engine stand-in: the Unity engine's rendering, text, camera, audio and navigation components, as plain data and logs, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color; renderQueue = source.renderQueue;
        }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapTilingOffset { get; set; } = new Vector4(1, 1, 0, 0);

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
        }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }

        /// <summary>This renderer's own copy of its materials, made on first use as Unity does.</summary>
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; instanced = true; } }

        void Instance()
        {
            if (instanced) return;
            if (shared.Length == 0) shared = new[] { new Material() };
            for (int i = 0; i < shared.Length; i++)
                shared[i] = shared[i] == null ? new Material() : new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            instanced = true;
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var r = (Renderer)clone;
            r.enabled = enabled; r.lightmapIndex = lightmapIndex; r.lightmapTilingOffset = lightmapTilingOffset;
            r.shared = (Material[])shared.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        List<int[]> subMeshes = new List<int[]> { new int[0] };
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public int vertexCount { get { return vertices.Length; } }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); if (value >= 1 && subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value); }
        }

        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var t in subMeshes) all.AddRange(t); return all.ToArray(); }
            set { subMeshes = new List<int[]> { (int[])value.Clone() }; }
        }
        public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); subMeshes[submesh] = (int[])triangles.Clone(); }

        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0];
            subMeshes = new List<int[]> { new int[0] };
        }
        public void Optimize() { }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        /// <summary>Joins the instances' vertices (moved by their matrices) and the chosen submesh's triangles.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>(); var norms = new List<Vector3>(); var uvs = new List<Vector2>(); var uvs2 = new List<Vector2>();
            var subs = new List<int[]>(); var merged = new List<int>();
            bool hasNormals = true, hasUv = true, hasUv2 = true;
            foreach (var ci in combine) {
                if (ci.mesh == null) continue;
                Mesh m = ci.mesh;
                hasNormals &= m.normals.Length == m.vertexCount; hasUv &= m.uv.Length == m.vertexCount; hasUv2 &= m.uv2.Length == m.vertexCount;
            }
            foreach (var ci in combine) {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int start = verts.Count;
                Matrix4x4 mat = ci.transform;
                foreach (var v in m.vertices) verts.Add(useMatrices ? mat.MultiplyPoint3x4(v) : v);
                if (hasNormals) foreach (var n in m.normals) norms.Add(useMatrices ? mat.MultiplyVector(n).normalized : n);
                if (hasUv) uvs.AddRange(m.uv);
                if (hasUv2) uvs2.AddRange(m.uv2);
                int[] src = ci.subMeshIndex < m.subMeshCount ? m.subMeshes[ci.subMeshIndex] : new int[0];
                var tris = new int[src.Length];
                for (int i = 0; i < src.Length; i++) tris[i] = src[i] + start;
                if (mergeSubMeshes) merged.AddRange(tris); else subs.Add(tris);
            }
            vertices = verts.ToArray();
            normals = hasNormals ? norms.ToArray() : new Vector3[0];
            uv = hasUv ? uvs.ToArray() : new Vector2[0];
            uv2 = hasUv2 ? uvs2.ToArray() : new Vector2[0];
            subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (subs.Count > 0 ? subs : new List<int[]> { new int[0] });
        }

        internal override Object CloneAsset()
        {
            var m = new Mesh {
                vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone(),
                uv2 = (Vector2[])uv2.Clone()
            };
            m.subMeshes = subMeshes.ConvertAll(t => (int[])t.Clone());
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        bool instanced;
        public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }
        /// <summary>This filter's own copy of the mesh, made on first use as Unity does.</summary>
        public Mesh mesh
        {
            get {
                if (!instanced) {
                    shared = shared == null ? new Mesh() : (Mesh)shared.CloneAsset();
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        internal override void CopyTo(Component clone, Func<object, object> remap) { ((MeshFilter)clone).shared = shared; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        internal override void CopyTo(Component clone, Func<object, object> remap) { var t = (TextMesh)clone; t.text = text; }
    }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Material material { get; set; } = new Material();
        public Vector2 pixelOffset { get; set; }
        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var g = (GUIText)clone; g.isEnabled = isEnabled; g.text = text; g.material = new Material(material); g.pixelOffset = pixelOffset;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera tagged MainCamera on an active scene object.</summary>
        public static Camera main
        {
            get {
                foreach (var go in Engine.LiveObjects())
                    if (go.active && go.tag == "MainCamera") { var c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }

        /// <summary>A ray from the camera along its forward axis through the screen point (perspective or orthographic).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            Transform t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize), t.forward);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(t.position, t.forward + t.right * (nx * h * aspect) + t.up * (ny * h));
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var c = (Camera)clone; c.isEnabled = isEnabled; c.fieldOfView = fieldOfView; c.orthographic = orthographic; c.orthographicSize = orthographicSize;
        }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; set; }
    }

    /// <summary>Logs what plays: music through Play, sounds through PlayOneShot.</summary>
    public sealed class AudioSource : Behaviour
    {
        AudioClip currentClip;
        bool playing;
        public AudioClip clip { get { return currentClip; } set { currentClip = value; playing = false; } }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get { return playing && currentClip != null; } }

        public void Play()
        {
            if (currentClip == null) return;
            playing = true;
            Engine.Log("[music] " + currentClip.name);
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Engine.Log("[sound] " + clip.name);
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var a = (AudioSource)clone;
            a.isEnabled = isEnabled; a.currentClip = currentClip; a.loop = loop; a.mute = mute; a.volume = volume;
        }
    }

    /// <summary>Moves straight to its destination at its speed (scaled time), facing its way; no navigation mesh.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 dest;
        bool hasDestination, stopped;
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public Vector3 velocity { get; private set; }

        public Vector3 destination
        {
            get { return hasDestination ? dest : transform.position; }
            set { SetDestination(value); }
        }
        public bool SetDestination(Vector3 target) { dest = target; hasDestination = true; stopped = false; return true; }
        public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, dest) : 0f; } }
        public void Stop() { stopped = true; velocity = Vector3.zero; }
        public void Resume() { stopped = false; }

        internal void Move(float dt)
        {
            velocity = Vector3.zero;
            if (!hasDestination || stopped || dt <= 0f) return;
            Vector3 pos = transform.position, d = dest - pos;
            float dist = d.magnitude;
            if (dist < 1e-5f) return;
            float step = Mathf.Min(speed * dt, dist);
            Vector3 dir = d / dist;
            transform.position = pos + dir * step;
            velocity = dir * speed;
            Vector3 flat = new Vector3(dir.x, 0, dir.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var n = (NavMeshAgent)clone;
            n.isEnabled = isEnabled; n.speed = speed; n.acceleration = acceleration;
        }
    }
}
