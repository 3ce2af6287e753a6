using UnityEngine;

/// <summary>
/// Fires at most once per fireRate seconds, and never once broken.
/// </summary>
public class WeaponBase : MonoBehaviour
{
    public float fireRate = 1;
    // Far in the past, so the first shot can fire at once.
    protected float lastShotTime = -float.MaxValue;
    public WeaponState weaponState;
    protected IAmmoSupplyModule _ammoSupplyModule;

    public virtual IAmmoSupplyModule ammoSupplyModule
    {
        get { return _ammoSupplyModule; }
    }

    public virtual void Shoot()
    {
        weaponState = WeaponState.cooldown;
        lastShotTime = Time.time;
    }

    /// <summary>
    /// Returns true when a shot was fired this call.
    /// </summary>
    public virtual bool ShootInput()
    {
        if (weaponState == WeaponState.broken || Time.time < lastShotTime + fireRate)
        {
            return false;
        }
        Shoot();
        return true;
    }
}
