/// <summary>
/// Killer is the type that BuildKillerLevel sets on its controller.
/// </summary>
public enum GameType
{
	parkour,
	killer,
	rayGun
}
