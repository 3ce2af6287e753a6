/*
 * One button in the level grid. It forwards a click, with its level id and type, to the group that
 * owns it, and shows one of three states. SetState stores the state and toggles the completed
 * objects and lockedGroup: completed shows all completed objects, unlocked hides both, and locked
 * shows only lockedGroup.
 */
using UnityEngine;

using UnityEngine.UI;

public class MenuLevelButton : MonoBehaviour
{
	public GameObject[] completedGroup;
	public GameObject lockedGroup;
	public Text levelIDText;
	public MenuLevelButtonsGroup manager;
	public MenuLevelButtonState state;

	public int levelID;
	public int levelType;
	
	/// <summary>
	/// Sets only the label. The group passes levelID + 1 here, so labels start at 1 while ids start
	/// at 0.
	/// </summary>
	public void SetLevelID(int id)
	{
		levelIDText.text = id.ToString();
	}

	public void HandleClick()
	{
		manager.HandleButtonClick(levelID, levelType);
	}

	/// <summary>
	/// A value outside the three cases is still stored but leaves the visuals unchanged.
	/// </summary>
	public void SetState(MenuLevelButtonState _state)
	{   
		state = _state;
		switch (_state)
		{
			case MenuLevelButtonState.locked:
				SetLocked();
				break;
			case MenuLevelButtonState.unlocked:
				SetUnlocked();
				break;
			case MenuLevelButtonState.completed:
				SetCompleted();
				break;
		}
	}

	protected void SetCompleted()
	{
		foreach (var item in completedGroup)
		{
			item.SetActive(true);
		}
		lockedGroup.SetActive(false);
	}
	protected void SetUnlocked()
	{
		foreach (var item in completedGroup)
		{
			item.SetActive(false);
		}
		lockedGroup.SetActive(false);
	}
	protected void SetLocked()
	{
		foreach (var item in completedGroup)
		{
			item.SetActive(false);
		}
		lockedGroup.SetActive(true);
	}
}
