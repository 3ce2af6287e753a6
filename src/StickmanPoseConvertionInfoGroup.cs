using System.Collections.Generic;

[System.Serializable]
public class StickmanPoseConvertionInfoGroup
{
    public List<StickmanPoseConvertionInfo> convertionInfos = new List<StickmanPoseConvertionInfo>();
}
