using UnityEngine.EventSystems;

public class JumpStartButton : CustomButton
{
	bool motionStarted;

	/// <summary>
	/// Starts the player's motion on the first press only, until Initialize or LevelReset.
	/// </summary>
	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		if (!motionStarted)
		{
			motionStarted = true;
			GameControllerBase.instance.stickmanPlayer.StartMotion();
		}
	}

	public void Initialize()
	{
		motionStarted = false;
	}

	public void LevelReset()
	{
		Initialize();
	}
}
