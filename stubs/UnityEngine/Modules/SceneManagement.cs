// Stand-in for UnityEngine.SceneManagement and UnityEngine.Video (headless engine stand-in):
// scenes are built in code by the builders the host registers; videos end when the host says.

namespace UnityEngine.SceneManagement {
    public struct Scene {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name { get { return m_Name; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager {
        public static Scene GetActiveScene() { return new Scene(Engine.activeSceneName); }
        /// Loads at the end of this frame, as the engine does.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            // The mode is ignored, so Additive replaces the active scene as Single does, unlike
            // Unity, which keeps the loaded scenes on an additive load; LoadSceneAsync below
            // ignores it the same way.
            Engine.pendingScene = sceneName;
            Engine.pendingOperation = null;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            var op = new AsyncOperation();
            Engine.pendingScene = sceneName;
            Engine.pendingOperation = op;
            return op;
        }
    }
}

namespace UnityEngine.Video {
    public sealed class VideoClip : Object { }

    public class VideoPlayer : Behaviour {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;
        public VideoClip clip;
        public string url;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        internal void end() { isPlaying = false; loopPointReached?.Invoke(this); }
        internal void fail(string message) { isPlaying = false; errorReceived?.Invoke(this, message); }
        internal override void engineAwake() { if (playOnAwake) isPlaying = true; }
    }
}
