/*
 * Builds and lays out a grid of level buttons and sets each one's state from PlayerPrefs.
 * CreateButtons clears contentRoot, instantiates buttonsCount prefabs with zero-based ids, this
 * group's type and this group as manager, then places them by index. UpdateButtonStates first
 * makes level 0 of both kinds at least unlocked, then maps each saved value of 0, 1 or 2 to
 * locked, unlocked or completed. MenuButtonSortingGroup holds the grid geometry and the button
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MenuButtonSortingGroup
{
	/// <summary>
	/// Kept in creation order; a button's index picks its cell in the grid.
	/// </summary>
	public List<RectTransform> buttons;

	/// <summary>
	/// Buttons per row. It is used as an integer divisor, so a value of 0 throws when positions are
	/// computed.
	/// </summary>
	public int rawLength;
	public float topOffset;
	public float rightOffset;
	public float buttonWidth;
	public float buttonHeight;
	public float gapWidth;
	public float gapHeight;
}


public class MenuLevelButtonsGroup : MonoBehaviour
{
	public MenuCanvas menuCanvas;
	public MenuButtonSortingGroup group;

	public Transform buttonPrefab;

	public int buttonsCount;
	public int levelType;

	public Transform contentRoot;

	/// <summary>
	/// Replaces every child of contentRoot, including ones that are not level buttons, and rebuilds
	/// group.buttons from scratch.
	/// </summary>
	public void CreateButtons()
	{	
		ClearExistingButtons();

		group.buttons = new List<RectTransform>();
		for (int i = 0; i < buttonsCount; i++)
		{	
			Transform buttonTransform = GameObject.Instantiate(buttonPrefab, contentRoot);	
			MenuLevelButton button = buttonTransform.GetComponent<MenuLevelButton>();

			button.levelType = levelType;
			
			button.levelID = i;
			button.manager = this;
			button.SetLevelID(i + 1);

			group.buttons.Add(buttonTransform.GetComponent<RectTransform>());
		}

		UpdateButtonsPositions();
	}

	public void HandleButtonClick(int _levelID, int _levelType)
	{
		menuCanvas.HandleButtonClick(_levelID, _levelType);
	}

	public void UpdateButtonStates()
	{

		// Add first level in Save
		if (PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(0), 0) == 0)
		{
			PlayerPrefs.SetInt(SerializedGameData.instance.GetKillerFormat(0), 1);
		}

		if (PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(0), 0) == 0)
		{
			PlayerPrefs.SetInt(SerializedGameData.instance.GetParkourFormat(0), 1);
		}

		for (int i = 0; i < group.buttons.Count; i++)
		{
			// levelType 0 reads parkour keys and levelType 1 reads killer keys, indexed by button
			// position.
			string prefsKey = 
				levelType == 0 ?
					SerializedGameData.instance.GetParkourFormat(i) :
					levelType == 1 ?
						SerializedGameData.instance.GetKillerFormat(i) : string.Empty;
			// Saved values other than 0, 1 or 2 leave that button's state as it was.
			switch (PlayerPrefs.GetInt(prefsKey, 0))
			{
				case 0:
					group.buttons[i].GetComponent<MenuLevelButton>().SetState(MenuLevelButtonState.locked);
					break;
				case 1:
					group.buttons[i].GetComponent<MenuLevelButton>().SetState(MenuLevelButtonState.unlocked);
					break;
				case 2:
					group.buttons[i].GetComponent<MenuLevelButton>().SetState(MenuLevelButtonState.completed);
					break;
			}

		}

		// Writes everything to disk, including any first-level flags set above.
		PlayerPrefs.Save();
	}

	public void ClearExistingButtons()
	{
		List<GameObject> gameObjs = new List<GameObject>();
		// The children are collected first because DestroyImmediate removes each one at once,
		// which would shift indices and change childCount during the loop.
		for (int i = 0; i < contentRoot.childCount; i++)
		{	
			gameObjs.Add(contentRoot.GetChild(i).gameObject);
		}

		for (int i = 0; i < gameObjs.Count; i++)
		{
			DestroyImmediate(gameObjs[i]);
		}
	}
	
	public void UpdateButtonsPositions()
	{
		for (int i = 0; i < group.buttons.Count; i++)
		{
			SetSortedPosition(i, group.buttons[i]);
		}
	}

	/// <summary>
	/// Places the button's center. The column is ind % rawLength and the row is ind / rawLength.
	/// With rawLength 4 and ind 5, the column and row are both 1: x = rightOffset + gapWidth + 1.5
	/// × buttonWidth, and y = -(topOffset + gapHeight + 1.5 × buttonHeight). The negative y runs
	/// downward from the anchor.
	/// </summary>
	public void SetSortedPosition(int ind, RectTransform button)
	{	
		Vector2 pos = new Vector2(
			group.rightOffset + group.gapWidth * (ind % group.rawLength) + group.buttonWidth * ((ind) % group.rawLength + 0.5f),
			-1f * (group.topOffset + group.gapHeight * (ind / group.rawLength) + group.buttonHeight * ((ind) / group.rawLength + 0.5f)));
		
		button.anchoredPosition = pos;
	}
}
