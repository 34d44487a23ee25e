// Stand-ins for UnityEngine.Camera, Animator and ParticleSystem (headless engine stand-in).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;

        /// The enabled camera tagged MainCamera.
        public static Camera main {
            get {
                foreach (GameObject go in Engine.sceneObjects()) {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float tanHalf { get { return Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * tanHalf * aspect) + 1) / 2 * Screen.width, (p.y / (p.z * tanHalf) + 1) / 2 * Screen.height, p.z);
        }
        public Ray ScreenPointToRay(Vector3 position) {
            float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
            Vector3 local = new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }

    public struct AnimatorStateInfo {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) { return this.name == name; }
    }


    /// A trigger moves the animator into the state the host gave for it, for that state's length;
    /// then it returns to its default state.
    public class Animator : Behaviour {
        internal readonly Dictionary<int, (string state, float length)> transitions = new Dictionary<int, (string, float)>();
        internal string defaultState = "Idle";
        string state;
        float stateStart;

        public static int StringToHash(string name) {
            // A simple string hash, so its values differ from the ones Unity's
            // Animator.StringToHash returns for the same name.
            unchecked { int h = 23; foreach (char c in name) h = h * 31 + c; return h; }
        }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) {
            if (transitions.TryGetValue(id, out var t)) { state = t.state; stateStart = Time.time; }
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            string current = defaultState;
            float length = 1;
            if (state != null) {
                var t = transitions.Values.FirstOrDefault(x => x.state == state);
                length = t.state != null ? t.length : 1;
                if (t.state == null || Time.time - stateStart < length) current = state; else state = null;
            }
            return new AnimatorStateInfo { name = current, length = length, normalizedTime = state == null ? 0 : (Time.time - stateStart) / length };
        }
        internal override void copyExtra(Component copy, Dictionary<Object, Object> map) {
            var a = (Animator)copy;
            foreach (var t in transitions) a.transitions[t.Key] = t.Value;
            a.defaultState = defaultState;
        }
    }

    public class ParticleSystem : Component {
        public struct MainModule {
            internal ParticleSystem system;
            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.looping; } set { system.looping = value; } }
            public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
        }
        internal float duration = 1;
        internal bool looping;
        internal bool playOnAwake = true;
        internal bool emitting = true;
        float startedAt = -1;
        float lastEmit = float.NegativeInfinity;
        public int emittedCount { get; private set; }

        public MainModule main { get { return new MainModule { system = this }; } }
        [Obsolete] public bool enableEmission { get { return emitting; } set { emitting = value; } }
        public bool isPlaying { get { return startedAt >= 0 && (looping || Time.time - startedAt < duration); } }
        public bool IsAlive(bool withChildren = true) { return isPlaying || Time.time - lastEmit < duration; }
        /// <summary>
        /// withChildren is ignored here and in Stop and Clear, so only this system changes, unlike
        /// Unity, which also plays, stops or clears child particle systems.
        /// </summary>
        public void Play(bool withChildren = true) { startedAt = Time.time; }
        public void Stop(bool withChildren = true) { startedAt = -1; }
        public void Clear(bool withChildren = true) { emittedCount = 0; }
        public void Emit(int count) { emittedCount += count; lastEmit = Time.time; }
        internal override void engineAwake() { if (playOnAwake) Play(); }
        internal override void copyExtra(Component copy, Dictionary<Object, Object> map) {
            var p = (ParticleSystem)copy;
            p.duration = duration; p.looping = looping; p.playOnAwake = playOnAwake; p.emitting = emitting;
        }
    }
}
