// Stand-in for Unity's 3D physics components (NGUI hit areas, decorative props): kept state only, no simulation.
namespace UnityEngine
{
    public enum RigidbodyInterpolation { Interpolate = 1 }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public class Joint : Component { }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public void AddForce(Vector3 force) { }
        public void AddTorque(float x, float y, float z) { }
    }
}
