/// <summary>
/// The only member is none, which is also the default.
/// </summary>
public enum PhysicsLimbType
{
    none
}
