// Stand-in for UnityEngine's physics on box colliders (headless engine stand-in): raycasts and
// overlap tests against oriented boxes, trigger enter events (one of the two a trigger); no simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Box-only imitation of UnityEngine physics: queries scan live colliders on active objects in
    /// the layer mask, raycasts use a slab test in box space, overlaps use a separating axis test,
    /// and sendTriggers reports pairs absent from its previous call.
    /// </summary>
    public struct Ray {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

    public class Collider : Component {
        internal bool enabledRaw = true;
        public bool enabled { get { return enabledRaw; } set { enabledRaw = value; } }
        public bool isTrigger;
        internal virtual Vector3 localCenter { get { return Vector3.zero; } }
        internal virtual Vector3 localSize { get { return Vector3.zero; } }
        public Bounds bounds {
            get {
                var b = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
                Vector3 h = localSize / 2;
                for (int i = 0; i < 8; i++) {
                    b.Encapsulate(transform.TransformPoint(localCenter + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
                }
                return b;
            }
        }
        internal bool live { get { return enabledRaw && !destroyed && gameObject.activeInHierarchy && !gameObject.prefabRoot; } }
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 localCenter { get { return center; } }
        internal override Vector3 localSize { get { return size; } }
        internal override void copyExtra(Component copy, Dictionary<Object, Object> map) { ((Collider)copy).enabledRaw = enabledRaw; }
    }

    public class Rigidbody : Component {
        public float mass = 1;
        public Vector3 velocity;
        /// <summary>
        /// Ignores mode and changes velocity at once by force / mass × fixedDeltaTime, unlike
        /// Unity, where the mode decides whether mass and time count and forces are applied in the
        /// physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += force / Mathf.Max(mass, 0.0001f) * Time.fixedDeltaTime; }
    }

    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        static IEnumerable<Collider> colliders(int layerMask) {
            return Engine.sceneObjects().Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.GetComponents<Collider>()).Where(c => c.live);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in colliders(layerMask)) {
                if (hitBox(ray, c, out RaycastHit hit) && hit.distance <= maxDistance && (!found || hit.distance < hitInfo.distance)) {
                    hitInfo = hit; found = true;
                }
            }
            return found;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray, out RaycastHit _, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// Slab test in the collider's local space, so rotation and scale of the box count.
        static bool hitBox(Ray ray, Collider c, out RaycastHit hit) {
            hit = default(RaycastHit);
            Matrix4x4 toLocal = c.transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 min = c.localCenter - c.localSize / 2, max = c.localCenter + c.localSize / 2;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                if (Mathf.Abs(d[i]) < 1e-8f) {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            if (tMax < Mathf.Max(tMin, 0)) return false;
            // A ray starting inside a box hits it at its own origin here, and the normal is the
            // reversed ray direction; Unity skips colliders that contain the origin and gives the
            // surface normal.
            float t = Mathf.Max(tMin, 0);
            Vector3 point = c.transform.TransformPoint(o + d * t);
            hit = new RaycastHit { point = point, distance = Vector3.Distance(ray.origin, point), collider = c, normal = -ray.direction };
            return true;
        }

        struct Box { public Vector3 center; public Vector3[] axes; public Vector3 half; }

        static Box boxOf(Collider c) {
            Transform t = c.transform;
            Vector3 s = t.lossyScale, size = c.localSize;
            return new Box {
                center = t.TransformPoint(c.localCenter),
                axes = new[] { t.right, t.up, t.forward },
                half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) / 2
            };
        }

        /// Separating axis test of two oriented boxes.
        static bool overlap(Box a, Box b) {
            var axes = new List<Vector3>(a.axes.Concat(b.axes));
            foreach (Vector3 x in a.axes) foreach (Vector3 y in b.axes) axes.Add(Vector3.Cross(x, y));
            Vector3 between = b.center - a.center;
            foreach (Vector3 axis in axes) {
                if (axis.sqrMagnitude < 1e-8f) continue;
                Vector3 n = axis.normalized;
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++) { ra += a.half[i] * Mathf.Abs(Vector3.Dot(a.axes[i], n)); rb += b.half[i] * Mathf.Abs(Vector3.Dot(b.axes[i], n)); }
                if (Mathf.Abs(Vector3.Dot(between, n)) > ra + rb) return false;
            }
            return true;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers) {
            var box = new Box { center = center, axes = new[] { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward }, half = halfExtents };
            return colliders(layerMask).Where(c => overlap(box, boxOf(c))).ToArray();
        }

        /// <summary>
        /// Sends only OnTriggerEnter and needs no Rigidbody, unlike Unity, which also sends stay
        /// and exit messages and needs a Rigidbody on one of the pair.
        /// </summary>
        internal static void sendTriggers(HashSet<(int, int)> touching) {
            Collider[] all = colliders(AllLayers).ToArray();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < all.Length; i++) {
                for (int j = i + 1; j < all.Length; j++) {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || (!a.isTrigger && !b.isTrigger) || !overlap(boxOf(a), boxOf(b))) continue;
                    var key = (Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    if (a.live && b.live) a.gameObject.SendMessage("OnTriggerEnter", b);
                    if (a.live && b.live) b.gameObject.SendMessage("OnTriggerEnter", a);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
