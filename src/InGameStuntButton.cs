/*
 * A stunt button that stores a stunt name and asks the player to perform that stunt when pressed.
 * SetStunt only stores the name. SetStuntIcon activates the button and copies the size and
 * rotation of the shop's icon rect for that name, so SetStunt has to run first for the right rect
 * to be used.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InGameStuntButton : CustomButton
{
	public Image stuntIconImage;
	public RectTransform stuntIconImageRect;

	public CanvasRenderer[] canvasRenderers;

	[SerializeField]
	private string _currentStunt;
	public string currentStunt 
	{
		get {return _currentStunt;} 
		protected set {_currentStunt = value;}
	}

	private bool buttonIsActivated;
	
	public void SetStunt(string stunt)
	{
		currentStunt = stunt;
	}

	public void SetStuntIcon(Sprite sprite)
	{
		ActivateButton(true);
		stuntIconImage.sprite = sprite;
		stuntIconImage.rectTransform.sizeDelta = CanvasManager.instance.stuntShopManager.GetStuntCellIconRect(currentStunt).sizeDelta;
		stuntIconImage.rectTransform.rotation = CanvasManager.instance.stuntShopManager.GetStuntCellIconRect(currentStunt).rotation;
	}

	/// <summary>
	/// Toggles the whole GameObject, so a deactivated button gets no pointer events.
	/// </summary>
	public void ActivateButton(bool activate)
	{
		buttonIsActivated = activate;

		gameObject.SetActive(activate);
	}

	/// <summary>
	/// The base handler runs first, then the player is asked for whatever stunt name was last set.
	/// </summary>
	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		GameControllerBase.instance.stickmanPlayer.ActivateStunt(currentStunt);
	}
}
