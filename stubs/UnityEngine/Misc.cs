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
        /// <summary>
        /// Copies only the name, colour and render queue, unlike Unity, whose copy constructor also
        /// takes the source's shader and all its other properties.
        /// </summary>
        public Material(Material source)
        {
            name = source.name; color = source.color; renderQueue = source.renderQueue;
        }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;
        public bool enabled { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapTilingOffset { get; set; } = new Vector4(1, 1, 0, 0);

        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }

        /// <summary>This renderer's own copy of its material, made on first use as Unity does.</summary>
        public Material material
        {
            get {
                if (!instanced) shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" };
                instanced = true;
                return shared;
            }
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var r = (Renderer)clone;
            r.enabled = enabled; r.lightmapIndex = lightmapIndex; r.lightmapTilingOffset = lightmapTilingOffset;
            r.shared = shared;
        }
    }

    public class MeshRenderer : Renderer { }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        List<int[]> subMeshes = new List<int[]> { new int[0] };
        public Vector3[] vertices { get; set; } = new Vector3[0];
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

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where Optimize reorders the mesh's vertex and
        /// index data for rendering.
        /// </summary>
        public void Optimize() { }

        /// <summary>Joins the instances' vertices (moved by their matrices) and their first submesh's triangles into one submesh.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var verts = new List<Vector3>(); var uvs2 = new List<Vector2>(); var merged = new List<int>();
            bool hasUv2 = true;
            foreach (var ci in combine) if (ci.mesh != null) hasUv2 &= ci.mesh.uv2.Length == ci.mesh.vertexCount;
            foreach (var ci in combine) {
                Mesh m = ci.mesh;
                if (m == null) continue;
                int start = verts.Count;
                Matrix4x4 mat = ci.transform;
                foreach (var v in m.vertices) verts.Add(mat.MultiplyPoint3x4(v));
                if (hasUv2) uvs2.AddRange(m.uv2);
                foreach (int t in m.subMeshes[0]) merged.Add(t + start);
            }
            vertices = verts.ToArray();
            uv2 = hasUv2 ? uvs2.ToArray() : new Vector2[0];
            subMeshes = new List<int[]> { merged.ToArray() };
        }

        internal override Object CloneAsset()
        {
            var m = new Mesh { vertices = (Vector3[])vertices.Clone(), uv2 = (Vector2[])uv2.Clone() };
            m.subMeshes = subMeshes.ConvertAll(t => (int[])t.Clone());
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// This stub has only a setter here; in Unity, mesh also has a getter, which hands back a
        /// copy of the shared mesh owned by this filter.
        /// </summary>
        public Mesh mesh { set { sharedMesh = value; } }
        internal override void CopyTo(Component clone, Func<object, object> remap) { ((MeshFilter)clone).sharedMesh = sharedMesh; }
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
            var g = (GUIText)clone; g.text = text; g.material = new Material(material); g.pixelOffset = pixelOffset;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        /// <summary>A ray from the camera along its forward axis through the screen point (perspective or orthographic).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            Transform t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize), t.forward);
            // The perspective ray starts at the camera's position and maps through the whole
            // screen size, unlike Unity, which starts it on the near clip plane and maps through
            // the camera's own pixel rect.
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(t.position, t.forward + t.right * (nx * h * aspect) + t.up * (ny * h));
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var c = (Camera)clone; c.fieldOfView = fieldOfView; c.orthographic = orthographic; c.orthographicSize = orthographicSize;
        }
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>Logs what plays: music through Play, sounds through PlayOneShot.</summary>
    public sealed class AudioSource : Behaviour
    {
        AudioClip currentClip;
        bool playing;
        public AudioClip clip { get { return currentClip; } set { currentClip = value; playing = false; } }
        public bool loop { get; set; }
        /// <summary>
        /// Stays true after Play until Stop is called or a new clip is set, because nothing ends
        /// playback here and loop is never read; in Unity, a clip that does not loop stops on its
        /// own and isPlaying turns false.
        /// </summary>
        public bool isPlaying { get { return playing && currentClip != null; } }

        public void Play()
        {
            if (currentClip == null) return;
            playing = true;
            Engine.Log("[music] " + currentClip.name);
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            Engine.Log("[sound] " + clip.name);
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var a = (AudioSource)clone;
            a.currentClip = currentClip; a.loop = loop;
        }
    }

    /// <summary>Moves straight to its destination at its speed (scaled time), facing its way; no navigation mesh.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 dest;
        bool hasDestination, stopped;
        public float speed { get; set; } = 3.5f;
        /// <summary>
        /// Stored and copied but never read by Move, which goes at full speed at once; Unity's
        /// agent speeds up at this rate.
        /// </summary>
        public float acceleration { get; set; } = 8f;

        public Vector3 destination
        {
            get { return hasDestination ? dest : transform.position; }
            set { dest = value; hasDestination = true; stopped = false; }
        }
        public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, dest) : 0f; } }
        public void Stop() { stopped = true; }

        internal void Move(float dt)
        {
            if (!hasDestination || stopped || dt <= 0f) return;
            Vector3 pos = transform.position, d = dest - pos;
            float dist = d.magnitude;
            if (dist < 1e-5f) return;
            float step = Mathf.Min(speed * dt, dist);
            Vector3 dir = d / dist;
            transform.position = pos + dir * step;
            Vector3 flat = new Vector3(dir.x, 0, dir.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }

        internal override void CopyTo(Component clone, Func<object, object> remap)
        {
            var n = (NavMeshAgent)clone;
            n.speed = speed; n.acceleration = acceleration;
        }
    }
}
