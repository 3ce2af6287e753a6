/// <summary>
/// Stored as ints: locked 0, unlocked 1, completed 2. Program casts saved values back to this type.
/// </summary>
public enum MenuLevelButtonState
{
	locked,
	unlocked,
	completed
}
