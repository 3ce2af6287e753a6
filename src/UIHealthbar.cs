/*
 * Animates a strip's width toward a target fraction of the width it had at Awake. SetValue clamps
 * the target to 0..1 and lets Update smooth toward it, stopping once within percistence.
 * SetValueHard sets the width at once and cancels smoothing, without touching targetValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHealthbar : MonoBehaviour
{
	public float smoothTime = 0.3f;

	public float value = 1f;
	public float targetValue = 1f;

	public float percistence = 0.01f;

	public RectTransform healthbarStrip;

	private float smoothDamp;

	private Vector2 startSizeDelta;

	private bool calculate;

	void Awake()
	{
		startSizeDelta = healthbarStrip.sizeDelta;
	}

	void Update()
	{
		if (calculate)
		{
			// Smoothing stops within percistence of the target. With a target of 0.5 and a value
			// of 0.495, the gap of 0.005 is under 0.01, so the strip keeps the last width drawn.
			if (Mathf.Abs(targetValue - value) < percistence)
			{
				calculate = false;
				
			}
			else
			{
				// The smoothing time passed is smoothTime × Time.deltaTime, about 0.3 × 0.016 ≈
				// 0.005 s at 60 fps. The smoothDamp field carries the velocity from frame to
				// frame.
				value = Mathf.SmoothDamp(value, targetValue, ref smoothDamp, smoothTime * Time.deltaTime);
				healthbarStrip.sizeDelta = new Vector2(startSizeDelta.x * value, startSizeDelta.y);
				// Below 0.01 the strip image is hidden, and shown again above it.
				healthbarStrip.GetComponent<Image>().enabled = value >= 0.01f;
			}

		}
	}

	/// <summary>
	/// The value is not clamped here, and targetValue keeps its old value.
	/// </summary>
	public void SetValueHard(float _value)
	{
		calculate = false;
		value = _value;
		healthbarStrip.sizeDelta = new Vector2(startSizeDelta.x * value, startSizeDelta.y);
		healthbarStrip.GetComponent<Image>().enabled = value >= 0.01f;
	}

	public void SetValue(float _value)
	{
		targetValue = Mathf.Clamp01(_value);
		calculate = true;
	}
}
