using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransitionCanvas : SinglentonMonoBehaviour<SceneTransitionCanvas>
{
	public GameObject transitionRoot;

	public void DisableTransition()
	{
		// An auto-created instance has no root.
		if (transitionRoot != null)
		{
			transitionRoot.SetActive(false);
		}
	}

	public void LoadScene(string sceneName)
	{
		if (transitionRoot != null)
		{
			// The transition is shown before the load so it covers the switch. It is skipped when
			// there is no root.
			transitionRoot.SetActive(true);
		}
		SceneManager.LoadScene(sceneName);
	}
}
