public interface IDamageable
{
    /// <summary>
    /// Called with one bullet hit's direction, damage and raycast hit.
    /// </summary>
    void GetBulletDamage(BulletDamageArgs args);
}
