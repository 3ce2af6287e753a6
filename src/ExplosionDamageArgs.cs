/// <summary>
/// Carries the damage amount of one explosion.
/// </summary>
public class ExplosionDamageArgs
{
    public float damage;
}
