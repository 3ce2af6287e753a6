/*
 * Base enemy firearm that mounts itself onto a stickman's physics skeleton and fires single
 * raycast shots toward its IK target. SaveWeaponSpawnSettings records where the weapon sits
 * relative to the arm IK root and which limb each hinge joint connects to.
 * EmployWeaponSpawnSettings replays that record onto a skeleton and holds the weapon still for
 * about a second of game time before its joints may break. Shoot applies recoil, pushes and
 * damages whatever the ray hits, and starts one shrinking trail. A broken joint marks the weapon
 * broken and raises OnWeaponJointBreak later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyWeapon : WeaponBase
{
    public Transform shootPoint;
    public Rigidbody rb;
    public HingeJoint limbConnectionJoint;
    public LayerMask shootLayerMask;
    public LineRenderer bulletLine;
    public StickmanWeaponIK weaponIK;

	/// <summary>
	/// Non-null while a trail animation runs; no new trail starts until animateBulletLine clears it
	/// at its end.
	/// </summary>
	protected Coroutine bulletLineCoroutine;

    [Header("Events")]
    public WeaponJointBreakEvent OnWeaponJointBreak;
    public delegate void WeaponJointBreakEvent();


    [Header("WeaponSettings")]
    public Transform armsIKRoot;
    public EnemyWeaponSpawnSettings spawnSettings;

	/// <summary>
	/// Break forces saved at spawn so stabilizeWeaponOnCreation can restore them after holding them
	/// at infinity; the index matches spawnSettings.jointConnections.
	/// </summary>
	private float[] startJointsBreakForce;

    public float maxShootRadius = 10;
    public float recoilForce = 50;
    public float shotForce = 200;
    public float minShotAngleThreshold = 15;
    public float shotTrailTime = 0.5f;
    public float weaponIKFollowRotation = 180;

    public override IAmmoSupplyModule ammoSupplyModule
    {
        get
        {
            // Created on first read and kept in the backing field for later reads.
            if (_ammoSupplyModule == null) _ammoSupplyModule = new InfiniteAmmoSupplyModule();
            return _ammoSupplyModule;
        }
    }

    public void EmployCustomWeaponSettings(EnemyWeaponCustomSettings s)
    {
        fireRate = s.fireRate;
        maxShootRadius = s.maxShootRadius;
        recoilForce = s.recoilForce;
        shotForce = s.shotForce;
        minShotAngleThreshold = s.minShotAngleThreshold;
        shotTrailTime = s.shotTrailTime;
        weaponIKFollowRotation = s.weaponIKFollowRotation;
    }

    public void EmployWeaponSpawnSettings(Transform armsIK, StickmanPhysicsController skeletonHolder)
    {
        // The saved offset is in the arm IK root's local space, so the weapon lands at the same
        // spot on the arm whatever the arm's current pose.
        transform.position = armsIK.TransformPoint(spawnSettings.localPosition);
        transform.rotation = armsIK.rotation * Quaternion.Inverse(spawnSettings.localRotation);

        StickmanPhysicsLimb[] skeletonLimbs = skeletonHolder.physicsLimbs;
        // The hinge limits and spring target are shifted by the spawn roll in degrees, read as
        // -180..180. For example, z = 30 turns limits -20..20 into -50..-10.
        var z = Mathf.DeltaAngle(0, (armsIK.rotation * Quaternion.Inverse(spawnSettings.localRotation)).eulerAngles.z);

        for (int i = 0; i < spawnSettings.jointConnections.Count; i++)
        {
            // Each joint is reattached by limb name to this skeleton's rigidbody; a name with no
            // matching limb makes GetPhysicsLimb return null, and the .rb access then throws.
            spawnSettings.jointConnections[i].joint.connectedBody = StickmanSkeletonUtils.GetPhysicsLimb(skeletonLimbs, spawnSettings.jointConnections[i].limbName).rb;
            var l = spawnSettings.jointConnections[i].joint.limits;
            l.min -= z;
            l.max-= z;
            spawnSettings.jointConnections[i].joint.limits = l;

            var s = spawnSettings.jointConnections[i].joint.spring;
            s.targetPosition -= z;
            spawnSettings.jointConnections[i].joint.spring = s;
        }

        // Break forces are raised to infinity only after the joints are moved and reconnected, and
        // the coroutine started below restores them.
        startJointsBreakForce = new float[spawnSettings.jointConnections.Count];
        for (int i = 0; i < spawnSettings.jointConnections.Count; i++)
        {
            startJointsBreakForce[i] = spawnSettings.jointConnections[i].joint.breakForce;
            spawnSettings.jointConnections[i].joint.breakForce = Mathf.Infinity;
        }
        StartCoroutine(stabilizeWeaponOnCreation());
    }

    /// <summary>
    /// Zeroes the weapon's linear and angular velocity every frame until accumulated deltaTime
    /// reaches 1, so the joints can settle without breaking, then restores each saved break force.
    /// </summary>
    IEnumerator stabilizeWeaponOnCreation()
    {
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            yield return null;
        }

        for (int i = 0; i < spawnSettings.jointConnections.Count; i++)
        {
            spawnSettings.jointConnections[i].joint.breakForce = startJointsBreakForce[i];
        }

    }

    public void SaveWeaponSpawnSettings()
    {
        // Without an arm IK root, nothing is recorded and the previous spawnSettings stay as they
        // were.
        if (armsIKRoot != null)
        {
            List<WeaponJointConnection> conns = new List<WeaponJointConnection>();
            var joints = GetComponents<HingeJoint>();
            foreach (var joint in joints)
            {
                // Every hinge on this object must be connected to a body carrying a
                // StickmanSkeletonLimb, or this lookup throws.
                conns.Add(new WeaponJointConnection { joint = joint, limbName = joint.connectedBody.GetComponent<StickmanSkeletonLimb>().GetLimbName() });
            }

            spawnSettings = new EnemyWeaponSpawnSettings()
            {
                localPosition = armsIKRoot.InverseTransformPoint(transform.position),
                localRotation = Quaternion.FromToRotation(transform.right, armsIKRoot.right),
                jointConnections = conns
            };
        }
    }

    public override void Shoot()
    {
        base.Shoot();
        // The barrel must point within minShotAngleThreshold degrees of the target direction, and
        // the target must lie within maxShootRadius; comparing against the squared radius avoids a
        // square root.
        if (Vector3.Angle(shootPoint.right, weaponIK.GetTargetDirection()) <= minShotAngleThreshold)
        {
            if ((shootPoint.position - weaponIK.currentIKTarget.target.position).sqrMagnitude <= maxShootRadius * maxShootRadius)
            {
                rb.AddForce(-shootPoint.right * recoilForce);
                RaycastHit hit;
                // The ray stops at maxShootRadius and tests only shootLayerMask; a miss draws the
                // trail to full range instead.
                if (Physics.Raycast(shootPoint.position, shootPoint.right, out hit, maxShootRadius, shootLayerMask))
                {
                    GameObject hittenObject = hit.collider.gameObject;
                    if (hittenObject.GetComponent<Rigidbody>())
                    {
                        hittenObject.GetComponent<Rigidbody>().AddForceAtPosition(shootPoint.right* shotForce, hit.point);
                    }
                    if(hittenObject.GetComponent<IDamageable>() != null)
                    {
                        // The damage passed along equals shotForce, the same value used for the
                        // physics push above.
                        hittenObject.GetComponent<IDamageable>().GetBulletDamage(new BulletDamageArgs() { bulletDirection = shootPoint.right , damage =shotForce, hitInfo = hit });
                    }

                    if (bulletLineCoroutine == null) bulletLineCoroutine = StartCoroutine(animateBulletLine(shootPoint.position, hit.point));
                }
                else
                {
                    if (bulletLineCoroutine == null) bulletLineCoroutine = StartCoroutine(animateBulletLine(shootPoint.position, shootPoint.position + shootPoint.right * maxShootRadius));
                }
            }
        }
    }

    IEnumerator animateBulletLine(Vector3 origin, Vector3 hitPoint)
    {
        bulletLine.gameObject.SetActive(true);

        // Trail time scales with distance: fireRate 1, shotTrailTime 0.5 and a 10-unit shot give 5
        // seconds, of which the first 1 second (20 percent) shows a static line and the next 4
        // seconds move its start to the hit point.
        float totalAnimationTime = fireRate * shotTrailTime * (origin - hitPoint).magnitude;
        float startDelay = 0.2f;
        bulletLine.SetPosition(0, origin);
        bulletLine.SetPosition(1, hitPoint);

        yield return new WaitForSeconds(totalAnimationTime * startDelay);

        float t = startDelay;
        while (t < 1f)
        {
            bulletLine.SetPosition(0, Vector3.Lerp(origin, hitPoint, ((t - startDelay) / (1f - startDelay))));
			t += (Time.deltaTime / totalAnimationTime);
            yield return null;
        }
        bulletLine.gameObject.SetActive(false);
        bulletLineCoroutine = null;
    }

    public override bool ShootInput()
    {
        return base.ShootInput();
    }

    /// <summary>
    /// Unity calls this when a joint on this object breaks; the state turns broken at once, before
    /// the delayed event reaches listeners.
    /// </summary>
    void OnJointBreak(float breakForce)
    {
        weaponState = WeaponState.broken;

        //here we go async because some not instantly destroyed limbs can still call break events on weapon.
        //if we destroy weapon immediately, it makes destroyed weapon do bugs and errors
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() => { 
            OnWeaponJointBreak?.Invoke(); 
        }, 1);
    }
}

[System.Serializable]
public class EnemyWeaponCustomSettings
{
    /// <summary>
    /// Values copied onto an EnemyWeapon by EmployCustomWeaponSettings; apart from fireRate, these
    /// defaults match EnemyWeapon's own field defaults.
    /// </summary>
    public float fireRate = 1;
    public float maxShootRadius = 10;
    public float recoilForce = 50;
    public float shotForce = 200;
    public float minShotAngleThreshold = 15;
    public float shotTrailTime = 0.5f;
    public float weaponIKFollowRotation = 180;
}
