// Stand-in for Unity's UnityEngine.Rigidbody: the velocity that Physics.Simulate moves its object
// by, with gravity; AddForce acts as Unity's default ForceMode.Force over one 0.02 s step.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }   // kept only; nothing rotates
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;

        public void AddForce(Vector3 force)
        {
            velocity += force * (0.02f / mass);
        }
    }
}
