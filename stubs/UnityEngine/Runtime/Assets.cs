// Stand-ins for UnityEngine's assets and renderers (headless engine stand-in): meshes, materials,
// textures, sprites, audio clips and text assets; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Shader : Object {
        /// <summary>
        /// Always gives a new shader, even for a name that matches nothing, unlike Unity, which
        /// returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
    }

    public class Texture : Object {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }


    public class Texture2D : Texture {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// Reads the size from PNG bytes (IHDR chunk).
        public bool LoadImage(byte[] data) {
            // Only the PNG signature is checked and only the width and height are kept, so JPG
            // data gives false and no pixels are stored, unlike Unity, which decodes PNG and JPG
            // into the texture.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public sealed class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
    }


    public sealed class Mesh : Object {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public int vertexCount { get { return vertices.Length; } }
        public Bounds bounds {
            get {
                if (vertices.Length == 0) return new Bounds();
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
        }
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
        /// Concatenates the meshes, each moved by its matrix when useMatrices is set.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true) {
            // mergeSubMeshes is ignored and every mesh's triangles go into one list, with each
            // index moved by the number of vertices already added.
            var verts = new List<Vector3>();
            var tris = new List<int>();
            foreach (CombineInstance ci in combine) {
                if (ci.mesh == null) continue;
                int offset = verts.Count;
                verts.AddRange(ci.mesh.vertices.Select(v => useMatrices ? ci.transform.MultiplyPoint3x4(v) : v));
                tris.AddRange(ci.mesh.triangles.Select(i => i + offset));
            }
            vertices = verts.ToArray();
            triangles = tris.ToArray();
        }
    }

    public struct CombineInstance {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public Material sharedMaterial {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        /// <summary>
        /// Gives the shared material itself, so a change made through it reaches every renderer
        /// that shares it, unlike Unity, which hands each renderer its own copy on first access.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        /// <summary>
        /// A zero-size box at the object's position, unlike Unity, which bounds the rendered
        /// geometry in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

    public sealed class AudioClip : Object {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        float startedAt = -1;
        internal readonly List<AudioClip> oneShots = new List<AudioClip>();
        /// Playing from Play until Stop, or until a clip that does not loop has run its length.
        public bool isPlaying { get { return startedAt >= 0 && clip != null && (loop || Time.time - startedAt < clip.length); } }
        /// <summary>
        /// Setting the time does nothing in this stub, unlike Unity, which seeks the clip to that
        /// time.
        /// </summary>
        public float time { get { return startedAt < 0 ? 0 : Time.time - startedAt; } set { } }
        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = -1; }
        /// <summary>
        /// The clip is only added to oneShots and volumeScale is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { oneShots.Add(clip); }
        internal override void engineAwake() { if (playOnAwake && enabledRaw && clip != null) Play(); }
    }

    public class AudioListener : Behaviour {
        public static float volume = 1;
        public static bool pause;
    }

    public class TextAsset : Object {
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public static class Resources {
        /// Objects registered by the host, else text files under Resources/ next to the build.
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type) {
            if (EngineHost.resources.TryGetValue(path, out Object obj)) return convert(obj, type);
            if (type.IsAssignableFrom(typeof(TextAsset))) {
                foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv" }) {
                    string file = System.IO.Path.Combine(EngineHost.resourcesFolder, path + ext);
                    if (System.IO.File.Exists(file)) return new TextAsset(System.IO.File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
                }
            }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object {
            string prefix = string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/";
            var result = EngineHost.resources.Where(r => r.Key.StartsWith(prefix) || r.Key == path)
                .Select(r => convert(r.Value, typeof(T))).OfType<T>().ToList();
            if (typeof(T).IsAssignableFrom(typeof(TextAsset))) {
                string folder = System.IO.Path.Combine(EngineHost.resourcesFolder, path);
                if (System.IO.Directory.Exists(folder)) {
                    foreach (string file in System.IO.Directory.GetFiles(folder).OrderBy(f => f)) {
                        result.Add((T)(Object)new TextAsset(System.IO.File.ReadAllText(file)) { name = System.IO.Path.GetFileNameWithoutExtension(file) });
                    }
                }
            }
            return result.ToArray();
        }
        static Object convert(Object obj, Type type) {
            if (type.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
    }

    public static class Gizmos {
        public static Color color;
        public static Matrix4x4 matrix;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
