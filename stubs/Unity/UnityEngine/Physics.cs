// Stand-in for Unity's physics queries (Unity engine): Collider, BoxCollider, Rigidbody, Physics.Raycast/RaycastAll, RaycastHit, LayerMask,
// and the trigger callbacks (OnTriggerEnter/Stay/Exit). Raycasts test the ray against the world-space boxes of enabled box colliders on
// active objects; triggers compare the same boxes once a physics step.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                // The world box around the transformed box: its centre and the world extents of its three half axes.
                Vector3 c = transform.TransformPoint(center);
                Vector3 half = size * 0.5f;
                Vector3 x = transform.TransformPoint(center + new Vector3(half.x, 0f, 0f)) - c;
                Vector3 y = transform.TransformPoint(center + new Vector3(0f, half.y, 0f)) - c;
                Vector3 z = transform.TransformPoint(center + new Vector3(0f, 0f, half.z)) - c;
                Vector3 extents = new Vector3(
                    Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                    Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                    Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
                return new Bounds(c, extents * 2f);
            }
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void MovePosition(Vector3 position) => transform.position = position;

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force) => velocity += force / (mass <= 0f ? 1f : mass) * Time.fixedDeltaTime;

        public void AddRelativeTorque(Vector3 torque) => angularVelocity += transform.rotation * torque / (mass <= 0f ? 1f : mass) * Time.fixedDeltaTime;

        public void AddRelativeTorque(float x, float y, float z) => AddRelativeTorque(new Vector3(x, y, z));
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>As Unity: the transform of the collider's attached rigidbody when it has one, else the collider's.</summary>
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = default(RaycastHit);
            if (hits.Length == 0) return false;
            hitInfo = hits[0];
            for (int i = 1; i < hits.Length; i++)
            {
                if (hits[i].distance < hitInfo.distance) hitInfo = hits[i];
            }
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Object o in EngineState.FindObjects(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // As Unity, a ray does not hit a collider it starts inside.
                if (c.bounds.Contains(ray.origin)) continue;
                if (c.bounds.IntersectRay(ray, out float distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance), normal = -ray.direction });
                }
            }
            return hits.ToArray();
        }

        /// <summary>The collider pairs that overlapped at the last physics step (a trigger first).</summary>
        private static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// One physics step (run by the frame loop after FixedUpdate): as Unity, a trigger collider and another collider whose boxes
        /// overlap, one of them with a rigidbody, send OnTriggerEnter to the scripts of both objects (each with the other collider), then
        /// OnTriggerStay each step while they overlap, and OnTriggerExit once they part. A pair whose collider is disabled or inactive is
        /// dropped without a callback, as Unity does.
        /// </summary>
        internal static void RunTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            List<int> triggers = new List<int>();
            // Once a frame: the objects are walked without copies, and an object's activity is looked up only when it has a collider.
            foreach (GameObject go in EngineState.GameObjects)
            {
                if (go.m_Destroyed) continue;
                foreach (Component component in go.m_Components)
                {
                    if (!(component is Collider c) || c.m_Destroyed || !c.enabled) continue;
                    if (!go.activeInHierarchy) break;
                    if (c.isTrigger) triggers.Add(colliders.Count);
                    colliders.Add(c);
                }
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (int i in triggers)
            {
                Collider trigger = colliders[i];
                Bounds area = trigger.bounds;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider other = colliders[j];
                    // Two triggers are one pair.
                    if (i == j || (other.isTrigger && j < i) || FarFrom(other, area) || !area.Intersects(other.bounds)) continue;
                    // Colliders of one rigidbody (or both without one) raise nothing.
                    if (trigger.attachedRigidbody == other.attachedRigidbody) continue;
                    now.Add((trigger, other));
                }
            }

            List<(Collider, Collider)> parted = new List<(Collider, Collider)>();
            foreach ((Collider a, Collider b) in s_Touching)
            {
                if (now.Contains((a, b))) continue;
                if (a.enabled && b.enabled && !a.m_Destroyed && !b.m_Destroyed && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) parted.Add((a, b));
            }
            List<(Collider, Collider)> staying = new List<(Collider, Collider)>();
            List<(Collider, Collider)> entering = new List<(Collider, Collider)>();
            foreach ((Collider, Collider) pair in now)
            {
                (s_Touching.Contains(pair) ? staying : entering).Add(pair);
            }
            s_Touching.Clear();
            s_Touching.UnionWith(now);

            foreach ((Collider a, Collider b) in entering) SendTrigger("OnTriggerEnter", a, b);
            foreach ((Collider a, Collider b) in staying) SendTrigger("OnTriggerStay", a, b);
            foreach ((Collider a, Collider b) in parted) SendTrigger("OnTriggerExit", a, b);
        }

        internal static void ResetTriggers() => s_Touching.Clear();

        /// <summary>
        /// Whether a collider lies wholly outside the box, judged from its centre and a radius that no rotation of its box exceeds (its
        /// half diagonal, stretched by the largest scale of each transform above it): cheaper than its bounds.
        /// </summary>
        private static bool FarFrom(Collider collider, Bounds area)
        {
            if (!(collider is BoxCollider box)) return false;
            float stretch = 1f;
            for (Transform t = box.transform; (object)t != null; t = t.m_Parent)
            {
                Vector3 s = t.localScale;
                stretch *= Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
            Vector3 centre = box.transform.TransformPoint(box.center);
            float radius = box.size.magnitude * 0.5f * stretch;
            Vector3 min = area.min, max = area.max;
            return centre.x + radius < min.x || centre.x - radius > max.x || centre.y + radius < min.y || centre.y - radius > max.y
                || centre.z + radius < min.z || centre.z - radius > max.z;
        }

        private static void SendTrigger(string message, Collider a, Collider b)
        {
            SendTo(message, a, b);
            SendTo(message, b, a);
        }

        /// <summary>To the scripts of the collider's object and, when its rigidbody sits on another object, of that one.</summary>
        private static void SendTo(string message, Collider receiver, Collider other)
        {
            Rigidbody body = receiver.attachedRigidbody;
            foreach (GameObject go in (object)body != null && body.gameObject != receiver.gameObject ? new[] { receiver.gameObject, body.gameObject } : new[] { receiver.gameObject })
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (!mb.m_Destroyed) ScriptMethods.Call(mb, message, other);
                }
            }
        }
    }

    public struct LayerMask
    {
        private static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            Reset();
        }

        internal static void Reset()
        {
            lock (s_Names)
            {
                System.Array.Clear(s_Names, 0, s_Names.Length);
            }
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>Built-in layers keep Unity's numbers; any other name gets the next free user layer (8 and up) the first time it is asked for.</summary>
        public static int NameToLayer(string layerName)
        {
            lock (s_Names)
            {
                for (int i = 0; i < 32; i++)
                {
                    if (s_Names[i] == layerName) return i;
                }
                for (int i = 8; i < 32; i++)
                {
                    if (s_Names[i] == null)
                    {
                        s_Names[i] = layerName;
                        return i;
                    }
                }
            }
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? string.Empty : string.Empty;

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
