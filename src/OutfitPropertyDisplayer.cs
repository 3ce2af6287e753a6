using UnityEngine;

/// <summary>
/// Each subclass names one property and can show it or set its value.
/// </summary>
public abstract class OutfitPropertyDisplayer : MonoBehaviour
{
	public abstract string PropertyName();
	public abstract void ShowProperty(bool show);
	public abstract void SetPropertyValue(float value);
}
