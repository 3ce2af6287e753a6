/// <summary>
/// An ammo supply with no members of its own.
/// </summary>
public class InfiniteAmmoSupplyModule : IAmmoSupplyModule
{
}
