// Engine stand-in for Unity (not Unity's code): rigidbodies, joints as data, sphere raycasts and collision data. No simulation.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;

        /// <summary>One physics step of a continuous force: velocity changes by f / mass * fixedDeltaTime.</summary>
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
        public void AddTorque(Vector3 torque) { angularVelocity += torque / mass * Time.fixedDeltaTime; }
    }

    public struct JointLimits
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public struct JointSpring
    {
        public float spring;
        public float targetPosition;
    }

    /// <summary>Holds data only: it never breaks by itself; the host sends OnJointBreak.</summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = Mathf.Infinity;
    }

    public class HingeJoint : Joint
    {
        public JointLimits limits;
        public JointSpring spring;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    /// <summary>Built by the host and sent with OnCollisionEnter/Exit.</summary>
    public class Collision
    {
        public GameObject gameObject { get; set; }
        public ContactPoint[] contacts { get; set; }
        public Vector3 relativeVelocity { get; set; }
    }

    public static class Physics
    {
        /// <summary>The nearest active sphere collider on a layer in the mask, along the ray, within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (var s in Object.FindObjectsOfType<SphereCollider>())
            {
                if (!s.enabled || (layerMask & (1 << s.gameObject.layer)) == 0) continue;
                Vector3 c = s.transform.TransformPoint(s.center), oc = origin - c;
                float r = s.radius, b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
                if (oc.sqrMagnitude <= r * r || disc < 0) continue;
                float t = -b - Mathf.Sqrt(disc);
                if (t < 0 || t > maxDistance || (found && t >= hitInfo.distance)) continue;
                Vector3 p = origin + d * t;
                hitInfo = new RaycastHit { collider = s, point = p, normal = (p - c).normalized, distance = t };
                found = true;
            }
            return found;
        }
    }
}
