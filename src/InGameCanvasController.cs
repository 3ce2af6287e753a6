/*
 * Runs the in-game HUD. Each frame it turns held rotation, weapon-rotation and jump-direction
 * buttons into signed directions for the player, the weapon system and the run zone, and it
 * refills the weapon cooldown image. Initialize shows the start button that matches the player's
 * motion start type and picks the killer or parkour info bar. On its first call it also registers
 * OnStartMotion and OnStartGameplay with GameEvents; these fade beforeStartGroup out and
 * afterStartGroup in. Almost every show or hide goes through FadeAlpha and the shared UIFader, and
 * two coroutine fields make the notification bar and the weapon-locked notice ignore new requests
 * while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class InGameCanvasController : MonoBehaviour
{
	public RunStartInputType runStartInputType;
	/// <summary>
	/// UpdateStuntsValues reads stuntsManager.stuntCells at the same index as inGameStuntButtons,
	/// so stuntCells needs at least as many entries as that array.
	/// </summary>
	public StuntShopManager stuntsManager;
	public InGameStuntButton[] inGameStuntButtons;

	public GameObject afterStartGroup;
	public GameObject beforeStartGroup;
	public GameObject jumpDirectionChooseGroup;
	public GameObject playerWeaponGroup;

	public CustomButton weaponRotateLeftButton;
	public CustomButton weaponRotateRightButton;

	public RunStartButton runStartButton;
	public JumpStartButton jumpStartButton;

	public GameObject ungrabButton;

	[Header("GameMenu")]
	public GameObject gameMenuRoot;
	
	[Header("InfoBar")]
	public GameInfoBar gameInfoBar;
	public GameObject infoBarGroup;
	public UIHealthbar playerHealthbar;
	public Text enemiesCountText;
	public Text lifesCountKillerText;
	public Text lifesCountParkourText;
	public GameObject killerInfoBarLayoutGroup;
	public GameObject parkourInfoBarLayoutGroup;
	public Text moneyText;
	
	[Header("TorqueInput")]
	public InGameRotationButton leftRotationButton;
	public InGameRotationButton rightRotationButton;

	[Header("JumpDirection")]
	public CustomButton leftJumpDirectionButton;
	public CustomButton rightJumpDirectionButton;

	[Header("PlayerWeapon")]
	public Image playerWeaponUseImage;
	public GameObject playerWeaponActivationGroup;
	public Text weaponLockedNotification;
	private Coroutine weaponLockedCoroutine;
	/// <summary>
	/// Starts at -float.MaxValue, so the first ActivatePlayerWeapon passes the delay check and
	/// Update leaves the cooldown image alone until the weapon group is first hidden.
	/// </summary>
	private float lastPlayerWeaponUseTime = -float.MaxValue;

	[Header("NotificationBar")]
	public Text notificationBarText;
	public GameObject notificationBarRoot;

	[Header("RandomCoins")]
	public RandomCoins randomCoinsRect;

	[Header("FadeSettings")]
	public CanvasRenderer[] fadeExceptions;

	/// <summary>
	/// Set by OnStartGameplay; Restart ignores calls that come within 0.5 s of it.
	/// </summary>
	float gamePlayStartTime;

	/// <summary>
	/// LevelReset calls Initialize again, and this flag keeps the event handlers from being
	/// registered a second time.
	/// </summary>
	bool initialized = false;

	/// <summary>
	/// Non-null from the moment a notice appears until its fade-out ends; ShowNotificationBar drops
	/// new text for that whole span.
	/// </summary>
	private Coroutine notificationBarShowCoroutine;

	/// <summary>
	/// Fades a UI group in (true) or out (false). With no root it fades beforeStartGroup, and with
	/// no exceptions it uses this canvas's fadeExceptions. Fading in takes
	/// UIFader.standartFadeInTime, fading out takes UIFader.standartFadeOutTime, and the root is
	/// activated only when fading in.
	/// </summary>
	public void FadeAlpha(bool inOrOut, GameObject targetRoot = null, CanvasRenderer[] exceptions = null)
	{
		SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings()
		{
			fadeGroupRoot = targetRoot == null ? beforeStartGroup : targetRoot,
			startAlpha = inOrOut ? 0f : 1f,
			endAlpha = inOrOut ? 1f : 0f,
			fadeTime = inOrOut ? UIFader.standartFadeInTime : UIFader.standartFadeOutTime,
			fadeExceptions = exceptions != null ? exceptions : fadeExceptions,
            activateRoot = inOrOut });
	}

	void Update ()
	{
		// Each held rotation button adds its own direction. If the two directions sum to zero, for
		// example -1 and 1, no torque is sent that frame.
		int directValue = leftRotationButton.isPressed ?
			leftRotationButton.direction :
			0;
		directValue += 
			rightRotationButton.isPressed ?
			rightRotationButton.direction : 0;
		if (directValue != 0)
		{
			GameControllerBase.instance.stickmanPlayer.ApplyPhysicsTorque(directValue);		
		}

		// The result is -1, 0 or 1 and is written every frame, 0 included, so the weapon system
		// sees 0 as soon as both buttons are released.
		int weaponRotationDirection = 
			(weaponRotateLeftButton.customButtonState == CustomButton.CustomButtonState.pressed ? -1 : 0) + 
			(weaponRotateRightButton.customButtonState == CustomButton.CustomButtonState.pressed ? 1 : 0);
		StickmanPlayer.instance.playerWeaponSystem.rotationDirection = weaponRotationDirection;	

		// Works the same way as the weapon direction, but the value reaches the run zone only when
		// it is nonzero.
		int jumpDirectionValue = 
			(leftJumpDirectionButton.customButtonState == CustomButton.CustomButtonState.pressed ? -1 : 0) + 
			(rightJumpDirectionButton.customButtonState == CustomButton.CustomButtonState.pressed ? 1 : 0);
		if (jumpDirectionValue != 0)
		{
			GameControllerBase.instance.runZoneTrigger.GetJumpDirectionRotation(jumpDirectionValue);		
		}

		// The fill is the elapsed fraction of the delay. With a 2 s delay, 0.5 s after the weapon
		// group closed it is 0.25. Outside that window the image keeps the last value written.
		if (Time.time <= lastPlayerWeaponUseTime + GameControllerBase.instance.stickmanPlayer.playerWeaponUseDelay)
		{
			playerWeaponUseImage.fillAmount = (Time.time - lastPlayerWeaponUseTime) / GameControllerBase.instance.stickmanPlayer.playerWeaponUseDelay;
		}
	}

	public void UpdateMoneyText()
	{
		moneyText.text = SinglentonMonoBehaviour<GameData>.instance.GetFormatedMoneyText();
	}
	
	public void Initialize()
	{
		// Only the button for the current start type is activated, and neither is deactivated
		// here. Any other start type changes nothing.
		switch (GameControllerBase.instance.stickmanPlayer.motionStartType )
		{
			case StickmanMotionStartType.jump_from_position:
				jumpStartButton.gameObject.SetActive(true);
				jumpStartButton.Initialize();
				break;	
			case StickmanMotionStartType.run:
				runStartButton.gameObject.SetActive(true);
				break;
		}

		switch (GameControllerBase.instance.GetGameType())
		{
			case GameType.parkour:
				killerInfoBarLayoutGroup.SetActive(false);
				parkourInfoBarLayoutGroup.SetActive(true);
				break;
			case GameType.killer:
				killerInfoBarLayoutGroup.SetActive(true);
				parkourInfoBarLayoutGroup.SetActive(false);
				break;
		}

		// Registration happens on the first call only. The info bar and start-button setup above
		// runs on every call.
		if (!initialized)
		{
			GameEvents.RegisterEvent(GameEvent.on_start_motion, new GameAction(OnStartMotion));
			GameEvents.RegisterEvent(GameEvent.on_start_gameplay,new GameAction(OnStartGameplay));
		}

		initialized = true;

		UpdateMoneyText();
	}

	public void ShowPlayerWeaponActivation(bool show)
	{
		playerWeaponActivationGroup.SetActive(show);
	}

	public void ShowEnemiesCount(bool show)
	{
		enemiesCountText.gameObject.SetActive(show);
	}

	public void SetEnemiesCount(int enemies, int totalEnemies)
	{
		enemiesCountText.text = enemies + "/" + totalEnemies;
	}

	public void SendJumpInput()
	{
		if (GameControllerBase.instance.runZoneTrigger != null)
		{
			GameControllerBase.instance.runZoneTrigger.GetJumpInput();
		}
	}

	/// <summary>
	/// Calls the exit and then the up handlers with null event data on both buttons, which clears
	/// their held state as if the pointer had left and been released.
	/// </summary>
	public void ResetWeaponRotationButtonStates()
	{
		weaponRotateRightButton.OnPointerExit(null);
		weaponRotateRightButton.OnPointerUp(null);
		weaponRotateLeftButton.OnPointerExit(null);
		weaponRotateLeftButton.OnPointerUp(null);
	}

	public void PlayerWeaponMenuClick()
	{
		ShowNotificationBar("\"Player weapons\" system still WorkInProgress,\n it will be released beta v0.2.", 3f);
	}

	public void CustomItemsMenuClick()
	{
		ShowNotificationBar("\"Custom items\" system still WorkInProgress,\n it will be released beta v0.4.", 3f);
	}

	public void ShowNotificationBar(string text, float timeDelay)
	{
		// A request that comes while another notice is active is dropped, not queued.
		if (notificationBarShowCoroutine == null)
		{
			notificationBarText.text = text;
			FadeAlpha(true, notificationBarRoot, null);
			notificationBarShowCoroutine = StartCoroutine(notificationBarShow(true, text, timeDelay));
		}
	}

	private IEnumerator notificationBarShow(bool show, string text, float timeDelay)
	{
		// Keeps the bar up for timeDelay seconds, then starts the fade-out.
		yield return new WaitForSeconds(timeDelay);
		FadeAlpha(false, notificationBarRoot, null);
		// Waits out the fade-out before another notice may start.
		yield return new WaitForSeconds(UIFader.standartFadeOutTime);
		notificationBarShowCoroutine = null;
	}

	public void UpdateStuntsValues()
	{
		for (int i = 0; i < inGameStuntButtons.Length; i++)
		{
			inGameStuntButtons[i].SetStunt(stuntsManager.stuntCells[i].currentCellStunt);
		}
	}

	public void HandleUngrabButtonClick()
	{
		GameControllerBase.instance.stickmanPlayer.physicsAnimationController.physicsController.Ungrab(false);
	}

	public void GotoMainMenu()
	{
		GameControllerBase.instance.GotoMainMenu();
	}

	public void ExitMenu()
	{
		FadeAlpha(false, gameMenuRoot);
	}

	/// <summary>
	/// Passing false does nothing; the menu is faded out only through ExitMenu.
	/// </summary>
	public void ActivateInGameMenu(bool activate)
	{
		if (activate)
		{
			FadeAlpha(true, gameMenuRoot);
		}
	}

	public void SkipLevel()
	{
		GameControllerBase.instance.SkipLevel();
	}

	public void ShowUngrabButton(bool show)
	{
		FadeAlpha(show, ungrabButton);
	}

	/// <summary>
	/// Stores the gameplay start time for the Restart gate. A run start also fades the run button
	/// out, and the jump-direction chooser is faded out only if it is active.
	/// </summary>
	void OnStartGameplay()
	{
		gamePlayStartTime = Time.time;

		if (GameControllerBase.instance.stickmanPlayer.motionStartType == StickmanMotionStartType.run)
		{
			FadeAlpha(false, runStartButton.gameObject);
		}
		
		FadeAlpha(true, afterStartGroup);

		if (jumpDirectionChooseGroup != null && jumpDirectionChooseGroup.activeSelf)
		{
			FadeAlpha(false, jumpDirectionChooseGroup);
		}
	}

	/// <summary>
	/// Comes before OnStartGameplay. For a run start it opens the jump-direction chooser that
	/// OnStartGameplay later closes.
	/// </summary>
	void OnStartMotion()
	{
		FadeAlpha(false, beforeStartGroup);

		if (GameControllerBase.instance.stickmanPlayer.motionStartType == StickmanMotionStartType.run)
		{
			FadeAlpha(true, jumpDirectionChooseGroup);
		}
	}

	/// <summary>
	/// Writes only to the text of the current game type; any other type leaves both texts
	/// unchanged.
	/// </summary>
	public void SetLifesCount(int current, int total)
	{
		if (GameControllerBase.instance.GetGameType() == GameType.parkour)
		{
			lifesCountParkourText.text = current + "/" + total;
		}
		else if (GameControllerBase.instance.GetGameType() == GameType.killer)
		{
			lifesCountKillerText.text = current + "/" + total;

		}
	}

	public void SetHealthBarValue(float value)
	{
		playerHealthbar.SetValue(value);
	}

	public void NextLevel()
	{
		GameControllerBase.instance.NextLevel();
	}

	public void RestartHard()
	{
		GameControllerBase.instance.RestartLevelHard();
	}

	/// <summary>
	/// Restart is ignored for 0.5 s after gameplay starts. With a start at 10.0, a call at 10.4
	/// does nothing and one at 10.6 restarts. RestartHard has no such gate.
	/// </summary>
	public void Restart()
	{
		if (Time.time > gamePlayStartTime + 0.5f)
		{
			GameControllerBase.instance.RestartLevel();
		}
	}

	/// <summary>
	/// Restores the pre-start layout, then calls Initialize again to reactivate the right start
	/// button and info bar. The start buttons are reset, and the jump-direction buttons are
	/// released so Update stops sending a direction. The lives-reduction animation plays last.
	/// </summary>
	public void LevelReset()
	{
		FadeAlpha(true, beforeStartGroup);
		FadeAlpha(false, afterStartGroup);
		Initialize();

		jumpStartButton.LevelReset();
		runStartButton.LevelReset();		

		if (GameControllerBase.instance.stickmanPlayer.motionStartType == StickmanMotionStartType.run)
		{
			runStartButton.gameObject.SetActive(true);
			FadeAlpha(true, runStartButton.gameObject);
		}

		leftJumpDirectionButton.OnPointerExit(null);
		leftJumpDirectionButton.OnPointerUp(null);
		rightJumpDirectionButton.OnPointerExit(null);
		rightJumpDirectionButton.OnPointerUp(null);

		gameInfoBar.PlayLifesReductionAnimation();
	}

	/// <summary>
	/// Swaps afterStartGroup and the weapon group, and first sets both rotation buttons'
	/// customButtonState to none.
	/// </summary>
	public void ShowPlayerWeaponGroup(bool show)
	{
		leftRotationButton.customButtonState = CustomButton.CustomButtonState.none;
		rightRotationButton.customButtonState = CustomButton.CustomButtonState.none;

		FadeAlpha(!show, afterStartGroup);
		FadeAlpha(show, playerWeaponGroup);

		// Hiding the group starts the weapon cooldown, so the use delay is counted from when the
		// weapon group closes.
		if (!show)
		{
			lastPlayerWeaponUseTime = Time.time;
		}
	}

	public void GetRandomCoinsReward()
	{

		// The first callback fades the coins rect in and calls GetCoinsValue; the second callback
		// is empty.
		SinglentonMonoBehaviour<AdManager>.instance.ShowRewardedVideo(()=>
		{
			FadeCoinsRandomAlpha(true);
			randomCoinsRect.GetCoinsValue();
		},()=>
		{
			
		},
		"coinsReward");
	}

	public void FadeCoinsRandomAlpha(bool show)
	{
		FadeAlpha(show, randomCoinsRect.gameObject);
	}

	public void DeactivatePlayerWeapon()
	{
		GameControllerBase.instance.stickmanPlayer.playerWeaponSystem.DeactivatePlayerWeapon();
	}

	public void ActivatePlayerWeapon()
	{
		// When weapons are allowed, the weapon activates only after playerWeaponUseDelay has
		// passed since the group was last hidden. Otherwise a locked notice is shown.
		if (GameControllerBase.instance.canUseWeapon)
		{
			if (Time.time > lastPlayerWeaponUseTime + GameControllerBase.instance.stickmanPlayer.playerWeaponUseDelay)
			{
				GameControllerBase.instance.stickmanPlayer.playerWeaponSystem.ActivatePlayerWeapon();
			}
		}
		else
		{
			if (weaponLockedCoroutine == null)
			{
				// A levelID below 15 gets the unlock-level text; higher levels get the generic
				// can't-use text. The guard keeps a second notice from starting while one is up.
				if (GameControllerBase.instance.levelID < 15)
				{
					weaponLockedNotification.text = "<size=20>Unlocks at</size>\nLevel 16";
				}
				else
				{
					weaponLockedNotification.text = "Can't use\nweapon";
				}
				
				weaponLockedCoroutine = StartCoroutine(runWeaponLockedNotification());
			}
		}
	}

	/// <summary>
	/// Shows the notice for 2 s and then starts its fade-out. The field is cleared right away
	/// without waiting for the fade, so the next notice may begin as this one fades.
	/// </summary>
	IEnumerator runWeaponLockedNotification()
	{
		FadeAlpha(true, weaponLockedNotification.gameObject);
		yield return new WaitForSeconds(2f);
		FadeAlpha(false, weaponLockedNotification.gameObject);
		weaponLockedCoroutine = null;
	}

	void Start ()
	{
	}
}
