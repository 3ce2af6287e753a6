/*
 * Drives a freshly built killer level through its in-game HUD controller and checks what the
 * player sees and how the stickman responds. Each test calls Open first, which stores the level
 * that the Hud and Limbs shortcuts read, so those shortcuts only work after it. Input is given by
 * calling pointer handlers and HUD methods directly with one shared event object. Time advances
 * only through Run, so every assertion is tied to an amount of simulated time. The base class
 * seeds randomness, which keeps the coin rewards repeatable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelFlowAndHudTests : HostTest
{
    /// <summary>
    /// One event object is shared by every simulated press, release, enter and exit.
    /// </summary>
    static readonly PointerEventData Tap = new PointerEventData();
    /// <summary>
    /// Set by Open and null before it.
    /// </summary>
    Scenes.Level level;
    InGameCanvasController Hud => level.hud;
    /// <summary>
    /// InGameMenu treats element 0 as the head, and Ungrab attaches its joint to element 5.
    /// </summary>
    StickmanPhysicsLimb[] Limbs => level.player.physicsAnimationController.physicsController.physicsLimbs;

    /// <summary>
    /// Game type, start mode and maxHealth are applied before any frame runs. The raised maxHealth
    /// lets the multi-second runs below lower the health fraction without emptying it. The 0.1 s
    /// run lets start-up code settle before assertions.
    /// </summary>
    void Open(StickmanMotionStartType start = StickmanMotionStartType.jump_from_position, GameType type = GameType.killer)
    {
        level = Scenes.BuildKillerLevel();
        level.controller.gameType = type;
        level.player.motionStartType = start;
        level.player.maxHealth = 1e5f;
        Run(0.1f);
    }

    /// <summary>
    /// A jump start shows the jump button and the killer info bar, and a run start shows the run
    /// button and the parkour info bar. Health stays full for three seconds before start. After a
    /// run start the direction chooser opens, and only a jump input moves on to the after-start
    /// group. A jump start goes there at once. Three further seconds of play are expected to cost
    /// health.
    /// </summary>
    [Theory]
    [InlineData(GameType.killer, StickmanMotionStartType.jump_from_position)]
    [InlineData(GameType.parkour, StickmanMotionStartType.run)]
    public void StartLevel(GameType type, StickmanMotionStartType start)
    {
        Open(start, type);
        Assert.False(SceneTransitionCanvas.instance.transitionRoot.activeSelf);
        bool run = start == StickmanMotionStartType.run;
        Assert.Equal(!run, Hud.jumpStartButton.gameObject.activeSelf);
        Assert.Equal(run, Hud.runStartButton.gameObject.activeSelf);
        Assert.Equal(!run, Hud.killerInfoBarLayoutGroup.activeSelf);
        Assert.Equal(run, Hud.parkourInfoBarLayoutGroup.activeSelf);
        Run(3);
        Assert.Equal(1f, Hud.playerHealthbar.targetValue);

        (run ? (CustomButton)Hud.runStartButton : Hud.jumpStartButton).OnPointerDown(Tap);
        Run(0.5f);
        Assert.False(Hud.beforeStartGroup.activeSelf);
        Assert.Equal(run, Hud.jumpDirectionChooseGroup.activeSelf);
        Assert.Equal(!run, Hud.afterStartGroup.activeSelf);
        if (run)
        {
            Run(3);
            Assert.Equal(1f, Hud.playerHealthbar.targetValue);
            Hud.SendJumpInput();
            Run(0.5f);
            Assert.True(Hud.afterStartGroup.activeSelf);
            Assert.False(Hud.jumpDirectionChooseGroup.activeSelf);
            Assert.False(Hud.runStartButton.gameObject.activeSelf);
        }
        Run(3);
        Assert.True(Hud.playerHealthbar.targetValue < 1);
    }

    [Fact]
    public void Steer()
    {
        Open(StickmanMotionStartType.run);
        Hud.runStartButton.OnPointerDown(Tap);
        RunZoneTrigger trigger = level.controller.runZoneTrigger;
        Hud.rightJumpDirectionButton.OnPointerDown(Tap);
        Run(0.2f);
        // After 0.2 s of holding right, the angle is expected near 63. A further second leaves it
        // capped at 80.
        Assert.Equal(63, trigger.currentAngle, 0.1f);
        Run(1);
        Assert.Equal(80, trigger.currentAngle);
        Hud.rightJumpDirectionButton.OnPointerUp(Tap);
        Hud.leftJumpDirectionButton.OnPointerDown(Tap);
        Run(1);
        // Holding left for a second brings the angle down to its lower bound of 10, which the jump
        // below uses.
        Assert.Equal(10, trigger.currentAngle);
        Hud.leftJumpDirectionButton.OnPointerUp(Tap);

        Hud.SendJumpInput();
        // Expected momentum per limb is the unit right vector turned by the chosen 10°, times 100
        // and the fixed timestep. The check multiplies velocity by mass, so every limb should get
        // the same momentum, not the same speed. Vector3 == is Unity's approximate comparison.
        Vector3 jump = Quaternion.Euler(0, 0, 10) * Vector3.right * 100 * Time.fixedDeltaTime;
        Assert.All(Limbs, limb => Assert.True(limb.rb.velocity * limb.rb.mass == jump));

        Hud.leftRotationButton.OnPointerDown(Tap);
        Run(Frame);
        // Holding left rotation gives each limb z angular momentum of 10 × fixed timestep.
        // Entering the right button while left is held leaves this unchanged, and exiting left
        // brings the spin to zero.
        Assert.All(Limbs, limb => Assert.Equal(10 * Time.fixedDeltaTime, limb.rb.angularVelocity.z * limb.rb.mass, 4));
        Hud.rightRotationButton.OnPointerEnter(Tap);
        Run(0.5f);
        Assert.All(Limbs, limb => Assert.Equal(10 * Time.fixedDeltaTime, limb.rb.angularVelocity.z * limb.rb.mass, 4));
        Hud.leftRotationButton.OnPointerExit(Tap);
        Run(Frame);
        Assert.All(Limbs, limb => Assert.Equal(0, limb.rb.angularVelocity.z, 4));

        // Without canUseWeapon, ActivatePlayerWeapon refuses, as the PlayerWeapon test shows.
        level.controller.canUseWeapon = true;
        Hud.ActivatePlayerWeapon();
        Transform weapon = level.player.playerWeaponSystem.weapon.transform;
        Hud.weaponRotateRightButton.OnPointerDown(Tap);
        Run(0.5f);
        Assert.Equal(1, level.player.playerWeaponSystem.rotationDirection);
        Assert.InRange(weapon.rotation.eulerAngles.z, 40, 46);
        Hud.weaponRotateRightButton.OnPointerUp(Tap);
        Hud.weaponRotateLeftButton.OnPointerDown(Tap);
        Run(1);
        Assert.Equal(-1, level.player.playerWeaponSystem.rotationDirection);
        // eulerAngles reports z in 0..360, so 314–320 is −46 to −40, the mirror of the 40–46
        // reached by turning right.
        Assert.InRange(weapon.rotation.eulerAngles.z, 314, 320);
    }

    [Fact]
    public void InfoBar()
    {
        Open();
        // SetLifesCount writes only to the text for the current game type. The killer text keeps
        // 2/3, the parkour text keeps 1/3, and the rayGun call changes neither.
        Hud.SetEnemiesCount(1, 2);
        Assert.Equal("1/2", Hud.enemiesCountText.text);
        Hud.SetLifesCount(2, 3);
        level.controller.gameType = GameType.parkour;
        Hud.SetLifesCount(1, 3);
        level.controller.gameType = GameType.rayGun;
        Hud.SetLifesCount(0, 3);
        Assert.Equal("2/3", Hud.lifesCountKillerText.text);
        Assert.Equal("1/3", Hud.lifesCountParkourText.text);

        // A full strip is 200 wide. One frame after the target becomes 0.5, the width lies
        // strictly between full and half. After a second it settles near 100, and the height stays
        // 20.
        RectTransform strip = Hud.playerHealthbar.healthbarStrip;
        Hud.SetHealthBarValue(0.5f);
        Run(Frame);
        Assert.InRange(strip.sizeDelta.x, 100.5f, 199.5f);
        Run(1);
        Assert.InRange(strip.sizeDelta.x, 99, 102);
        Assert.Equal(20, strip.sizeDelta.y);
        // Targets are clamped to 0..1, so 2 becomes 1 and −1 becomes 0.
        Hud.SetHealthBarValue(2);
        Assert.Equal(1, Hud.playerHealthbar.targetValue);
        Hud.SetHealthBarValue(-1);
        Assert.Equal(0, Hud.playerHealthbar.targetValue);
        // The strip image stays enabled until the animation actually reaches zero, and animating
        // back up enables it again. SetValueHard re-enables it at once, without a frame.
        Assert.True(strip.GetComponent<Image>().enabled);
        Run(1);
        Assert.False(strip.GetComponent<Image>().enabled);
        Hud.SetHealthBarValue(1);
        Run(1);
        Assert.True(strip.GetComponent<Image>().enabled);
        Hud.SetHealthBarValue(0);
        Run(1);
        Hud.playerHealthbar.SetValueHard(0.5f);
        Assert.True(strip.GetComponent<Image>().enabled);

        SinglentonMonoBehaviour<GameData>.instance.AddMoney(12500);
        Hud.UpdateMoneyText();
        // The amount is shown with a space as thousands separator.
        Assert.Equal("12 500", Hud.moneyText.text);
    }

    [Fact]
    public void NoticesShowOneAtATime()
    {
        // A notice keeps its text while later clicks arrive. The clicks at 1 s and 3.1 s leave
        // "Player weapons" in place, and the bar is hidden by 3.4 s. Only a click after that shows
        // "Custom items".
        Open();
        Hud.PlayerWeaponMenuClick();
        Run(1);
        Hud.CustomItemsMenuClick();
        Run(2.1f);
        Hud.CustomItemsMenuClick();
        Assert.True(Hud.notificationBarRoot.activeSelf);
        Assert.Contains("Player weapons", Hud.notificationBarText.text);
        Run(0.3f);
        Assert.False(Hud.notificationBarRoot.activeSelf);
        Hud.CustomItemsMenuClick();
        Run(0.3f);
        Assert.True(Hud.notificationBarRoot.activeSelf);
        Assert.Contains("Custom items", Hud.notificationBarText.text);
    }

    [Fact]
    public void Stunts()
    {
        Open();
        Hud.UpdateStuntsValues();
        StuntCell[] cells = Hud.stuntsManager.stuntCells;
        // Each HUD stunt button mirrors the stunt of the cell with the same index. Setting an icon
        // copies the sprite and that cell's icon size and is expected to leave the icon turned 30°
        // about z.
        for (int i = 0; i < cells.Length; i++) Assert.Equal(cells[i].currentCellStunt, Hud.inGameStuntButtons[i].currentStunt);
        InGameStuntButton button = Hud.inGameStuntButtons[2];
        var sprite = new Sprite();
        button.SetStuntIcon(sprite);
        Assert.Same(sprite, button.stuntIconImage.sprite);
        Assert.Equal(cells[2].iconRect.sizeDelta, button.stuntIconImage.rectTransform.sizeDelta);
        Assert.Equal(30, button.stuntIconImage.rectTransform.rotation.eulerAngles.z, 2);
        Hud.inGameStuntButtons[1].OnPointerDown(Tap);
        Assert.Equal("frontflip", level.player.physicsAnimationController.animationController.animator.currentState);
    }

    [Fact]
    public void InGameMenu()
    {
        Open();
        Hud.ActivateInGameMenu(true);
        Run(0.3f);
        Assert.True(Hud.gameMenuRoot.activeSelf);
        Hud.ExitMenu();
        Run(0.4f);
        Assert.False(Hud.gameMenuRoot.activeSelf);

        GameObject transition = SceneTransitionCanvas.instance.transitionRoot;
        Transform head = Limbs[0].transform;
        Vector3 headStart = head.position;
        // Starting and moving the head up one unit gives the restart something to undo.
        Hud.jumpStartButton.OnPointerDown(Tap);
        head.position += Vector3.up;
        // The counter still reads 3/3 right after the first Restart. Only after the later Restart
        // and 0.3 s does it read 2/3, with the pre-start HUD back, the head at its start, every
        // limb at rest and the transition hidden.
        Hud.Restart();
        Assert.Equal("3/3", Hud.lifesCountKillerText.text);
        Run(0.6f);
        Hud.Restart();
        Run(0.3f);
        Assert.Equal("2/3", Hud.lifesCountKillerText.text);
        Assert.True(Hud.beforeStartGroup.activeSelf);
        Assert.False(Hud.afterStartGroup.activeSelf);
        Assert.True(head.position == headStart);
        Assert.All(Limbs, limb => Assert.True(limb.rb.velocity == Vector3.zero));
        Assert.False(transition.activeSelf);
        Run(3);
        Assert.Equal(1f, Hud.playerHealthbar.targetValue);
        Hud.jumpStartButton.OnPointerDown(Tap);
        Run(3);
        Assert.True(Hud.playerHealthbar.targetValue < 1);
        // Two Restart calls in one frame after damage leave 0/3 and show the scene transition.
        Hud.Restart();
        Hud.Restart();
        Assert.Equal("0/3", Hud.lifesCountKillerText.text);
        Assert.True(transition.activeSelf);

        // NextLevel and SkipLevel load Killer_1, GotoMainMenu loads Menu, and RestartHard reloads
        // the active scene. SkipLevel also stores 1 under killer_level_1.
        Hud.NextLevel();
        Assert.Equal("Killer_1", SceneManager.GetActiveScene().name);
        Hud.GotoMainMenu();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Hud.RestartHard();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Hud.SkipLevel();
        Assert.Equal(1, PlayerPrefs.GetInt("killer_level_1"));
        Assert.Equal("Killer_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PlayerWeapon()
    {
        Open();
        Text message = Hud.weaponLockedNotification;
        GameObject weapon = level.player.playerWeaponSystem.weapon;
        level.controller.levelID = 14;
        Hud.ActivatePlayerWeapon();
        // At levelID 15 the locked notice names level 16, one above the ID, and hides within 2.5
        // s. The next call at the same ID shows "Can't use weapon" instead, and the weapon stays
        // off.
        level.controller.levelID = 15;
        Hud.ActivatePlayerWeapon();
        Assert.Equal("<size=20>Unlocks at</size>\nLevel 16", message.text);
        Run(2.5f);
        Assert.False(message.gameObject.activeSelf);
        Hud.ActivatePlayerWeapon();
        Assert.Equal("Can't use\nweapon", message.text);
        Assert.False(weapon.activeSelf);

        level.controller.canUseWeapon = true;
        Hud.ActivatePlayerWeapon();
        Run(0.3f);
        Assert.True(weapon.activeSelf);
        Assert.True(Hud.playerWeaponGroup.activeSelf);
        // After deactivation the use image refills. Between 0.5 s and 1 s its fill rises by at
        // least 0.2 and stays at most 0.6. Activation is refused during the refill and succeeds
        // after a further 1.1 s.
        Hud.DeactivatePlayerWeapon();
        Run(0.5f);
        float fill = Hud.playerWeaponUseImage.fillAmount;
        Run(0.5f);
        Assert.InRange(Hud.playerWeaponUseImage.fillAmount, fill + 0.2f, 0.6f);
        Hud.ActivatePlayerWeapon();
        Assert.False(weapon.activeSelf);
        Run(1.1f);
        Hud.ActivatePlayerWeapon();
        Assert.True(weapon.activeSelf);
    }

    [Fact]
    public void CoinsReward()
    {
        Open();
        SinglentonMonoBehaviour<GameData>.instance.AddMoney(100);
        int money = 100;
        // Each reward text is "+" followed by 10..50. The money text must equal 100 plus their
        // sum, which is at most 600, so no separator appears.
        for (int i = 0; i < 10; i++)
        {
            Hud.GetRandomCoinsReward();
            string shown = Hud.randomCoinsRect.coinsText.text;
            Assert.StartsWith("+", shown);
            int coins = int.Parse(shown.Substring(1));
            Assert.InRange(coins, 10, 50);
            money += coins;
        }
        Assert.Equal(money.ToString(), Hud.moneyText.text);
        Run(0.3f);
        Assert.True(Hud.randomCoinsRect.gameObject.activeSelf);
    }

    [Fact]
    public void Ungrab()
    {
        Open();
        StickmanPhysicsController physics = level.player.physicsAnimationController.physicsController;
        // A hinge joint on limb 5, registered in grabJoints, stands in the place of a grab.
        HingeJoint joint = Limbs[5].gameObject.AddComponent<HingeJoint>();
        physics.grabJoints.Add(joint);
        Hud.ShowUngrabButton(true);
        Run(0.3f);
        Hud.HandleUngrabButtonClick();
        Run(0.4f);
        // Unity's == reports a destroyed object as null, which Assert.Null would not see.
        Assert.True(joint == null);
        Assert.Empty(physics.grabJoints);
        Assert.False(Hud.ungrabButton.activeSelf);
    }
}
