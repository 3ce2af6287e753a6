using UnityEngine.EventSystems;

public class RunStartButton : CustomButton
{
	bool motionStarted;

	/// <summary>
	/// Starts the player's motion on the first press only, until LevelReset.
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

	public void LevelReset()
	{
		motionStarted = false;
	}
}
