/// <summary>
/// damagePercent -1 means the collision deals no damage.
/// </summary>
public class LimbCollisionDamage
{
    public float damage;
    public float damagePercent;
}
