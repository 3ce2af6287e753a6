/*
 * Holds the damage amount and raycast hit for a bullet striking a limb.
 */
using UnityEngine;

public class LimbBulletDamageInfo
{
    public float damage;
    public RaycastHit hitInfo;
}
