/*
 * Represents one ragdoll limb with its rigidbody, hinge joint and sprite. Damage that reaches the
 * limb, through IDamageable or its own collisions, is forwarded to the owning physics controller
 * together with the limb itself. The limb also tracks whether it touches the controller's grounded
 * layers. It runs two colour coroutines: a short damage flash, and a one-way fade used on death
 * that blocks further flashes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickmanPhysicsLimb : StickmanSkeletonLimb, IDamageable
{
    public StickmanPhysicsController physicsController;
    public Rigidbody rb;
    public HingeJoint hj;
    public PhysicsLimbType physicsLimbType;
    
    [HideInInspector]
    public JointAngleCalculationInfo jointAngleCalculationInfo;
    public bool isGrounded = false;
    public float defaultLimbMass;

    [Header("Colors")]
    Coroutine damageColorAnimation;
    Coroutine destroyColorAnimation;
    public SpriteRenderer spriteRenderer;
    public Color normalLimbColor;

    public float collisionDamageModificator = 1f;

    public override string GetLimbName()
    {
        return base.GetLimbName();
    }

    public override Transform GetLimbTransform()
    {
        return base.GetLimbTransform();
    }

    public override PhysicsLimbType GetPhysicsLimbType()
    {
        return physicsLimbType;
    }

    /// <summary>
    /// These IDamageable entry points add nothing of their own; the controller decides how the
    /// damage is processed.
    /// </summary>
    public void GetCollisionDamage(CollisionDamageArgs args)
    {
        physicsController.GetLimbCollisionDamage(args, this);
    }

    public void GetBulletDamage(BulletDamageArgs args)
    {
        physicsController.GetLimbBulletDamage(args, this);
    }

    public void GetOtherDamage(OtherDamageArgs args)
    {
        physicsController.GetLimbOtherDamage(args, this);
    }

    /// <summary>
    /// Skipped while a flash is already running or once a destroy fade has started, so flashes
    /// never overlap and never override the fade.
    /// </summary>
    public void DamageColorAnimation(Color startColor, Color finalColor, float transitionIn, float transitionOut)
    {
        if(damageColorAnimation != null || destroyColorAnimation != null)
        {
            return;
        }
        damageColorAnimation = StartCoroutine(damageColorAnimationCoroutine(startColor, finalColor, transitionIn, transitionOut));
    }

    public IEnumerator damageColorAnimationCoroutine(Color startColor, Color finalColor, float transitionIn, float transitionOut)
    {
        // Progress runs from 0 to 1 at 1/transitionIn per second, so a transitionIn of 0.2 takes
        // 0.2 seconds. The second phase then blends from finalColor back to normalLimbColor.
        float progressSpeed = 1f / transitionIn;
        yield return SinglentonMonoBehaviour<CoroutineManager>.instance.whileLoop(0f, (x) => x < 1f, (x) => x += Time.deltaTime * progressSpeed, (x) => {
            spriteRenderer.color = Color.Lerp(startColor, finalColor, x);
        });
        progressSpeed = 1f / transitionOut;
        yield return SinglentonMonoBehaviour<CoroutineManager>.instance.whileLoop(0f, (x) => x < 1f, (x) => x += Time.deltaTime * progressSpeed, (x) => {
            spriteRenderer.color = Color.Lerp(finalColor, normalLimbColor, x);
        });
        // Snaps to the exact normal colour after the blend and clears the handle so the next flash
        // can start.
        spriteRenderer.color = normalLimbColor;
        damageColorAnimation = null;
    }

    /// <summary>
    /// Starts only once per limb, and any running flash is stopped first so the two coroutines
    /// don't both write the colour. Its handle is never cleared, so the limb accepts no flashes
    /// afterwards.
    /// </summary>
    public void DestroyColorAnimation(Color finalColor, float delay, float destroyTime)
    {
        if(destroyColorAnimation == null)
        {
            if (damageColorAnimation != null)
            {
                StopCoroutine(damageColorAnimation);
            }
            destroyColorAnimation = StartCoroutine(destroyColorAnimationCoroutine(finalColor, delay, destroyTime));
        }
    }

    IEnumerator destroyColorAnimationCoroutine(Color finalColor, float delay, float destroyTime)
    {
        // The start colour is captured before the delay, so the fade begins from the colour at the
        // time of the call.
        Color startColor = spriteRenderer.color;
        float progressSpeed = 1f / destroyTime;
        yield return new WaitForSeconds(delay);
        yield return SinglentonMonoBehaviour<CoroutineManager>.instance.whileLoop(0f, (x) => x < 1f, (x) => x += Time.deltaTime * progressSpeed, (x) => {
            spriteRenderer.color = Color.Lerp(startColor, finalColor, x);
        });
    }

    /// <summary>
    /// Every collision, on a grounded layer or not, is also sent to the controller as collision
    /// damage, with this limb's GameObject as a and the other object as b.
    /// </summary>
    public void OnCollisionEnter(Collision _collision)
    {
        if(PhysicsUtils.LayerIsInLayerMask(_collision.gameObject.layer, physicsController.groundedLayerMask)){
            isGrounded = true;
        }
        physicsController.GetLimbCollisionDamage(new CollisionDamageArgs() { a = gameObject, b = _collision.gameObject, collision = _collision }, this);
    }

    public void OnCollisionExit(Collision collision)
    {
        if (PhysicsUtils.LayerIsInLayerMask(collision.gameObject.layer, physicsController.groundedLayerMask))
        {
            isGrounded = false;
        }
    }
}
