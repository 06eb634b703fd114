// Plain stand-in of the Unity engine: colliders (shapes measured by their world bounds), collision data.
namespace UnityEngine
{
    /// <summary>
    /// A collider's shape only gives its world-space bounds, which raycasts test.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public PhysicMaterial sharedMaterial { get; set; }

        /// <summary>
        /// As in the engine, the first read gives this collider its own copy of the shared material; a material
        /// set here is this collider's own (the last collider it is set on owns it).
        /// </summary>
        public PhysicMaterial material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial.owner != this)
                {
                    PhysicMaterial copy = Instantiate(sharedMaterial);
                    copy.name = sharedMaterial.name + " (Instance)";
                    copy.owner = this;
                    sharedMaterial = copy;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                if (value != null) value.owner = this;
            }
        }

        public Bounds bounds { get { return WorldBounds(); } }

        /// <summary>
        /// The first Rigidbody on this object or one of its parents.
        /// </summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual Bounds WorldBounds()
        {
            return ToWorld(transform, default);
        }

        /// <summary>
        /// The world-space box around the 8 corners of a local box.
        /// </summary>
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                world.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x,
                    (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
            }
            return world;
        }

        /// <summary>
        /// The world box of a capsule: the ends of its axis segment, grown by the scaled radius.
        /// </summary>
        internal Bounds CapsuleBounds(Vector3 center, float height, float radius, int direction)
        {
            Vector3 scale = transform.lossyScale, axis = Vector3.zero;
            axis[direction] = 1;
            float r = radius * Mathf.Max(Mathf.Abs(scale[(direction + 1) % 3]), Mathf.Abs(scale[(direction + 2) % 3]));
            float half = Mathf.Max(height * Mathf.Abs(scale[direction]) / 2 - r, 0) / Mathf.Max(Mathf.Abs(scale[direction]), 1e-6f);
            Bounds world = new Bounds(transform.TransformPoint(center + axis * half), Vector3.zero);
            world.Encapsulate(transform.TransformPoint(center - axis * half));
            world.extents += Vector3.one * r;
            return world;
        }

        /// <summary>
        /// Hits the world bounds in front of the ray's origin; the normal is that of the box face hit.
        /// </summary>
        internal bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Bounds b = bounds;
            if (!b.IntersectRay(ray, out float distance) || distance < 0 || distance > maxDistance) return false;
            Vector3 point = ray.GetPoint(distance), local = point - b.center, normal = Vector3.zero;
            int face = 0;
            for (int i = 1; i < 3; i++)
            {
                if (b.extents[i] - Mathf.Abs(local[i]) < b.extents[face] - Mathf.Abs(local[face])) face = i;
            }
            normal[face] = local[face] < 0 ? -1 : 1;
            hit = new RaycastHit { point = point, normal = normal, distance = distance, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            return ToWorld(transform, new Bounds(center, size));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// The sphere keeps its shape: the radius scales with the largest axis of the scale.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * 2 * r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2;

        /// <summary>
        /// The axis: 0 = x, 1 = y, 2 = z.
        /// </summary>
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds()
        {
            return CapsuleBounds(center, height, radius, direction);
        }
    }

    public class MeshCollider : Collider
    {
        private Mesh mesh;

        /// <summary>
        /// Unset, the collider takes the mesh of the object's MeshFilter, as the engine does when it is added.
        /// </summary>
        public Mesh sharedMesh
        {
            get { return mesh ?? GetComponent<MeshFilter>()?.sharedMesh; }
            set { mesh = value; }
        }

        public bool convex { get; set; }

        internal override Bounds WorldBounds()
        {
            return ToWorld(transform, sharedMesh == null ? default : sharedMesh.bounds);
        }
    }

    /// <summary>
    /// A capsule standing on the y axis; Move moves the transform (no collisions).
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }

        public float height { get; set; } = 2;

        public float radius { get; set; } = 0.5f;

        public float skinWidth { get; set; } = 0.08f;

        public float slopeLimit { get; set; } = 45;

        public bool detectCollisions { get; set; } = true;

        internal override Bounds WorldBounds()
        {
            return CapsuleBounds(center, height, radius, 1);
        }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }
    }

    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class PhysicMaterial : Object
    {
        internal Collider owner;

        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }

        public float staticFriction { get; set; } = 0.6f;

        public float dynamicFriction { get; set; } = 0.6f;

        public float bounciness { get; set; }

        public PhysicMaterialCombine frictionCombine { get; set; }

        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public enum PhysicMaterialCombine
    {
        Average = 0,
        Multiply = 1,
        Minimum = 2,
        Maximum = 3
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }

        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }
}
