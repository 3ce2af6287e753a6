using UnityEngine;

[System.Serializable]
public class StickmanPoseConvertionInfo
{
    public string limbName;
    public Vector3 relativePosition;
    public Quaternion relativeRotation = Quaternion.identity;
}
