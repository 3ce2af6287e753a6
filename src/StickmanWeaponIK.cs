using UnityEngine;

/// <summary>
/// Spawns the enemy's weapon on its arms and turns it toward the player's best target limb.
/// </summary>
public class StickmanWeaponIK : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)type - 1: Pistol, Rifle, Shotgun.
    /// </summary>
    public EnemyWeapon[] weaponPrefabs;
    public Transform armsIKRoot;
    public StickmanPhysicsController physicsController;
    public StickmanPhysicsAnimation physicsAnimation;
    public EnemyWeapon currentWeapon;
    public WeaponIKTarget currentIKTarget;
    public bool doUpdateIK = true;

    public EnemyWeapon InitializeWeapon(StickmanEnemyWeaponType type, EnemyWeaponCustomSettings settings)
    {
        EnemyWeapon weapon = Instantiate(weaponPrefabs[(int)type - 1]);
        weapon.weaponIK = this;
        currentWeapon = weapon;
        weapon.EmployWeaponSpawnSettings(armsIKRoot, physicsController);
        if (settings != null)
        {
            weapon.EmployCustomWeaponSettings(settings);
        }

        StickmanPhysicsLimb[] limbs = GameControllerBase.instance.stickmanPlayer.physicsAnimationController.physicsController.physicsLimbs;
        StickmanPhysicsLimb best = null;
        int bestPriority = 0;
        for (int i = 0; i < limbs.Length; i++)
        {
            int priority;
            StickmanSkeletonUtils.limbsWeaponIKPriority.TryGetValue(limbs[i].GetLimbName(), out priority);
            if (best == null || priority > bestPriority)
            {
                best = limbs[i];
                bestPriority = priority;
            }
        }
        currentIKTarget = new WeaponIKTarget { target = best.GetLimbTransform() };
        return weapon;
    }

    public Vector3 GetTargetDirection()
    {
        return (currentIKTarget.target.position - currentWeapon.shootPoint.position).normalized;
    }

    void Update()
    {
        if (!doUpdateIK || !physicsAnimation.useWeaponIK || currentWeapon == null || currentWeapon.weaponState == WeaponState.broken)
        {
            return;
        }
        Vector3 dir = GetTargetDirection();
        Vector3 right = currentWeapon.shootPoint.right;
        float delta = Mathf.DeltaAngle(Mathf.Atan2(right.y, right.x) * Mathf.Rad2Deg, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        float maxStep = currentWeapon.weaponIKFollowRotation * Time.deltaTime;
        float step = Mathf.Clamp(delta, -maxStep, maxStep);
        currentWeapon.transform.rotation = Quaternion.Euler(0, 0, step) * currentWeapon.transform.rotation;
    }
}
