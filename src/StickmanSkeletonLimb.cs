/*
 * Base limb that exposes a serialized name and transform; the physics limb type defaults to none,
 * and subclasses override it.
 */
using UnityEngine;

public class StickmanSkeletonLimb : MonoBehaviour
{
    [SerializeField]
    string limbName;
    [SerializeField]
    Transform limb;

    public virtual string GetLimbName()
    {
        return limbName;
    }

    public virtual Transform GetLimbTransform()
    {
        return limb;
    }

    public virtual PhysicsLimbType GetPhysicsLimbType()
    {
        return PhysicsLimbType.none;
    }
}
