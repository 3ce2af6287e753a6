using UnityEngine;

public class StuntCell : MonoBehaviour
{
	public string currentCellStunt;
	public RectTransform iconRect;
}
