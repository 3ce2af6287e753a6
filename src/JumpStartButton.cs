/// <summary>
/// Starts the player's motion like the run button; Initialize readies it for a new attempt.
/// </summary>
public class JumpStartButton : RunStartButton
{
	public void Initialize()
	{
		LevelReset();
	}
}
