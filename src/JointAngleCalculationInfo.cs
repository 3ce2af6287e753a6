/// <summary>
/// Serializable but empty, so it stores no values.
/// </summary>
[System.Serializable]
public class JointAngleCalculationInfo
{
}
