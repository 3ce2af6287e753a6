using UnityEngine;

public static class PhysicsUtils
{
    public static float GetDamageByCollision(Collision c)
    {
        // Damage equals relative speed: a velocity of (20, 0, 0) gives 20.
        return c.relativeVelocity.magnitude;
    }

    public static bool LayerIsInLayerMask(int layer, LayerMask mask)
    {
        // For layer 8 this tests the mask bit 256.
        return (mask & (1 << layer)) != 0;
    }

    /// <summary>
    /// The limb's position and rotation in root's frame.
    /// </summary>
    public static StickmanSkeletonLimbLocation GetLimbLocationRelative(Transform root, Transform limb)
    {
        return new StickmanSkeletonLimbLocation
        {
            position = root.InverseTransformPoint(limb.position),
            rotation = Quaternion.Inverse(root.rotation) * limb.rotation
        };
    }

    /// <summary>
    /// Reverses GetLimbLocationRelative, so a saved location follows the root's current pose.
    /// </summary>
    public static void ApplyLimbLocationRelative(Transform root, Transform limb, StickmanSkeletonLimbLocation loc)
    {
        limb.position = root.TransformPoint(loc.position);
        limb.rotation = root.rotation * loc.rotation;
    }
}
