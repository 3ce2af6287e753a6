/// <summary>
/// Program keeps hitting an enemy until its state becomes dead.
/// </summary>
public enum StickmanEnemyState
{
    alive,
    dead
}
