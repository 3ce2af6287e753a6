using UnityEngine;

public class StickmanPlayer : SinglentonMonoBehaviour<StickmanPlayer>
{
    public StickmanPhysicsAnimation physicsAnimationController;
    public PlayerWeaponSystem playerWeaponSystem;
    public float playerWeaponUseDelay;
    public StickmanMotionStartType motionStartType;
    public float physicsTorque;
    public float jumpForce;
    /// <summary>Used when motionStartType is jump_from_position.</summary>
    public Vector3 jumpDirection;
    public float maxHealth;

    float health;
    Transform[] limbTransforms;
    Vector3[] startPositions;
    Quaternion[] startRotations;

    StickmanPhysicsLimb[] limbs
    {
        get { return physicsAnimationController.physicsController.physicsLimbs; }
    }

    void Start()
    {
        health = maxHealth;
        physicsAnimationController.Initialize();
        limbTransforms = new Transform[limbs.Length];
        startPositions = new Vector3[limbs.Length];
        startRotations = new Quaternion[limbs.Length];
        for (int i = 0; i < limbs.Length; i++)
        {
            Transform t = limbs[i].GetLimbTransform();
            limbTransforms[i] = t != null ? t : limbs[i].transform;
            startPositions[i] = limbTransforms[i].position;
            startRotations[i] = limbTransforms[i].rotation;
        }
        physicsAnimationController.physicsController.OnLimbBulletDamage += OnLimbBulletDamage;
    }

    /// <summary>
    /// Once health reaches 0 the level restarts; later hits are ignored until LevelReset.
    /// </summary>
    void OnLimbBulletDamage(BulletDamageArgs args, StickmanPhysicsLimb limb)
    {
        if (health <= 0f)
        {
            return;
        }
        health = Mathf.Max(0f, health - args.damage);
        CanvasManager.instance.inGameCanvas.SetHealthBarValue(health / maxHealth);
        if (health <= 0f)
        {
            GameControllerBase.instance.RestartLevel();
        }
    }

    public void ApplyPhysicsTorque(int direction)
    {
        for (int i = 0; i < limbs.Length; i++)
        {
            limbs[i].rb.AddTorque(new Vector3(0f, 0f, direction * physicsTorque));
        }
    }

    public void ActivateStunt(string stunt)
    {
        physicsAnimationController.PlayNonPhysicsAnimation(stunt, 0.1f);
    }

    public void StartMotion()
    {
        switch (motionStartType)
        {
            case StickmanMotionStartType.run:
                physicsAnimationController.PlayNonPhysicsAnimation("run", 0.1f);
                GameEvents.CallEvent(GameEvent.on_start_motion);
                break;
            case StickmanMotionStartType.jump_from_position:
                GameEvents.CallEvent(GameEvent.on_start_motion);
                Jump(jumpDirection);
                break;
        }
    }

    public void Jump(Vector3 direction)
    {
        for (int i = 0; i < limbs.Length; i++)
        {
            limbs[i].rb.AddForce(direction * jumpForce);
        }
        GameEvents.CallEvent(GameEvent.on_start_gameplay);
    }

    /// <summary>
    /// Limbs back to where they were at Start, still, with full health.
    /// </summary>
    public void LevelReset()
    {
        for (int i = 0; i < limbs.Length; i++)
        {
            limbTransforms[i].position = startPositions[i];
            limbTransforms[i].rotation = startRotations[i];
            limbs[i].rb.velocity = Vector3.zero;
            limbs[i].rb.angularVelocity = Vector3.zero;
        }
        health = maxHealth;
        CanvasManager.instance.inGameCanvas.SetHealthBarValue(health / maxHealth);
    }
}
