/*
 * Plays the game's main flow end to end and prints one numbered line per step. Run advances
 * Engine.Frame in fixed 1/30 s steps, and every step reads its result only after frames have
 * passed. Main builds the menu, opens the killer list and clicks a locked button and then the
 * first button. It then swaps in a killer level and presses jump. It waits for the enemies to hurt
 * the player, then kills each enemy with collisions sent from the player's spine limb. Last, it
 * lets the level finish and reads the saved level states and money from PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part (builds the scenes, drives the frames, delivers collisions)
/// and plays the game's main flow, printing one line a step.
/// </summary>
public static class Program
{
    /// <summary>
    /// Fixed frame length, so Run(0.5f) advances about 15 frames and Run(7) about 210.
    /// </summary>
    const float frame = 1f / 30;

    /// <summary>
    /// Checks until before each frame and stops early once it returns true; a null until runs the
    /// full duration.
    /// </summary>
    static void Run(float seconds, Func<bool> until = null)
    {
        for (float t = 0; t < seconds && (until == null || !until()); t += frame) Engine.Frame(frame);
    }

    public static void Main()
    {
        // Seeds UnityEngine.Random so that values drawn from it come out the same on every run.
        UnityEngine.Random.InitState(7);
        MenuCanvas menu = Scenes.BuildMenu();
        Run(0.1f);
        Console.WriteLine("1. Menu opened, music playing: " + SinglentonMonoBehaviour<EffectsManager>.instance.musicSource.isPlaying);

        menu.ActivateKillerLevelsGroup(true);
        Run(0.5f);
        var buttons = menu.killerButtonsGroup.group.buttons;
        string states = "";
        // Builds a string such as " 1:a 2:b …", with each entry being a one-based button number
        // and its MenuLevelButton state.
        for (int i = 0; i < buttons.Count; i++) states += " " + (i + 1) + ":" + buttons[i].GetComponent<MenuLevelButton>().state;
        Console.WriteLine("2. Killer levels:" + states);

        // Clicks the second button (index 1), then prints the active scene so the output shows
        // whether the click loaded anything.
        buttons[1].GetComponent<MenuLevelButton>().HandleClick();
        Console.WriteLine("3. Locked level 2 clicked, active scene: " + SceneManager.GetActiveScene().name);
        buttons[0].GetComponent<MenuLevelButton>().HandleClick();
        Console.WriteLine("4. Level 1 clicked, active scene: " + SceneManager.GetActiveScene().name);

        // The host unloads the menu and loads the level's scene.
        UnityEngine.Object.Destroy(menu.transform.parent.gameObject);
        // With no arguments, this builds a pistol enemy at x = 6 and a shotgun enemy at x = -6.
        Scenes.Level level = Scenes.BuildKillerLevel();
        InGameCanvasController hud = level.hud;
        Run(0.1f);
        Console.WriteLine("5. Level started: enemies " + hud.enemiesCountText.text + ", lifes " + hud.lifesCountKillerText.text);

        // Presses the jump button directly, with no pointer input going through the event system.
        hud.jumpStartButton.OnPointerDown(new PointerEventData());
        Run(0.5f);
        Console.WriteLine("6. Jump pressed: after-start controls shown: " + hud.afterStartGroup.activeSelf);

        // Runs for up to 10 s, stopping at the first frame where the health bar target falls below
        // 1; the next Run then lets the bar settle.
        Run(10, () => hud.playerHealthbar.targetValue < 1);
        Run(0.5f);
        Console.WriteLine("7. Enemies aimed and shot: player health bar " + hud.playerHealthbar.targetValue.ToString("0.00"));

        // The player's "spine1" limb is the other object in every synthetic collision below.
        GameObject playerLimb = StickmanSkeletonUtils.GetPhysicsLimb(level.player.physicsAnimationController.physicsController.physicsLimbs, "spine1").gameObject;
        foreach (StickmanEnemy enemy in level.enemies)
        {
            GameObject target = StickmanSkeletonUtils.GetPhysicsLimb(enemy.physicsAnimation.physicsController.physicsLimbs, "spine1").gameObject;
            int hits = 0;
            // Each pass sends one hit and then lets 0.2 s (about 6 frames) pass before it checks
            // the enemy's state again.
            while (enemy.stickmanEnemyState != StickmanEnemyState.dead)
            {
                // SendMessage calls OnCollisionEnter on every component of the enemy limb that has
                // it, passing a contact at the limb's position and a relative speed of 20 along x.
                target.SendMessage("OnCollisionEnter", new Collision
                {
                    gameObject = playerLimb,
                    contacts = new[] { new ContactPoint { point = target.transform.position, normal = Vector3.right } },
                    relativeVelocity = new Vector3(20, 0, 0)
                });
                hits++;
                Run(0.2f);
            }
            Console.WriteLine("8. " + enemy.name + " died after " + hits + " hits: enemies " + hud.enemiesCountText.text);
        }

        // Lets 7 s of frames pass before the saved values are read.
        Run(7);
        // Level keys are zero-based, so GetKillerFormat(1) belongs to level 2.
        // GameControllerBase.OnEnemyDeath stores 2 for level id 0 and, if the stored value was 0,
        // stores 1 for id 1; the int is cast to MenuLevelButtonState to print its name.
        Console.WriteLine("9. Level won: level 2 saved as " + (MenuLevelButtonState)PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(1)) +
            ", level 1 as " + (MenuLevelButtonState)PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(0)) +
            ", money " + SinglentonMonoBehaviour<GameData>.instance.GetFormatedMoneyText());
    }
}
