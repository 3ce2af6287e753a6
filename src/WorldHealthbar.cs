/*
 * Keeps a sprite healthbar at a fixed offset from a target each frame. It eases the bar's
 * horizontal scale toward a fraction set from outside, using SetValue for an animated change and
 * SetValueHard for an immediate one.
 */
using UnityEngine;

public class WorldHealthbar : MonoBehaviour
{
    //Tracking
    [Header("Tracking")]
    public Transform followTarget;
    public Transform healthbarBackground;
    public Vector3 followOffset;


    //Healthbar
    [Header("Healthbar")]
    public Transform t;
    public SpriteRenderer aboveSpriteRenderer;
    public SpriteRenderer belowSpriteRenderer;
    public float smoothTime = 0.3f;
    /// <summary>
    /// Both are fractions of full width: value is the one shown, targetValue the one it eases
    /// toward.
    /// </summary>
    public float value = 1f, targetValue = 1f;
    float smoothDamp;
    Vector3 startLocalScale;
    bool calculate = false;
    /// <summary>
    /// Easing stops once value is within this distance of targetValue, leaving the scale where it
    /// last was.
    /// </summary>
    public float percistence = 0.01f;
    void Awake()
    {
        t = transform;
        startLocalScale = t.localScale;
    }

    void Update()
    {
        if (calculate)
        {
            if (Mathf.Abs(targetValue - value) < percistence)
            {
                calculate = false;
            }
            else
            {
                // The smoothing time passed in is smoothTime multiplied by the frame time; only
                // the x scale changes, so the bar shrinks along its width.
                value = Mathf.SmoothDamp(value, targetValue, ref smoothDamp, smoothTime*Time.deltaTime);
                t.localScale = new Vector2(startLocalScale.x * value, startLocalScale.y);
            }
        }
        // Half the starting scale is subtracted on every axis: with a scale of (2, 0.2, 1), the
        // bar shifts by (1, 0.1, 0.5) from the offset point. The background is then placed at the
        // same position.
        t.position = followTarget.position + followOffset - startLocalScale * 0.5f;
        healthbarBackground.position = t.position;
    }
    

    public void SetValueHard(float _value)
    {
        calculate = false;
        value = _value;
        t.localScale = new Vector2(startLocalScale.x * value, startLocalScale.y);
    }

    public void ShowHealthbar(bool show)
    {
        aboveSpriteRenderer.enabled = show;
        belowSpriteRenderer.enabled = show;
    }

    public void SetValue(float _value)
    {
        // Inputs are clamped to [0, 1], so out-of-range ratios draw an empty or full bar.
        targetValue = Mathf.Clamp01(_value);
        calculate = true;
    }
}
