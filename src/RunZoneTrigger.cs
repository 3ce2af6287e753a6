using UnityEngine;

public class RunZoneTrigger : MonoBehaviour
{
	public float startAngle;
	public float minAngle;
	public float maxAngle;
	/// <summary>Degrees a second.</summary>
	public float rotationSpeed;
	public float currentAngle;

	bool jumped;

	void Start()
	{
		currentAngle = startAngle;
	}

	public void GetJumpDirectionRotation(int dir)
	{
		currentAngle = Mathf.Clamp(currentAngle + dir * rotationSpeed * Time.deltaTime, minAngle, maxAngle);
	}

	/// <summary>
	/// The player jumps along currentAngle (0 is +x, counter-clockwise), once until LevelReset.
	/// </summary>
	public void GetJumpInput()
	{
		if (!jumped)
		{
			jumped = true;
			GameControllerBase.instance.stickmanPlayer.Jump(Quaternion.Euler(0f, 0f, currentAngle) * Vector3.right);
		}
	}

	public void LevelReset()
	{
		currentAngle = startAngle;
		jumped = false;
	}
}
