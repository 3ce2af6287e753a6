/*
 * Serializable placement for a spawned weapon: its local position and rotation, plus each joint
 * paired with a limb name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyWeaponSpawnSettings
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public List<WeaponJointConnection> jointConnections = new List<WeaponJointConnection>();
}
