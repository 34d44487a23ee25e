// Host code: helpers that make in code the objects a scene or prefab would hold.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example {
    /// <summary>
    /// Creates scene content in code: GameObjects with components, UI elements, a camera and blank
    /// assets. obj is the base that ui, canvas and mainCamera build on. Each helper returns what it
    /// made, so calls can chain with add and with. Field values and button click listeners are
    /// handed to EngineHost.
    /// </summary>
    public static class Build {
        public static GameObject obj(string name, Transform parent = null, params Type[] components) {
            var go = new GameObject(name, components);
            // Passing false keeps the object's local position, rotation and scale, so a child
            // starts at its parent's origin instead of keeping world coordinates.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// A serialized field set as the scene stores it.
        public static T with<T>(this T target, string field, object value) where T : class { return EngineHost.set(target, field, value); }

        public static T add<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }

        /// <summary>
        /// Naming RectTransform at creation makes it the object's transform, as the UI elements
        /// built on top of it use.
        /// </summary>
        public static GameObject ui(string name, Transform parent) { return obj(name, parent, typeof(RectTransform)); }
        public static Text text(string name, Transform parent, string value = "") {
            var t = ui(name, parent).AddComponent<Text>();
            t.text = value;
            return t;
        }
        public static Image image(string name, Transform parent) { return ui(name, parent).AddComponent<Image>(); }
        /// A button; with a target, its click is wired to that public method as the inspector does.
        public static Button button(string name, Transform parent, UnityEngine.Object target = null, string method = null, object argument = null) {
            var b = ui(name, parent).AddComponent<Button>();
            b.gameObject.AddComponent<Image>();
            // Without a target no listener is added, and method and argument are ignored.
            if (target != null) EngineHost.wire(b.onClick, target, method, argument);
            return b;
        }
        public static Canvas canvas(string name = "Canvas") { return obj(name, null, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>(); }

        public static Camera mainCamera(Transform parent = null) {
            var go = obj("Main Camera", parent, typeof(Camera), typeof(AudioListener));
            // Camera.main finds the camera by this tag.
            go.tag = "MainCamera";
            return go.GetComponent<Camera>();
        }

        /// Blank placeholders for art and sound.
        public static Sprite sprite(string name) {
            var s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            s.name = name;
            return s;
        }
        /// <summary>
        /// The clip is mono at 44100 samples per second and not streamed. The length is truncated
        /// to whole samples, so 60 seconds gives 2,646,000 samples and 0.5 gives 22,050.
        /// </summary>
        public static AudioClip clip(string name, float seconds = 1) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }
        public static Material material(string name) { return new Material(Shader.Find("Standard")) { name = name }; }
        /// <summary>
        /// A unit square in the XZ plane centred on the origin, made of two triangles over its four
        /// corners; no normals or UVs are set.
        /// </summary>
        public static Mesh mesh(string name) {
            return new Mesh {
                name = name,
                vertices = new[] { new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 0, -0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(-0.5f, 0, 0.5f) },
                triangles = new[] { 0, 2, 1, 0, 3, 2 }
            };
        }
    }
}
