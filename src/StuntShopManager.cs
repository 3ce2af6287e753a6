using UnityEngine;

public class StuntShopManager : MonoBehaviour
{
	public StuntCell[] stuntCells;

	/// <summary>
	/// The icon of the cell that holds stunt, or null when no cell holds it.
	/// </summary>
	public RectTransform GetStuntCellIconRect(string stunt)
	{
		for (int i = 0; i < stuntCells.Length; i++)
		{
			if (stuntCells[i].currentCellStunt == stunt)
			{
				return stuntCells[i].iconRect;
			}
		}
		return null;
	}
}
