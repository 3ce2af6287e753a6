using UnityEngine;

public class GameInfoBar : MonoBehaviour
{
	public Animator animator;

	public void PlayLifesReductionAnimation()
	{
		// Needs an animator state named lifes_reduction, which Animator.Play selects by name.
		animator.Play("lifes_reduction");
	}
}
