using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControllerBase : SinglentonMonoBehaviour<GameControllerBase>
{
	public GameType gameType;
	/// <summary>Zero-based; also the scene name suffix.</summary>
	public int levelID;
	public bool canUseWeapon;
	public int totalLifes;
	public StickmanPlayer stickmanPlayer;
	public RunZoneTrigger runZoneTrigger;

	int lifes;
	int totalEnemies;
	int killedEnemies;

	void Start()
	{
		SceneTransitionCanvas.instance.DisableTransition();
		lifes = totalLifes;
		CanvasManager.instance.inGameCanvas.Initialize();
		totalEnemies = FindObjectsOfType<StickmanEnemy>().Length;
		CanvasManager.instance.inGameCanvas.SetEnemiesCount(0, totalEnemies);
		CanvasManager.instance.inGameCanvas.SetLifesCount(lifes, totalLifes);
	}

	public GameType GetGameType()
	{
		return gameType;
	}

	/// <summary>
	/// When the last enemy dies the level is completed (2) and the next one unlocked.
	/// </summary>
	public void OnEnemyDeath(StickmanEnemy enemy)
	{
		killedEnemies++;
		CanvasManager.instance.inGameCanvas.SetEnemiesCount(killedEnemies, totalEnemies);
		if (killedEnemies == totalEnemies)
		{
			PlayerPrefs.SetInt(GetLevelKey(levelID), 2);
			UnlockLevel(levelID + 1);
		}
	}

	public void NextLevel()
	{
		LoadScene((gameType == GameType.parkour ? "Parkour_" : "Killer_") + (levelID + 1));
	}

	public void SkipLevel()
	{
		UnlockLevel(levelID + 1);
		NextLevel();
	}

	public void GotoMainMenu()
	{
		LoadScene("Menu");
	}

	public void RestartLevelHard()
	{
		LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Soft restart: costs a life. With no lifes left the scene is reloaded.
	/// </summary>
	public void RestartLevel()
	{
		lifes--;
		CanvasManager.instance.inGameCanvas.SetLifesCount(lifes, totalLifes);
		if (lifes > 0)
		{
			CanvasManager.instance.inGameCanvas.LevelReset();
			stickmanPlayer.LevelReset();
			// Enemies hold their weapons still until the next jump starts gameplay again.
			foreach (StickmanEnemy enemy in FindObjectsOfType<StickmanEnemy>())
			{
				enemy.playerJumped = false;
			}
			if (runZoneTrigger != null)
			{
				runZoneTrigger.LevelReset();
			}
		}
		else
		{
			RestartLevelHard();
		}
	}

	string GetLevelKey(int id)
	{
		return gameType == GameType.parkour ?
			SerializedGameData.instance.GetParkourFormat(id) :
			SerializedGameData.instance.GetKillerFormat(id);
	}

	void UnlockLevel(int id)
	{
		if (PlayerPrefs.GetInt(GetLevelKey(id), 0) == 0)
		{
			PlayerPrefs.SetInt(GetLevelKey(id), 1);
		}
	}

	void LoadScene(string sceneName)
	{
		// Handlers of this scene's objects must not fire in the next one (as MenuCanvas does).
		GameEvents.UnregisterAllEvents();
		SceneTransitionCanvas.instance.LoadScene(sceneName);
	}
}
