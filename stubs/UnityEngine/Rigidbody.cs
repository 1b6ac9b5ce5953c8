// Stand-in for the Unity engine's Rigidbody (not served by any registry): velocity and mass only;
// a force changes the velocity by force over mass over one fixed step. Nothing moves it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;

        public void AddRelativeForce(Vector3 force)
        {
            velocity += transform.TransformDirection(force) / mass * Time.fixedDeltaTime;
        }
    }
}
