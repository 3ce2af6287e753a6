using UnityEngine;

[System.Serializable]
public class WeaponJointConnection
{
    public HingeJoint joint;
    public string limbName;
}
