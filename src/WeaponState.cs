public enum WeaponState
{
    ready,
    cooldown,
    broken
}
