/*
 * Drives one ragdoll stickman enemy. On Awake it fills health, initializes the physics animation,
 * equips a weapon or turns off weapon IK, and subscribes to the physics controller's damage
 * events. Each damage handler scales its raw value into health loss. The health setter routes
 * every change through OnHealthChange, which updates the healthbar or, the first time health
 * reaches zero, marks the enemy dead and runs OnDeath. OnDeath may detach some limbs, plays death
 * effects, fades every limb and schedules destruction. Update lets an armed enemy shoot only after
 * the gameplay-start event has set playerJumped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StickmanEnemy : MonoBehaviour
{
    #region MonoElements
    public StickmanPhysicsAnimation physicsAnimation;
    public StickmanWeaponIK stickmanWeaponIK;
    public EnemyWeapon enemyWeapon;
    public WorldHealthbar healthbar;
    #endregion

    #region Health/Damage parameters
    [Header("Health/Damage")]
    public float maxHealth;
    /// <summary>
    /// Every assignment, including the initial fill in Initialize, runs OnHealthChange, so damage
    /// code only needs to subtract from this property.
    /// </summary>
    public float health
    {
        get { return _health; }
        protected set {
            _health = value;
            OnHealthChange();
        }
    }
    float _health;
    #endregion

    #region Weapon parameters
    [Header("WeaponSettings")]
    public bool useCustomSettings;
    public EnemyWeaponCustomSettings enemyWeaponCustomSettings;

    [SerializeField]
    public StickmanEnemyWeaponType weaponType;
    #endregion

    #region StickmanState
    public StickmanEnemyState stickmanEnemyState;
    #endregion

    #region Random animations
    [Header("RandomAnimations")]
    public List<string> randomAnimationsNames;
    #endregion

    #region SoundSetting / Death effect
    [Header("Sounds")]
    float lastScreamTime;
    /// <summary>
    /// Shared by all three damage handlers, so there is at most one scream per second whichever
    /// kind of damage arrives.
    /// </summary>
    float screamDelay = 1f;

    [Header("DeathEffect")]
    public float chanceToSplitLimbs = 0.3f;
    public float splitLimbsPercent = 0.7f;
    public float splitAwayForce = 400f;
    /// <summary>
    /// Together with limbsDissapearTime this sets both the limb fade started in OnDeath and
    /// destroyDelay.
    /// </summary>
    public float limbsDissapearDelay = 3f;
    public float limbsDissapearTime = 3f;
    #endregion

    #region Animations for Inspector
    public bool showRandomAnimations = true;
    public float randomAnimatinosDelay = 5f;
    public float randomAnimationChance = 0.8f;
    public float animationZoneTriggerRadius = 7.5f;
    #endregion

    #region Damage modifiers and layers

    /// <summary>
    /// Collision and bullet damage are multiplied by this and by their own modifier, so collision
    /// damage is scaled by 1.5 and bullet damage by 2.5; saw and explosion damage use their
    /// modifiers without the normalizer.
    /// </summary>
    public const float damageNormalizer = 0.001f;
    public const float collisionDamageModifier = 1500f;
    public const float bulletDamageModifier = 2500f;
    public const float circularSawDamageModifier = 500f;
    public const float explosionDamageModifier = 500f;

    /// <summary>
    /// Set by the gameplay-start event; until then Update holds the weapon still and does not poll
    /// for shots.
    /// </summary>
    internal bool playerJumped = false;
    #endregion

    //Initialization
    private void Awake()
    {
        Initialize();
    }

    void Initialize()
    {
        health = maxHealth;
        physicsAnimation.Initialize();
        if(weaponType != StickmanEnemyWeaponType.None)
        {
            // Runs before HandleEvents so that enemyWeapon is already assigned when its
            // joint-break event is subscribed; without custom settings, null settings are passed.
            EquipWeapon(useCustomSettings ? enemyWeaponCustomSettings : null);
        }
        else
        {
            stickmanWeaponIK.doUpdateIK = false;
        }
        physicsAnimation.animationController.ShowAllGraphics(false);
        HandleEvents();
        StartCoroutine(stabilizeStickmanLimbs());
        StartCoroutine(randomAnimationLoop());
    }

    /// <summary>
    /// Measures between the "spine0" limbs of the player's ragdoll and this enemy's ragdoll, so
    /// both skeletons need a limb with that name.
    /// </summary>
    public float DistanceToPlayer()
    {
        return Vector3.Distance(StickmanSkeletonUtils.GetSkeletonLimb(GameControllerBase.instance.stickmanPlayer.physicsAnimationController.physicsController.physicsLimbs, "spine0").GetLimbTransform().position,
                                StickmanSkeletonUtils.GetSkeletonLimb(physicsAnimation.physicsController.physicsLimbs, "spine0").GetLimbTransform().position);
    }

    /// <summary>
    /// Runs while showRandomAnimations is true, checked once per cycle. Each cycle waits
    /// randomAnimatinosDelay of accumulated time, which builds up twice as fast while the player is
    /// within animationZoneTriggerRadius: with a delay of 5 and the player close, a cycle takes
    /// about 2.5 seconds. Only unarmed enemies then roll against randomAnimationChance to play a
    /// random name from randomAnimationsNames.
    /// </summary>
    IEnumerator randomAnimationLoop()
    {
        while (showRandomAnimations)
        {
            float t = 0;
            while(t < randomAnimatinosDelay)
            {
                t += Time.deltaTime * (DistanceToPlayer() < animationZoneTriggerRadius ? 2f : 1f);
                yield return null;
            }
            if (weaponType == StickmanEnemyWeaponType.None)
            {
                float chance = Random.Range(0f, 1f);
                if (chance <= randomAnimationChance)
                {
                    int index = Random.Range(0, randomAnimationsNames.Count);
                    physicsAnimation.animationController.animator.Play(randomAnimationsNames[index]);
                }
            }
        }
    }

    /// <summary>
    /// For about one second after spawn, zeroes linear and angular velocity on every limb each
    /// frame.
    /// </summary>
    IEnumerator stabilizeStickmanLimbs()
    {
        float t = 0;
        //Убираем вращения вокруг оси, возникающие при спавне
        while (t < 1f)
        {
            t += Time.deltaTime;
            for (int i = 0; i < physicsAnimation.physicsController.physicsLimbs.Length; i++)
            {
                physicsAnimation.physicsController.physicsLimbs[i].rb.velocity = Vector3.zero;
                physicsAnimation.physicsController.physicsLimbs[i].rb.angularVelocity = Vector3.zero;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Detaches the physics controller and weapon handlers that HandleEvents attached, so a
    /// destroyed enemy stops receiving limb events.
    /// </summary>
    private void OnDestroy()
    {
        physicsAnimation.physicsController.OnLimbCollision -= OnLimbCollision;
        if (enemyWeapon != null)
        {
            enemyWeapon.OnWeaponJointBreak -= OnWeaponJointBreak;
        }
        physicsAnimation.physicsController.OnLimbCollisionDamage -= OnLimbCollisionDamage;
        physicsAnimation.physicsController.OnLimbBulletDamage -= OnLimbBulletDamage;
        physicsAnimation.physicsController.OnLimbOtherDamage -= OnLimbOtherDamage;
    }

    /// <summary>
    /// The state check makes OnDeath run only once, even though later hits keep lowering health.
    /// The healthbar is refreshed only while health is above zero, as a fraction of maxHealth: for
    /// example, 30 of 120 shows 0.25.
    /// </summary>
    void OnHealthChange()
    {
        if(_health <= 0)
        {
            if(stickmanEnemyState != StickmanEnemyState.dead)
            {
                stickmanEnemyState = StickmanEnemyState.dead;
                OnDeath();
            }
        }
        else
        {
            if (healthbar != null)
            {
                healthbar.SetValue(_health / maxHealth);
            }
        }
        // This fires on every change at or below half health on an unarmed enemy, not just the
        // first crossing, and also after death, so each such hit replays the shock animation and
        // weakened joints.
        if(_health <= maxHealth * 0.5f && weaponType == StickmanEnemyWeaponType.None)
        {
            physicsAnimation.PlayNonPhysicsAnimation("enemy_shock_0", 0.1f);
            physicsAnimation.PlayJointsFrequencyAnimation(JointsFrequencyState.weak_3_joint, 0.1f);
        }
    }

    /// <summary>
    /// Each physics controller and weapon subscription added here has a matching removal in
    /// OnDestroy.
    /// </summary>
    void HandleEvents()
    {
        physicsAnimation.physicsController.OnLimbCollisionDamage += OnLimbCollisionDamage;
        physicsAnimation.physicsController.OnLimbBulletDamage += OnLimbBulletDamage;
        physicsAnimation.physicsController.OnLimbOtherDamage += OnLimbOtherDamage;
        GameEvents.RegisterEvent(GameEvent.on_start_gameplay, OnPlayerJump);
        physicsAnimation.physicsController.OnLimbCollision += OnLimbCollision;
        if (enemyWeapon != null)
        {
            enemyWeapon.OnWeaponJointBreak += OnWeaponJointBreak;
        }
    }

    public void OnLimbCollisionDamage(CollisionDamageArgs args, StickmanPhysicsLimb limb)
    {
        // The raw collision damage from PhysicsUtils is multiplied by 0.001 and then by 1500,
        // which is 1.5 times the raw value.
        float damage = PhysicsUtils.GetDamageByCollision(args.collision) * damageNormalizer * collisionDamageModifier;
        health -= damage;
        // The threshold term is 1000 × the controller's minimum collision damage threshold ×
        // 0.001, which equals that threshold. Only hits above it cause a scream, and only while
        // alive and at least a second after the last scream.
        if (stickmanEnemyState != StickmanEnemyState.dead && damage > 1000 * physicsAnimation.physicsController.collisionDamageParameters.minCollisionDamageThreshold * damageNormalizer && Time.time > lastScreamTime + screamDelay)
        {
            string sound = SinglentonMonoBehaviour<EffectsManager>.instance.GetPlayerRandomScreamSoundName();
            SoundPlaySettings settings = new SoundPlaySettings() { volume = UnityEngine.Random.Range(0.1f, 0.3f), pitch = UnityEngine.Random.Range(0.9f, 1.7f) };
            SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(sound, settings);
            lastScreamTime = Time.time;
        }
        // Dust appears at the first contact point, rotated so its local right axis follows the
        // contact normal; it spawns for every collision, including those below the scream
        // threshold.
        SinglentonMonoBehaviour<EffectsManager>.instance.SummonParticle<DustParticle>(args.collision.contacts[0].point, Quaternion.FromToRotation(Vector3.right, args.collision.contacts[0].normal));
    }

    public void OnLimbBulletDamage(BulletDamageArgs args, StickmanPhysicsLimb limb)
    {
        // A bullet with 10 raw damage removes 10 × 0.001 × 2500 = 25 health.
        float damage = args.damage * damageNormalizer * bulletDamageModifier;
        // The scream is checked before health is lowered, so the fatal bullet can still scream.
        if(stickmanEnemyState != StickmanEnemyState.dead && Time.time > lastScreamTime + screamDelay)
        {
            string sound = SinglentonMonoBehaviour<EffectsManager>.instance.GetPlayerRandomScreamSoundName();
            SoundPlaySettings settings = new SoundPlaySettings() { volume = UnityEngine.Random.Range(0.1f, 0.3f), pitch = UnityEngine.Random.Range(0.9f, 1.7f) };
            SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(sound, settings);
            lastScreamTime = Time.time;
        }
        health -= damage;
    }

    public void OnLimbOtherDamage(OtherDamageArgs args, StickmanPhysicsLimb limb)
    {
        // The argument's type is compared against each known args class, and argValue is cast to
        // that class; a type that matches neither causes no health loss but can still trigger a
        // scream.
        if (args.type == typeof(CircularSawCollisionArgs))
        {
            CircularSawCollisionArgs sawArgs = (CircularSawCollisionArgs)args.argValue;
            // Saw damage is multiplied by 500 with no normalizer, so a saw damage of 0.1 removes
            // 50 health.
            health -= sawArgs.damage * circularSawDamageModifier;
            SinglentonMonoBehaviour<EffectsManager>.instance.SummonParticle<DustParticle>(sawArgs.collision.contacts[0].point, Quaternion.FromToRotation(Vector3.right, sawArgs.collision.contacts[0].normal));
        }
        if(args.type == typeof(ExplosionDamageArgs))
        {
            ExplosionDamageArgs expArgs = (ExplosionDamageArgs)args.argValue;
            health -= expArgs.damage * explosionDamageModifier;
        }

        if (stickmanEnemyState != StickmanEnemyState.dead && Time.time > lastScreamTime + screamDelay)
        {
            string sound = SinglentonMonoBehaviour<EffectsManager>.instance.GetPlayerRandomScreamSoundName();
            SoundPlaySettings settings = new SoundPlaySettings() { volume = UnityEngine.Random.Range(0.1f, 0.3f), pitch = UnityEngine.Random.Range(0.9f, 1.7f) };
            SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(sound, settings);
            lastScreamTime = Time.time;
        }
    }

    void OnDeath()
    {
        if (healthbar != null) healthbar.ShowHealthbar(false);
        int numberOfLimbs = physicsAnimation.physicsController.physicsLimbs.Length;
        float splitLimbsDice = Random.Range(0f, 1f);
        // With chanceToSplitLimbs at 0.3, the dice passes when it is 0.7 or more, roughly three
        // deaths in ten.
        if (splitLimbsDice >= 1f - chanceToSplitLimbs)
        {
            // Rounded count of indices to remove from the list, clamped to the limb count.
            int countLimbsToDelete = Mathf.RoundToInt(Mathf.Clamp(numberOfLimbs * splitLimbsPercent, 0, numberOfLimbs));
            List<int> limbsToDelete = new List<int>();
            for (int i = 0; i < numberOfLimbs; i++)
            {
                limbsToDelete.Add(i);
            }
            // Removes countLimbsToDelete random indices; the upper bound shrinks with i to match
            // the list's current length. The indices left over are the ones whose hinge joints get
            // destroyed: with 10 limbs and 0.7, 7 are removed and the remaining 3 lose their
            // joints.
            for (int i = 0; i < countLimbsToDelete; i++)
            {
                limbsToDelete.RemoveAt(Random.Range(0, numberOfLimbs - i));
            }
            for (int i = 0; i < limbsToDelete.Count; i++)
            {
                Destroy(physicsAnimation.physicsController.physicsLimbs[limbsToDelete[i]].hj);
            }
        }
        // insideUnitCircle gives a 2D point with z at zero. Making y non-negative and normalizing
        // yields a unit direction in the upper half of the XY plane, which offsets the death icon
        // 1.2 units from the head.
        Vector3 randomDirection = Random.insideUnitCircle;
        randomDirection.y = Mathf.Abs(randomDirection.y);
        randomDirection = randomDirection.normalized;

        Vector3 randomDirection2 = Random.insideUnitCircle;
        randomDirection2.y = Mathf.Abs(randomDirection2.y);
        randomDirection2 = randomDirection2.normalized;

        SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("bone-crack", new SoundPlaySettings() { volume = 0.2f, pitch = Random.Range(0.6f, 1f) });
        SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce("death-splat", new SoundPlaySettings() { volume = 0.2f, pitch = Random.Range(0.6f, 1f) });
        // Needs a physics limb named "head".
        SinglentonMonoBehaviour<EffectsManager>.instance.SummonFloatingIcon("EnemyDeathIcon", StickmanSkeletonUtils.GetPhysicsLimb(physicsAnimation.physicsController.physicsLimbs, "head").GetLimbTransform(),
            StickmanSkeletonUtils.GetPhysicsLimb(physicsAnimation.physicsController.physicsLimbs, "head").GetLimbTransform().position + randomDirection * 1.2f, Vector3.zero, FloatingInGameNotification.TargetRelativeOffset.world);
        //Удаление
        for (int i = 0; i < numberOfLimbs; i++)
        {
            // Each limb waits limbsDissapearDelay and then fades to transparent over
            // limbsDissapearTime; destroyDelay is built from the same two values.
            physicsAnimation.physicsController.physicsLimbs[i].DestroyColorAnimation(Color.clear, limbsDissapearDelay, limbsDissapearTime);
        }
        StartCoroutine(death());
        GameControllerBase.instance.OnEnemyDeath(this);
    }

    /// <summary>
    /// The weapon-lost icon appears only if weapon IK was still on and the enemy alive. The rest
    /// runs on every break: IK is turned off, the shock animation and weakened joints play, and the
    /// weapon's rigidbody mass is set to 1.
    /// </summary>
    void OnWeaponJointBreak()
    {
        if(physicsAnimation.useWeaponIK && stickmanEnemyState != StickmanEnemyState.dead)
        {
            Vector3 randomDirection = Random.insideUnitCircle;
            randomDirection.y = Mathf.Abs(randomDirection.y);
            Vector3 randomDirection2 = Random.insideUnitCircle;
            randomDirection2.y = Mathf.Abs(randomDirection2.y);
            SinglentonMonoBehaviour<EffectsManager>.instance.SummonFloatingIcon("WeaponLoseIcon", stickmanWeaponIK.currentWeapon.transform, stickmanWeaponIK.currentWeapon.transform.position + randomDirection2 * 2f, randomDirection * 0.5f, FloatingInGameNotification.TargetRelativeOffset.local);
        }
        physicsAnimation.useWeaponIK = false;
        physicsAnimation.PlayNonPhysicsAnimation("enemy_shock_0", 0.1f);
        physicsAnimation.PlayJointsFrequencyAnimation(JointsFrequencyState.weak_3_joint, 0.1f);
        stickmanWeaponIK.currentWeapon.rb.mass = 1f;
    }

    private void OnLimbCollision(Collision collision, StickmanPhysicsLimb limb, LimbCollisionDamage damageInfo)
    {
        // A damagePercent of -1 marks a collision that causes no damage here. Otherwise damage is
        // subtracted as given, without the modifiers the other handlers apply.
        if(damageInfo.damagePercent == -1)
        {
            return;
        }
        health -= damageInfo.damage;
    }

    //Events
    public void OnPlayerJump()
    {
        playerJumped = true;
    }

    void EquipWeapon(EnemyWeaponCustomSettings s)
    {
        if (weaponType == StickmanEnemyWeaponType.None)
        {
            return;
        }
        enemyWeapon = stickmanWeaponIK.InitializeWeapon(weaponType, s);
    }

    /// <summary>
    /// Before the gameplay-start event, the weapon's velocity is zeroed every frame so it stays
    /// put. After it, a living enemy polls ShootInput each frame and plays a shot sound when it
    /// returns true.
    /// </summary>
    void Update()
    {
        if (enemyWeapon != null)
        {
            if (playerJumped)
            {
                // Because of the short-circuit on the state check, ShootInput is not called at all
                // once the enemy is dead.
                if (stickmanEnemyState != StickmanEnemyState.dead && enemyWeapon.ShootInput())
                {
                    if (weaponType == StickmanEnemyWeaponType.Pistol || weaponType == StickmanEnemyWeaponType.Rifle)
                    {
                        string shootSound = "rifle-shot-2";
                        // Only pistols and rifles get a shot sound here, and ray gun games play it
                        // much more quietly (0.01–0.03 against 0.075–0.15).
                        if (GameControllerBase.instance.GetGameType() == GameType.rayGun)
                        {
                            SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(shootSound, new SoundPlaySettings() { volume = Random.Range(0.01f, 0.03f), pitch = Random.Range(0.8f, 1.2f) });
                        }
                        else
                        {
                            SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundOnce(shootSound, new SoundPlaySettings() { volume = Random.Range(0.075f, 0.15f), pitch = Random.Range(0.8f, 1.2f) });
                        }
                    }
                }
            }
            else
            {
                enemyWeapon.rb.velocity = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Waits destroyDelay so the GameObject is removed just after every limb's fade has ended.
    /// </summary>
    IEnumerator death()
    {
        yield return new WaitForSeconds(destroyDelay);
        Destroy(gameObject);
    }

    /// <summary>
    /// With the defaults this is 3 + 3 + 0.05 = 6.05 seconds; the extra 0.05 seconds lets the fade
    /// complete first.
    /// </summary>
    public float destroyDelay
    {
        get{ return limbsDissapearTime + limbsDissapearDelay + 0.05f; } 
    }
    
}
