/*
 * Keeps a plain isPressed flag in step with pointer events, on top of CustomButton's own handling.
 * Enter and down set the flag and exit and up clear it, so a finger sliding onto the button also
 * counts as held. InGameCanvasController reads isPressed and direction every frame to build the
 * torque sum.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InGameRotationButton : CustomButton
{
	/// <summary>
	/// Added to the torque sum while isPressed is true.
	/// </summary>
	public int direction;
	public bool isPressed;

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);	
		isPressed = false;
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);	
		isPressed = true;
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		isPressed = true;
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		isPressed = false;
	}
}
