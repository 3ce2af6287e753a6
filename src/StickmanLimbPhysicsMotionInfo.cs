using UnityEngine;

/// <summary>
/// Holds one limb's velocity and angular velocity, keyed by the limb's name.
/// </summary>
public class StickmanLimbPhysicsMotionInfo
{
    public string limbName;
    public Vector3 angularVelocity;
    public Vector3 velocity;
}
