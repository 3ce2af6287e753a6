/// <summary>
/// normal has the value zero, so it is the default.
/// </summary>
public enum JointsFrequencyState
{
    normal,
    weak_3_joint
}
