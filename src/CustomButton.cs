using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Keeps customButtonState up to date. The handlers accept a null eventData, so code can release
/// a button by calling OnPointerExit(null) and OnPointerUp(null).
/// </summary>
public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public enum CustomButtonState
	{
		none,
		pressed
	}

	public CustomButtonState customButtonState;

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		customButtonState = CustomButtonState.pressed;
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		customButtonState = CustomButtonState.none;
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		customButtonState = CustomButtonState.none;
	}
}
