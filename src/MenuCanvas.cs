/*
 * Main-menu controller. On Start it plays music, shows the spawn-click hint while its saved flag
 * is still 0, and ends the scene transition. The level-group methods fade mainGroup and one level
 * group in opposite directions and then refresh that group's button states. Level clicks come in
 * through MenuLevelButtonsGroup to HandleButtonClick, which stops fades, slow motion, events and
 * coroutines before loading the level's scene. Its FadeAlpha always uses 0.3 s and this canvas's
 * exceptions, and falls back to this GameObject when no target is given.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class MenuCanvas : MonoBehaviour
{
	public GameObject mainGroup;
	public MenuLevelButtonsGroup parkourButtonsGroup;
	public MenuLevelButtonsGroup killerButtonsGroup;
	public GameObject spawnClickGroup;

	[Header("FadeSettings")]
	public CanvasRenderer[] fadeExceptions;

	public void FadeAlpha(bool inOrOut, GameObject targetGo = null)
	{
		SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings()
		{
			fadeGroupRoot = targetGo == null ? gameObject : targetGo,
			startAlpha = inOrOut ? 0f : 1f,
			endAlpha = inOrOut ? 1f : 0f,
			fadeTime = 0.3f,
			fadeExceptions = fadeExceptions,
			activateRoot = inOrOut
		});
	}

	void Start()
	{
		
		SinglentonMonoBehaviour<EffectsManager>.instance.PlayMusic();

		// A missing key reads as 0, so the hint shows until something stores a nonzero value.
		if (PlayerPrefs.GetInt("showed-menu-spawn-click", 0) == 0)
		{
			spawnClickGroup.SetActive(true);
		}
		SceneTransitionCanvas.instance.DisableTransition();
	}

	public void OpenMoreGames()
	{
		URIOpener.OpenURI("http://play.google.com/store/apps/dev?id=DEVELOPER_ID");
	}

	public void ActivateParkourLevelsGroup(bool activate)
	{
		FadeAlpha(!activate, mainGroup);
		FadeAlpha(activate, parkourButtonsGroup.gameObject);
		parkourButtonsGroup.UpdateButtonStates();

	}
	
	public void ActivateKillerLevelsGroup(bool activate)
	{
		FadeAlpha(!activate, mainGroup);	
		FadeAlpha(activate, killerButtonsGroup.gameObject);
		killerButtonsGroup.UpdateButtonStates();
	}

	/// <summary>
	/// Reloads the active scene through the transition canvas.
	/// </summary>
	public void RestartMenu()
	{
		SceneTransitionCanvas.instance.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Type 0 loads a parkour scene and type 1 a killer scene; other types do nothing. A saved
	/// value of 0 blocks the load, while 1 or 2 passes. Ids are zero-based, so the button labelled
	/// 3 has id 2 and loads "Parkour_2".
	/// </summary>
	public void HandleButtonClick(int id, int type)
	{
		if (type == 0)
		{
			if (PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(id), 0) > 0)
			{
				SinglentonMonoBehaviour<UIFader>.instance.StopFade();
				SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
				GameEvents.UnregisterAllEvents();
				SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
				SceneTransitionCanvas.instance.LoadScene("Parkour_" + id);
			}
		}
		
		if (type == 1)
		{
			if (PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(id), 0) > 0)
			{
				SinglentonMonoBehaviour<UIFader>.instance.StopFade();
				SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
				GameEvents.UnregisterAllEvents();
				SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
				SceneTransitionCanvas.instance.LoadScene("Killer_" + id);
			}
		}
	}
}
