/// <summary>
/// BuildKillerLevel makes the player start by jumping from position.
/// </summary>
public enum StickmanMotionStartType
{
	jump_from_position,
	run
}
