// Stands in for UnityEngine's physics: axis-aligned colliders, casts, contacts, Rigidbody, CharacterController, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool _enabled = true;
        public bool isTrigger;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        internal bool Live => _enabled && !_destroyed && gameObject.activeInHierarchy && !gameObject.InPrefab;

        /// <summary>World centre and half extents; radius above zero for a sphere.</summary>
        internal virtual void Shape(out Vector3 centre, out Vector3 extents, out float radius)
        {
            centre = transform.position;
            extents = Vector3.zero;
            radius = 0;
        }

        internal Vector3 World(Vector3 local) => transform.position + transform.rotation * local;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Shape(out Vector3 c, out Vector3 e, out float r)
        {
            c = World(center);
            // Rotation moves only the centre offset, and transform scale is never read, so every
            // box stays axis-aligned at its unscaled size; Unity's colliders rotate and scale with
            // their transform.
            e = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
            r = 0;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Shape(out Vector3 c, out Vector3 e, out float r)
        {
            c = World(center);
            e = new Vector3(radius, radius, radius);
            r = radius;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;

        internal override void Shape(out Vector3 c, out Vector3 e, out float r)
        {
            c = World(center);
            // A capsule is treated as an axis-aligned box standing along y, with radius zero so
            // casts and overlaps use box tests; Unity's capsule has rounded ends.
            e = new Vector3(radius, Math.Max(height / 2, radius), radius);
            r = 0;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override void Shape(out Vector3 c, out Vector3 e, out float r)
        {
            c = World(center);
            e = new Vector3(radius, Math.Max(height / 2, radius), radius);
            r = 0;
        }

        /// <summary>
        /// Only landing is handled: the controller passes through walls and ceilings, snaps up onto
        /// the highest top that was no more than half a unit above its old bottom, and returns
        /// nothing; Unity's Move slides along obstacles, honours step offset and slope limit, and
        /// returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            Vector3 start = transform.position;
            Shape(out var c, out var e, out _);
            float oldBottom = c.y - e.y, bottom = oldBottom + motion.y, best = float.NegativeInfinity;
            c += motion;
            transform.position = start + motion;
            foreach (var o in Physics.Live())
            {
                if (o.isTrigger || o.transform.root == transform.root) continue;
                o.Shape(out var oc, out var oe, out _);
                float top = oc.y + oe.y;
                if (Math.Abs(oc.x - c.x) < oe.x + e.x && Math.Abs(oc.z - c.z) < oe.z + e.z
                    && bottom <= top + 0.001f && oldBottom >= top - 0.5f && top > best) best = top;
            }
            isGrounded = best > float.NegativeInfinity;
            if (isGrounded) transform.position += new Vector3(0, best - bottom, 0);
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1;
        public Vector3 velocity { get; set; }

        /// <summary>
        /// Teleports at once; Unity moves a Rigidbody given to MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
        }

        /// <summary>
        /// The position is ignored, so no torque arises; Unity also spins the body when the force
        /// acts away from its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force);

        internal void Step(float dt)
        {
            // Gravity always applies with no drag, and the body stops only by landing on a top
            // surface, passing through anything beside it; Unity resolves collisions on every
            // side.
            velocity += new Vector3(0, -9.81f * dt, 0);
            Vector3 move = velocity * dt;
            transform.position += move;
            float bottom = float.PositiveInfinity, minX = bottom, minZ = bottom, maxX = -bottom, maxZ = -bottom, best = -bottom;
            var live = new List<Collider>(Physics.Live());
            foreach (var c in live)
            {
                if (!Physics.Under(c.transform, transform)) continue;
                c.Shape(out var cc, out var e, out _);
                bottom = Math.Min(bottom, cc.y - e.y);
                minX = Math.Min(minX, cc.x - e.x); maxX = Math.Max(maxX, cc.x + e.x);
                minZ = Math.Min(minZ, cc.z - e.z); maxZ = Math.Max(maxZ, cc.z + e.z);
            }
            if (float.IsPositiveInfinity(bottom)) return;
            foreach (var o in live)
            {
                if (o.isTrigger || Physics.Under(o.transform, transform)) continue;
                o.Shape(out var oc, out var oe, out _);
                float top = oc.y + oe.y;
                if (oc.x - oe.x < maxX && oc.x + oe.x > minX && oc.z - oe.z < maxZ && oc.z + oe.z > minZ
                    && bottom <= top && bottom - move.y >= top - 0.01f && top > best) best = top;
            }
            if (best == float.NegativeInfinity) return;
            transform.position += new Vector3(0, best - bottom, 0);
            velocity = Vector3.zero;
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;

        internal Collision(Collider other) { collider = other; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        static HashSet<(int, int)> _contacts = new HashSet<(int, int)>();

        internal static IEnumerable<Collider> Live()
        {
            foreach (var c in EngineHost._all)
                if (c is Collider k && k.Live) yield return k;
        }

        internal static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t._parent)
                if (t == root) return true;
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, 0, direction, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var list = new List<Collider>();
            foreach (var c in Live())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                c.Shape(out var cc, out var e, out float r);
                if (r > 0 ? (cc - position).magnitude <= r + radius : SphereBox(position, radius, cc, e)) list.Add(c);
            }
            return list.ToArray();
        }

        static bool SphereBox(Vector3 p, float r, Vector3 c, Vector3 e)
        {
            var q = new Vector3(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y), Mathf.Clamp(p.z, c.z - e.z, c.z + e.z));
            return (q - p).sqrMagnitude <= r * r;
        }

        static bool Cast(Vector3 o, float radius, Vector3 dir, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            dir = dir.normalized;
            if (dir == Vector3.zero) return false;
            bool found = false;
            foreach (var c in Live())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                c.Shape(out var cc, out var e, out float r);
                float t;
                Vector3 n;
                // For a sphere cast a box is grown by the radius on every side, so near edges and
                // corners it reports hits that Unity's exact sweep would miss.
                bool ok = r > 0 ? HitSphere(o, dir, cc, r + radius, out t, out n) : HitBox(o, dir, cc, e + Vector3.one * radius, out t, out n);
                if (ok && t <= maxDistance)
                {
                    maxDistance = t;
                    found = true;
                    hit = new RaycastHit { collider = c, distance = t, normal = n, point = o + dir * t - n * radius };
                }
            }
            return found;
        }

        static bool HitSphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 n)
        {
            t = 0;
            n = Vector3.zero;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), k = Vector3.Dot(m, m) - r * r, disc = b * b - k;
            if (k <= 0 || b > 0 || disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            n = (m + d * t).normalized;
            return true;
        }

        static bool HitBox(Vector3 o, Vector3 d, Vector3 c, Vector3 e, out float t, out Vector3 n)
        {
            float[] os = { o.x - c.x, o.y - c.y, o.z - c.z }, ds = { d.x, d.y, d.z }, es = { e.x, e.y, e.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            t = 0;
            n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (Math.Abs(os[i]) > es[i]) return false;
                    continue;
                }
                float t1 = (-es[i] - os[i]) / ds[i], t2 = (es[i] - os[i]) / ds[i], s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0 || axis < 0) return false;
            t = tmin;
            n = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            return true;
        }

        static bool HasBody(Collider c)
        {
            if (c is CharacterController cc && !cc.detectCollisions) return false;
            for (var t = c.transform; t != null; t = t._parent)
                if (t.GetComponent<Rigidbody>() != null || t.GetComponent<CharacterController>() is CharacterController k && k.enabled && k.detectCollisions) return true;
            return false;
        }

        struct Shaped
        {
            public Collider c;
            public Vector3 centre, extents;
            public float radius;
            public Transform root;
        }

        static bool Touch(Shaped a, Shaped b)
        {
            const float eps = 0.01f;
            if (a.radius > 0 && b.radius > 0) return (a.centre - b.centre).magnitude <= a.radius + b.radius + eps;
            if (a.radius > 0) return SphereBox(a.centre, a.radius + eps, b.centre, b.extents);
            if (b.radius > 0) return SphereBox(b.centre, b.radius + eps, a.centre, a.extents);
            return Math.Abs(a.centre.x - b.centre.x) <= a.extents.x + b.extents.x + eps && Math.Abs(a.centre.y - b.centre.y) <= a.extents.y + b.extents.y + eps
                && Math.Abs(a.centre.z - b.centre.z) <= a.extents.z + b.extents.z + eps;
        }

        /// <summary>One physics step: bodies fall and move, then new contacts get their messages.</summary>
        internal static void Step()
        {
            foreach (var c in EngineHost._all.ToArray())
                if (c is Rigidbody rb && !rb.isKinematic && !rb._destroyed && rb.gameObject.activeInHierarchy && !rb.gameObject.InPrefab) rb.Step(Time.fixedDeltaTime);
            var all = new List<Shaped>();
            var bodies = new List<Shaped>();
            foreach (var c in Live())
            {
                if (c is CharacterController k && !k.detectCollisions) continue;
                var s = new Shaped { c = c, root = c.transform.root };
                c.Shape(out s.centre, out s.extents, out s.radius);
                all.Add(s);
                if (HasBody(c)) bodies.Add(s);
            }
            var now = new HashSet<(int, int)>();
            var fresh = new List<(Collider, Collider)>();
            foreach (var a in bodies)
                foreach (var b in all)
                {
                    if (a.root == b.root) continue;
                    var key = a.c._id < b.c._id ? (a.c._id, b.c._id) : (b.c._id, a.c._id);
                    if (now.Contains(key) || !Touch(a, b)) continue;
                    now.Add(key);
                    if (!_contacts.Contains(key)) fresh.Add((a.c, b.c));
                }
            _contacts = now;
            // Only enter messages are sent; Unity also sends stay and exit messages for pairs that
            // keep touching or separate.
            foreach (var (a, b) in fresh)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter", b);
                    b.gameObject.SendMessage("OnTriggerEnter", a);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision(b));
                    b.gameObject.SendMessage("OnCollisionEnter", new Collision(a));
                }
            }
        }

        internal static void Clear() => _contacts.Clear();
    }

    public struct LayerMask
    {
        static readonly string[] _names = new string[32];

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static string LayerToName(int layer) => _names[layer] ?? "";

        internal static void SetName(int layer, string name) => _names[layer] = name;

        internal static void ResetNames()
        {
            Array.Clear(_names, 0, 32);
            _names[0] = "Default";
            _names[1] = "TransparentFX";
            _names[2] = "Ignore Raycast";
            _names[4] = "Water";
            _names[5] = "UI";
        }

        static LayerMask() { ResetNames(); }
    }
}
