// Stand-in for Unity's colliders: Collider (isTrigger, material; tag comes from Component),
// BoxCollider and CapsuleCollider (their shapes, which Physics treats as axis-aligned boxes),
// PhysicsMaterial (bounciness) and Collision (what OnCollisionEnter receives).
namespace UnityEngine
{
    public class PhysicsMaterial
    {
        public float bounciness;   // 0..1: the share of the landing speed kept upward
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public PhysicsMaterial material { get; set; }

        // World-space half extents around the world centre, ignoring rotation and scale.
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 HalfExtents { get { return Vector3.zero; } }
        internal Vector3 WorldCenter(Vector3 objectPosition) { return objectPosition + LocalCenter; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 HalfExtents
        {
            get { return new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f; }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;   // along Y

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 HalfExtents
        {
            get
            {
                float r = Mathf.Abs(radius), h = Mathf.Max(Mathf.Abs(height) * 0.5f, r);
                return new Vector3(r, h, r);
            }
        }
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
    }
}
