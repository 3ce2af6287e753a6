/// <summary>
/// None has the value zero. BuildKillerLevel defaults to Pistol and Shotgun.
/// </summary>
public enum StickmanEnemyWeaponType
{
    None,
    Pistol,
    Rifle,
    Shotgun
}
