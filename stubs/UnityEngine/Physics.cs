// Stand-in for the Unity engine: bodies, colliders and casts, with only the members the scripts
// call. They do nothing yet.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7;
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        public void MovePosition(Vector3 position) { }
        public void MoveRotation(Quaternion rotation) { }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts { get; } = new ContactPoint[0];
    }

    public struct ContactPoint
    {
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        public Vector3 normal { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public float distance { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~4)
        {
            hitInfo = default;
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~4)
        {
            hitInfo = default;
            return false;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
            SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance);

        internal static void Step() { }
        internal static void Clear() { }
    }
}
