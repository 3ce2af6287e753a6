using UnityEngine;

public class OutfitItemButton : MonoBehaviour
{
	/// <summary>
	/// Holds only a reference to its sorting group's root object.
	/// </summary>
	public GameObject sortingGroupRoot;
}
