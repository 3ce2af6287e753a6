using UnityEngine;

public class StickmanAnimationController : MonoBehaviour
{
    public StickmanAnimationLimb[] animationLimbs;
    public Animator animator;

    public void ShowAllGraphics(bool show)
    {
        // Inactive children are included, so hidden limbs are toggled as well.
        foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>(true))
        {
            r.enabled = show;
        }
    }
}
