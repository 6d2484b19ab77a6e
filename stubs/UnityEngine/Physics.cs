// Stand-in engine (not Unity): plain physics, written from Unity's documented behaviour. Raycasts
// against box and sphere colliders, triggers by overlapping world bounds, rigidbodies moved by
// their velocity; there is no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        internal static string[] sNames = new string[32];

        static LayerMask()
        {
            sNames[0] = "Default";
            sNames[1] = "TransparentFX";
            sNames[2] = "Ignore Raycast";
            sNames[4] = "Water";
            sNames[5] = "UI";
        }

        public int value;

        public static implicit operator int(LayerMask inMask)
        {
            return inMask.value;
        }

        public static int NameToLayer(string inName)
        {
            return Array.IndexOf(sNames, inName);
        }

        public static int GetMask(params string[] inNames)
        {
            int mask = 0;
            foreach (string name in inNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public class Collider : Component
    {
        internal static int sNextId;
        internal int mId = sNextId++;

        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool isTrigger { get; set; }

        /// <summary>The rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>World-space bounds around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = GetLocalBounds();
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; ++i)
                {
                    Vector3 corner = local.center + Vector3.Scale(local.extents,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        internal virtual Bounds GetLocalBounds()
        {
            // CharacterController keeps this, so its bounds shrink to a point at its position; in
            // Unity they enclose its capsule.
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        internal virtual bool Raycast(Vector3 inOrigin, Vector3 inDirection, out RaycastHit outHit)
        {
            // Capsule, mesh and character-controller colliders keep this, so Physics.Raycast never
            // hits them; Unity's raycasts hit every collider shape.
            outHit = new RaycastHit();
            return false;
        }

        internal bool isLive
        {
            get { return enabled && !mIsDestroyed && gameObject.mIsLive; }
        }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds GetLocalBounds()
        {
            return new Bounds(center, size);
        }

        /// <summary>A slab test in the box's own space; a ray that starts inside does not hit.</summary>
        internal override bool Raycast(Vector3 inOrigin, Vector3 inDirection, out RaycastHit outHit)
        {
            outHit = new RaycastHit();
            Vector3 o = transform.InverseTransformPoint(inOrigin) - center;
            Vector3 d = transform.InverseTransformPoint(inOrigin + inDirection) - center - o;
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; ++i)
            {
                float half = size[i] * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half || o[i] > half)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - o[i]) / d[i];
                float t2 = (half - o[i]) / d[i];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = Mathf.Min(far, t2);
            }
            if (near > far || near < 0.0f || axis < 0)
            {
                return false;
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = d[axis] > 0.0f ? -1.0f : 1.0f;
            outHit.point = inOrigin + inDirection * near;
            outHit.normal = transform.TransformDirection(normal);
            outHit.distance = near;
            outHit.collider = this;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal override Bounds GetLocalBounds()
        {
            return new Bounds(center, Vector3.one * radius * 2.0f);
        }

        internal override bool Raycast(Vector3 inOrigin, Vector3 inDirection, out RaycastHit outHit)
        {
            outHit = new RaycastHit();
            Vector3 c = transform.TransformPoint(center);
            float r = worldRadius;
            Vector3 m = inOrigin - c;
            float b = Vector3.Dot(m, inDirection);
            float q = Vector3.Dot(m, m) - r * r;
            float disc = b * b - q;
            if (q < 0.0f || disc < 0.0f || b > 0.0f)
            {
                return false;
            }
            float t = -b - Mathf.Sqrt(disc);
            outHit.point = inOrigin + inDirection * t;
            outHit.normal = (outHit.point - c).normalized;
            outHit.distance = t;
            outHit.collider = this;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        [field: SerializeField] public float height { get; set; } = 2.0f;
        [field: SerializeField] public int direction { get; set; } = 1;

        internal override Bounds GetLocalBounds()
        {
            Vector3 size = Vector3.one * radius * 2.0f;
            size[direction] = Mathf.Max(height, radius * 2.0f);
            return new Bounds(center, size);
        }
    }

    public class MeshCollider : Collider
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }

        internal override Bounds GetLocalBounds()
        {
            return sharedMesh == null ? base.GetLocalBounds() : sharedMesh.bounds;
        }
    }

    public class CharacterController : Collider
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        [field: SerializeField] public float height { get; set; } = 2.0f;
    }

    public class Rigidbody : Component
    {
        [field: SerializeField] public float mass { get; set; } = 1.0f;
        [field: SerializeField] public bool useGravity { get; set; } = true;
        [field: SerializeField] public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        const float kMaxAngularVelocity = 7.0f;

        static Vector3 Change(Vector3 inForce, ForceMode inMode, float inMass)
        {
            switch (inMode)
            {
                case ForceMode.Force:
                    return inForce / inMass * Time.fixedDeltaTime;
                case ForceMode.Acceleration:
                    return inForce * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return inForce / inMass;
                default:
                    return inForce;
            }
        }

        public void AddForce(Vector3 inForce, ForceMode inMode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                velocity += Change(inForce, inMode, mass);
            }
        }

        public void AddForce(float inX, float inY, float inZ, ForceMode inMode = ForceMode.Force)
        {
            AddForce(new Vector3(inX, inY, inZ), inMode);
        }

        /// <summary>
        /// The body's inertia is taken as its mass about every axis; the spin is capped at Unity's
        /// default maximum angular velocity.
        /// </summary>
        public void AddTorque(Vector3 inTorque, ForceMode inMode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                angularVelocity = Vector3.ClampMagnitude(angularVelocity + Change(inTorque, inMode, mass), kMaxAngularVelocity);
            }
        }

        public void AddTorque(float inX, float inY, float inZ, ForceMode inMode = ForceMode.Force)
        {
            AddTorque(new Vector3(inX, inY, inZ), inMode);
        }

        public void AddRelativeTorque(float inX, float inY, float inZ, ForceMode inMode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(new Vector3(inX, inY, inZ)), inMode);
        }

        /// <summary>Pushes away from the point, falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float inForce, Vector3 inPosition, float inRadius,
            float inUpwardsModifier = 0.0f, ForceMode inMode = ForceMode.Force)
        {
            // Distance is taken to the body's position and the push acts at its centre without
            // spin; Unity measures to the nearest point of the body's colliders and applies the
            // force there, which can also turn it.
            Vector3 away = transform.position - inPosition;
            float distance = away.magnitude;
            // A zero radius leaves any body away from the point untouched here; in Unity a zero
            // radius applies the full force at any distance.
            if (distance > inRadius)
            {
                return;
            }
            away.y += inUpwardsModifier;
            Vector3 dir = distance < 1e-5f ? Vector3.up : away.normalized;
            AddForce(dir * inForce * (1.0f - distance / inRadius), inMode);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0.0f, -9.81f, 0.0f);

        internal static List<Collider> sColliders = new List<Collider>();
        internal static List<Rigidbody> sBodies = new List<Rigidbody>();
        static HashSet<long> sOverlaps = new HashSet<long>();

        internal static void Register(Component inComponent)
        {
            if (inComponent is Collider)
            {
                sColliders.Add((Collider)inComponent);
            }
            else if (inComponent is Rigidbody)
            {
                sBodies.Add((Rigidbody)inComponent);
            }
        }

        /// <summary>The nearest hit of enabled box and sphere colliders of active objects in the mask.</summary>
        public static bool Raycast(Vector3 inOrigin, Vector3 inDirection, out RaycastHit outHit,
            float inMaxDistance = float.PositiveInfinity, int inLayerMask = DefaultRaycastLayers)
        {
            outHit = new RaycastHit();
            Vector3 dir = inDirection.normalized;
            bool isHit = false;
            sColliders.RemoveAll(c => c.mIsDestroyed);
            foreach (Collider c in sColliders)
            {
                RaycastHit hit;
                if (c.isLive && (inLayerMask & (1 << c.gameObject.layer)) != 0
                    && c.Raycast(inOrigin, dir, out hit) && hit.distance <= inMaxDistance
                    && (!isHit || hit.distance < outHit.distance))
                {
                    outHit = hit;
                    isHit = true;
                }
            }
            return isHit;
        }

        /// <summary>
        /// One fixed step: bodies move, then each pair that begins to overlap, one a trigger and
        /// one carrying a rigidbody, hears OnTriggerEnter on both sides.
        /// </summary>
        internal static void Simulate(float inStep)
        {
            sBodies.RemoveAll(b => b.mIsDestroyed);
            foreach (Rigidbody body in sBodies.ToArray())
            {
                if (body.isKinematic || !body.gameObject.mIsLive)
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += gravity * inStep;
                }
                body.transform.position += body.velocity * inStep;
                // Spin carries on undamped here; Unity slows it each step by the body's angular
                // drag, 0.05 by default.
                Vector3 w = body.angularVelocity;
                if (w.sqrMagnitude > 0.0f)
                {
                    body.transform.rotation = Quaternion.AngleAxis(w.magnitude * inStep * Mathf.Rad2Deg, w) * body.transform.rotation;
                }
            }

            sColliders.RemoveAll(c => c.mIsDestroyed);
            List<Collider> live = sColliders.FindAll(c => c.isLive);
            Dictionary<Collider, Bounds> bounds = new Dictionary<Collider, Bounds>();
            Dictionary<Collider, Rigidbody> bodies = new Dictionary<Collider, Rigidbody>();
            foreach (Collider c in live)
            {
                bounds[c] = c.bounds;
                bodies[c] = c.attachedRigidbody;
            }
            HashSet<long> overlaps = new HashSet<long>();
            List<Collider[]> entered = new List<Collider[]>();
            foreach (Collider a in live)
            {
                if (bodies[a] == null)
                {
                    continue;
                }
                foreach (Collider b in live)
                {
                    if (a == b || (bodies[b] != null && b.mId < a.mId) || bodies[a] == bodies[b]
                        || !(a.isTrigger || b.isTrigger) || !bounds[a].Intersects(bounds[b]))
                    {
                        continue;
                    }
                    long key = ((long)Mathf.Min(a.mId, b.mId) << 32) | (long)Mathf.Max(a.mId, b.mId);
                    overlaps.Add(key);
                    if (!sOverlaps.Contains(key))
                    {
                        entered.Add(new Collider[] { a, b });
                    }
                }
            }
            // Only entering pairs are reported: a pair that stops overlapping drops out with no
            // OnTriggerExit, and no OnTriggerStay is sent while it lasts, both of which Unity
            // sends; no collision messages are sent either.
            sOverlaps = overlaps;
            foreach (Collider[] pair in entered)
            {
                SendTrigger(pair[0], pair[1]);
                SendTrigger(pair[1], pair[0]);
            }
        }

        static void SendTrigger(Collider inCollider, Collider inOther)
        {
            List<GameObject> targets = new List<GameObject>();
            targets.Add(inCollider.gameObject);
            Rigidbody body = inCollider.attachedRigidbody;
            if (body != null && body.gameObject != inCollider.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb.mIsAwake && !inCollider.mIsDestroyed && !inOther.mIsDestroyed)
                    {
                        World.Send(mb, "OnTriggerEnter", inOther);
                    }
                }
            }
        }

        internal static void Reset()
        {
            sColliders.Clear();
            sBodies.Clear();
            sOverlaps.Clear();
        }
    }
}
