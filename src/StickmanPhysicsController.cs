using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns a ragdoll's physics limbs. Limb damage passes through here as events, and hit limbs flash.
/// </summary>
public class StickmanPhysicsController : MonoBehaviour, IStickmanSkeletonHolder
{
    public StickmanPhysicsLimb[] physicsLimbs;
    public LayerMask groundedLayerMask;
    public CollisionDamageParameters collisionDamageParameters = new CollisionDamageParameters();
    /// <summary>
    /// Joints by which the stickman holds on to the level.
    /// </summary>
    public List<Joint> grabJoints = new List<Joint>();
    public Color damageColor = Color.red;
    public float damageColorTimeIn = 0.1f;
    public float damageColorTimeOut = 0.3f;

    public event System.Action<Collision, StickmanPhysicsLimb, LimbCollisionDamage> OnLimbCollision;
    public event System.Action<CollisionDamageArgs, StickmanPhysicsLimb> OnLimbCollisionDamage;
    public event System.Action<BulletDamageArgs, StickmanPhysicsLimb> OnLimbBulletDamage;
    public event System.Action<OtherDamageArgs, StickmanPhysicsLimb> OnLimbOtherDamage;

    /// <summary>
    /// Must run before any damage arrives. It links each limb back to this controller and takes its
    /// modifier and mass from the skeleton table; limbs not in the table keep their own values.
    /// </summary>
    public void Initialize()
    {
        for (int i = 0; i < physicsLimbs.Length; i++)
        {
            StickmanPhysicsLimb limb = physicsLimbs[i];
            limb.physicsController = this;
            StickmanPhysicsLimbInfo info;
            if (StickmanSkeletonUtils.physicsLimbsInfo.TryGetValue(limb.GetLimbName(), out info))
            {
                limb.collisionDamageModificator = info.collisionDamageModificator;
                limb.defaultLimbMass = info.defaultLimbMass;
                limb.rb.mass = info.defaultLimbMass;
            }
        }
    }

    /// <summary>
    /// damagePercent is -1 when the damage is below minCollisionDamageThreshold.
    /// </summary>
    public void GetLimbCollisionDamage(CollisionDamageArgs args, StickmanPhysicsLimb limb)
    {
        // This event fires before the threshold check, so its listeners see every collision.
        OnLimbCollisionDamage?.Invoke(args, limb);
        // Example: speed 20 times modifier 0.5 gives 10, which passes a threshold of 5.
        float damage = PhysicsUtils.GetDamageByCollision(args.collision) * limb.collisionDamageModificator;
        bool hurts = damage >= collisionDamageParameters.minCollisionDamageThreshold;
        // When the hit hurts, damagePercent carries the limb's modifier itself.
        OnLimbCollision?.Invoke(args.collision, limb, new LimbCollisionDamage { damage = damage, damagePercent = hurts ? limb.collisionDamageModificator : -1 });
        if (hurts)
        {
            limb.DamageColorAnimation(limb.normalLimbColor, damageColor, damageColorTimeIn, damageColorTimeOut);
        }
    }

    public void GetLimbBulletDamage(BulletDamageArgs args, StickmanPhysicsLimb limb)
    {
        OnLimbBulletDamage?.Invoke(args, limb);
        // Bullet hits always flash, with no threshold.
        limb.DamageColorAnimation(limb.normalLimbColor, damageColor, damageColorTimeIn, damageColorTimeOut);
    }

    public void GetLimbOtherDamage(OtherDamageArgs args, StickmanPhysicsLimb limb)
    {
        OnLimbOtherDamage?.Invoke(args, limb);
    }

    /// <summary>
    /// Needs CanvasManager.instance with an inGameCanvas, even when there are no grab joints.
    /// </summary>
    public void Ungrab(bool showUngrabButton)
    {
        for (int i = 0; i < grabJoints.Count; i++)
        {
            // Unity's Destroy takes effect at the end of the frame, so the joints still hold
            // during this frame.
            Destroy(grabJoints[i]);
        }
        // The list is cleared now so the destroyed joints are never used again.
        grabJoints.Clear();
        CanvasManager.instance.inGameCanvas.ShowUngrabButton(showUngrabButton);
    }

    public StickmanSkeletonLimb[] GetSkeletonLimbs()
    {
        return physicsLimbs;
    }
}
