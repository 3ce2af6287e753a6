/*
 * Carries one bullet hit: its direction, its damage and the raycast hit data.
 */
using UnityEngine;

public class BulletDamageArgs
{
    public Vector3 bulletDirection;
    public float damage;
    public RaycastHit hitInfo;
}
