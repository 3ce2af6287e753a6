/*
 * Draws a float property as a bar whose width is scaled against the width captured on first use.
 * SetPropertyValue calls Initialize lazily to record startSizeDelta. In percistent mode the width
 * scales by the value clamped to 0..1. In integer mode the value is first snapped to
 * separationsAmount equal steps. The height is always left as it is.
 */
using UnityEngine;

using UnityEngine.UI;

public class OutfitBarPropertyDisplayer : OutfitPropertyDisplayer
{
	public string propertyName;

	public float value;
	public int separationsAmount;
	
	public RectTransform propertyValueRect;
	public Vector3 startSizeDelta;

	public FloatPropertyDrawerMode mode;

	bool initialized;

	public enum FloatPropertyDrawerMode
	{
		percistent,
		integer
	}

	/// <summary>
	/// Whatever width the rect has now becomes full width. Calling this after the bar has shrunk
	/// would make the smaller width the new 100%.
	/// </summary>
	public void Initialize()
	{
		startSizeDelta = propertyValueRect.sizeDelta;
		initialized = true;
	}

	public override string PropertyName()
	{
		return propertyName;
	}

	/// <summary>
	/// Enables or disables only the Image component; the rect's size is untouched.
	/// </summary>
	public override void ShowProperty(bool show)
	{
		propertyValueRect.GetComponent<Image>().enabled = show;
	}

	public override void SetPropertyValue(float _value)
	{
		if (!initialized)
		{
			Initialize();
		}

		value = _value;
		
		switch (mode)
		{
			case FloatPropertyDrawerMode.percistent:
				Vector2 sizeDelta = startSizeDelta * Mathf.Clamp01(value);
				sizeDelta.y = propertyValueRect.sizeDelta.y;
				propertyValueRect.sizeDelta = sizeDelta;
				break;
			case FloatPropertyDrawerMode.integer:
				// With separationsAmount 5 and value 0.47: 0.47 / 0.2 = 2.35, which rounds to 2,
				// and 2 / 5 = 0.4, so the bar shows 40% of its start width.
				sizeDelta = startSizeDelta * Mathf.Clamp01((float)Mathf.RoundToInt(value / (1f / separationsAmount))/(separationsAmount));
				sizeDelta.y = propertyValueRect.sizeDelta.y;
				propertyValueRect.sizeDelta = sizeDelta;
				break;
		}
	}
}
