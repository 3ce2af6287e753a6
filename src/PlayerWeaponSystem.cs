using UnityEngine;

public class PlayerWeaponSystem : MonoBehaviour
{
	/// <summary>-1, 0 or 1; InGameCanvasController writes it every frame.</summary>
	public int rotationDirection;
	public GameObject weapon;
	/// <summary>Degrees a second.</summary>
	public float rotationSpeed;

	void Update()
	{
		if (weapon != null && weapon.activeInHierarchy)
		{
			float angle = rotationDirection * rotationSpeed * Time.deltaTime;
			weapon.transform.rotation = Quaternion.Euler(0f, 0f, angle) * weapon.transform.rotation;
		}
	}

	public void ActivatePlayerWeapon()
	{
		weapon.SetActive(true);
		CanvasManager.instance.inGameCanvas.ShowPlayerWeaponGroup(true);
	}

	/// <summary>
	/// Hiding the weapon group starts the HUD's weapon cooldown.
	/// </summary>
	public void DeactivatePlayerWeapon()
	{
		weapon.SetActive(false);
		CanvasManager.instance.inGameCanvas.ShowPlayerWeaponGroup(false);
	}
}
