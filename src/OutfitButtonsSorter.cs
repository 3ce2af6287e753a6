using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OutfitButtonSortingGroup
{
	public GameObject root;
	public List<OutfitItemButton> buttons;
	public int rawLength;
	public float topOffset;
	public float rightOffset;
	public float buttonWidth;
	public float buttonHeight;
	public float gapWidth;
	public float gapHeight;
}

public class OutfitButtonsSorter : MonoBehaviour
{
	public List<OutfitButtonSortingGroup> groups;

	/// <summary>
	/// Same cell-centre grid as the menu buttons. Example: rawLength 3 and ind 4 give column 1, row
	/// 1. GetGroup may return null, which makes this throw.
	/// </summary>
	public void SetSortedPosition(int ind, OutfitItemButton button)
	{	
		OutfitButtonSortingGroup group = GetGroup(button);
		Vector2 pos = new Vector2(
			group.rightOffset + group.gapWidth * (ind % group.rawLength) + group.buttonWidth * ((ind) % group.rawLength + 0.5f),
			-1f * (group.topOffset + group.gapHeight * (ind / group.rawLength) + group.buttonHeight * ((ind) / group.rawLength + 0.5f)));
		
		button.GetComponent<RectTransform>().anchoredPosition = pos;
	}

	/// <summary>
	/// Rebuilds every group's button list from its root's children on each call. It returns the
	/// first group holding b whose sortingGroupRoot is that group's root, or null if none does.
	/// </summary>
	public OutfitButtonSortingGroup GetGroup(OutfitItemButton b)
	{
		for (int i = 0; i < groups.Count; i++)
		{
			groups[i].buttons = new List<OutfitItemButton>(groups[i].root.GetComponentsInChildren<OutfitItemButton>());
			for (int j = 0; j < groups[i].buttons.Count; j++)
			{
				if (groups[i].buttons[j] == b && b.sortingGroupRoot == groups[i].root)
				{
					return groups[i];
				}	
			}
		}
		return null;
	}
}
