using UnityEngine;

[System.Serializable]
public class WeaponIKTarget
{
    public Transform target;
}
