/*
 * Checks the main menu, its level lists and scene loading, and standalone UI widgets: outfit bars,
 * outfit button sorting, the fader and world-space health bars. Menus come from Scenes.BuildMenu.
 * Widgets are assembled by hand under an inactive root that is switched on only after every field
 * is set. Level progress lives in PlayerPrefs keys named by mode and level index, which tests
 * write before a list or click reads them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndInterfaceTests : HostTest
{
    static string Scene => SceneManager.GetActiveScene().name;

    static MenuLevelButton Button(MenuLevelButtonsGroup list, int index) => list.group.buttons[index].GetComponent<MenuLevelButton>();

    /// <summary>
    /// Finds the first T among the children of the member's parent, that is, an object built
    /// alongside it. The [0] index throws if there is none.
    /// </summary>
    static T InScene<T>(Component member) => member.transform.parent.GetComponentsInChildren<T>()[0];

    static GameObject Child(string name, GameObject parent) => Scenes.Make(name, parent?.transform);

    /// <summary>
    /// Compares both axes with a 0.01 tolerance.
    /// </summary>
    static void Near(float x, float y, Vector2 actual)
    {
        Assert.Equal(x, actual.x, 0.01);
        Assert.Equal(y, actual.y, 0.01);
    }

    [Fact]
    public void MainMenuOpens()
    {
        // The base constructor resets only once, so each pass resets again before building a menu
        // with the flag set. The spawn-click hint shows only while the flag is 0.
        foreach (int shown in new[] { 0, 1 })
        {
            Engine.Reset();
            PlayerPrefs.SetInt("showed-menu-spawn-click", shown);
            MenuCanvas menu = Scenes.BuildMenu();
            Run(Frame);
            Assert.True(InScene<EffectsManager>(menu).musicSource.isPlaying);
            Assert.Equal(shown == 0, menu.spawnClickGroup.activeSelf);
            Assert.False(InScene<SceneTransitionCanvas>(menu).transitionRoot.activeSelf);
        }
    }

    [Fact]
    public void LevelList()
    {
        MenuCanvas menu = Scenes.BuildMenu();
        Run(Frame);
        // A stored 2 marks a level completed and 1 unlocked. The parkour key belongs to another
        // series and leaves this list untouched. The menu itself writes 1 to killer_level_0, so
        // the first level is open.
        PlayerPrefs.SetInt("killer_level_1", 2);
        PlayerPrefs.SetInt("killer_level_2", 1);
        PlayerPrefs.SetInt("parkour_level_3", 2);
        menu.ActivateKillerLevelsGroup(true);
        // At 0.15 s the main group is still visible mid-fade. By 0.45 s it is off with alpha 0,
        // and the list is shown.
        Run(0.15f);
        Assert.True(menu.mainGroup.activeSelf);
        Run(0.3f);
        var list = menu.killerButtonsGroup;
        // Buttons sit on a 110-unit grid, four per row, from (70, −70). Index 2 is row 0, column
        // 2, so x = 70 + 2 × 110 = 290. Index 5 is row 1, column 1, at (180, −180).
        Near(70, -70, list.group.buttons[0].anchoredPosition);
        Near(290, -70, list.group.buttons[2].anchoredPosition);
        Near(180, -180, list.group.buttons[5].anchoredPosition);
        var locked = MenuLevelButtonState.locked;
        Assert.Equal(new[] { MenuLevelButtonState.unlocked, MenuLevelButtonState.completed, MenuLevelButtonState.unlocked, locked, locked, locked, locked, locked },
            list.group.buttons.Select(b => b.GetComponent<MenuLevelButton>().state));
        Assert.Equal(1, PlayerPrefs.GetInt("killer_level_0"));
        Assert.True(Button(list, 1).completedGroup[0].activeSelf && !Button(list, 1).lockedGroup.activeSelf);
        Assert.True(Button(list, 3).lockedGroup.activeSelf && !Button(list, 0).lockedGroup.activeSelf);
        Assert.False(menu.mainGroup.activeSelf);
        Assert.Equal(0, menu.mainGroup.GetComponent<CanvasRenderer>().GetAlpha());
        Assert.True(list.gameObject.activeSelf);

        menu.ActivateKillerLevelsGroup(false);
        Run(0.5f);
        Assert.True(menu.mainGroup.activeSelf);
        Assert.Equal(1, menu.mainGroup.GetComponent<CanvasRenderer>().GetAlpha());
        Assert.False(list.gameObject.activeSelf);
    }

    [Fact]
    public void RecreatedLevelButtonsReplaceTheOldOnes()
    {
        var list = Scenes.BuildMenu().killerButtonsGroup;
        // A second CreateButtons leaves 8 children, not 16, and the last label reads "8", one
        // above index 7.
        list.CreateButtons();
        Assert.Equal(8, list.contentRoot.childCount);
        Assert.Equal("8", Button(list, 7).levelIDText.text);
    }

    [Fact]
    public void OpenLevel()
    {
        MenuCanvas menu = Scenes.BuildMenu();
        Run(Frame);
        PlayerPrefs.SetInt("killer_level_1", 1);
        PlayerPrefs.SetInt("parkour_level_2", 2);
        // killer_level_2 is unset, so its button keeps the menu. A value of 1 opens Killer_1, and
        // a completed parkour level (2) still opens Parkour_2.
        Button(menu.killerButtonsGroup, 2).HandleClick();
        Assert.Equal("Menu", Scene);
        Button(menu.killerButtonsGroup, 1).HandleClick();
        Assert.Equal("Killer_1", Scene);
        Button(menu.parkourButtonsGroup, 2).HandleClick();
        Assert.Equal("Parkour_2", Scene);
    }

    [Fact]
    public void MenuExtras()
    {
        MenuCanvas menu = Scenes.BuildMenu();
        Run(Frame);
        menu.RestartMenu();
        Assert.Equal("Menu", Scene);
        Assert.True(InScene<SceneTransitionCanvas>(menu).transitionRoot.activeSelf);

        // OpenMoreGames writes its target to standard output. The finally block restores
        // Console.Out, so a failure cannot leave later tests writing into the StringWriter.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { menu.OpenMoreGames(); }
        finally { Console.SetOut(console); }
        Assert.Equal("http://play.google.com/store/apps/dev?id=DEVELOPER_ID", output.ToString().Trim());
    }

    [Fact]
    public void OutfitDisplays()
    {
        GameObject root = Child("Outfit", null);
        // While the root is inactive, component startup waits until SetActive(true), when every
        // field is wired.
        root.SetActive(false);
        var bar = Child("bar", root).AddComponent<OutfitBarPropertyDisplayer>();
        Image image = Child("value", bar.gameObject).AddComponent<Image>();
        bar.propertyValueRect = image.rectTransform;
        bar.propertyValueRect.sizeDelta = new Vector2(200, 10);
        var sorter = Child("sorter", root).AddComponent<OutfitButtonsSorter>();
        sorter.groups = new[]
        {
            new OutfitButtonSortingGroup { root = Child("hats", root), rawLength = 3, buttonWidth = 10, buttonHeight = 10 },
            new OutfitButtonSortingGroup { root = Child("shirts", root), rawLength = 2, topOffset = 50, rightOffset = 100, buttonWidth = 20, buttonHeight = 30, gapWidth = 5, gapHeight = 5 }
        }.ToList();
        var buttons = sorter.groups.Select(g => Child("item", g.root).AddComponent<OutfitItemButton>()).ToArray();
        for (int i = 0; i < 2; i++) buttons[i].sortingGroupRoot = sorter.groups[i].root;
        root.SetActive(true);

        // In continuous mode the value scales the 200 width: 0.47 × 200 = 94. In integer mode with
        // 5 separations, 0.47 × 5 = 2.35 becomes 2 steps, and 2/5 × 200 = 80.
        bar.SetPropertyValue(0.47f);
        Near(94, 10, bar.propertyValueRect.sizeDelta);
        bar.mode = OutfitBarPropertyDisplayer.FloatPropertyDrawerMode.integer;
        bar.separationsAmount = 5;
        bar.SetPropertyValue(0.47f);
        Near(80, 10, bar.propertyValueRect.sizeDelta);
        bar.ShowProperty(false);
        Assert.False(image.enabled);
        bar.ShowProperty(true);
        Assert.True(image.enabled);

        // A button goes to the group whose root matches its sortingGroupRoot. For hats, index 1 is
        // column 1: x = 10 + 10/2 = 15, y = −5. For shirts, index 3 is row 1, column 1: x = 100 +
        // 25 + 10 = 135, y = −(50 + 35 + 15) = −100.
        sorter.SetSortedPosition(1, buttons[0]);
        Near(15, -5, buttons[0].GetComponent<RectTransform>().anchoredPosition);
        sorter.SetSortedPosition(3, buttons[1]);
        Near(135, -100, buttons[1].GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void UIFading()
    {
        GameObject root = Child("Canvas", null);
        root.SetActive(false);
        var fader = Child("UIFader", root).AddComponent<UIFader>();
        GameObject group = Child("group", root);
        CanvasRenderer faded = Child("a", group).AddComponent<Image>().canvasRenderer;
        CanvasRenderer kept = Child("b", group).AddComponent<Image>().canvasRenderer;
        root.SetActive(true);

        // At timeScale 0.5, 0.3 s of Run should carry a 0.3 s Fade only about halfway. By 0.7 s
        // the faded renderer is at 0 and the excepted one keeps 1. Reaching 0 deactivates the
        // group.
        Time.timeScale = 0.5f;
        fader.Fade(new FadeSettings { fadeGroupRoot = group, startAlpha = 1, endAlpha = 0, fadeTime = 0.3f, fadeExceptions = new[] { kept } });
        Run(0.3f);
        Assert.InRange(faded.GetAlpha(), 0.4f, 0.6f);
        Assert.True(group.activeSelf);
        Run(0.4f);
        Assert.Equal(0, faded.GetAlpha());
        Assert.Equal(1, kept.GetAlpha());
        Assert.False(group.activeSelf);
        // activateRoot lets a fade-in turn the group back on.
        fader.Fade(new FadeSettings { fadeGroupRoot = group, startAlpha = 0, endAlpha = 1, fadeTime = 0.3f, activateRoot = true });
        Run(0.7f);
        Assert.Equal(1, faded.GetAlpha());
        Assert.True(group.activeSelf);

        // With canFade false the request is ignored, so alpha and active state stay.
        fader.canFade = false;
        fader.Fade(new FadeSettings { fadeGroupRoot = group, startAlpha = 1, endAlpha = 0, fadeTime = 0.3f });
        Run(0.5f);
        Assert.Equal(1, faded.GetAlpha());
        Assert.True(group.activeSelf);

        Time.timeScale = 0;
        // FadeNative still finishes at timeScale 0: the group is active at 0.4 s and off by 0.6 s.
        // StopFade below cancels one before the deactivation.
        fader.FadeNative(group, 1, 0, 0.5f, false);
        Run(0.4f);
        Assert.True(group.activeSelf);
        Run(0.2f);
        Assert.False(group.activeSelf);
        group.SetActive(true);
        fader.FadeNative(group, 1, 0, 0.5f, false);
        fader.StopFade();
        Run(1);
        Assert.True(group.activeSelf);
        fader.FadeNative(group, 0, 1, 0.5f, true);
        Run(0.6f);
        // The product checks that both the renderer alpha and the image colour alpha end at 1.
        Assert.Equal(1, faded.GetAlpha() * faded.GetComponent<Image>().color.a);
    }

    [Fact]
    public void WorldHealthBar()
    {
        WorldHealthbar healthbar = Scenes.BuildKillerLevel(StickmanEnemyWeaponType.Pistol).enemies[0].healthbar;
        healthbar.followTarget.position = new Vector3(1, 2, 0);
        Run(Frame);
        // Target (1, 2, 0), plus 0.5 up, minus 0.5 on every axis, gives (0.5, 2, −0.5) for both
        // the bar and its background.
        Vector3 expected = new Vector3(1, 2.5f, 0) - Vector3.one * 0.5f;
        Assert.Equal(expected, healthbar.transform.position);
        Assert.Equal(expected, healthbar.healthbarBackground.position);

        // SetValueHard applies 1.5 unclamped. SetValue clamps 2 to 1 and −1 to 0, animating to
        // within 0.011 by 0.3 s.
        healthbar.SetValueHard(1.5f);
        Assert.Equal(1.5f, healthbar.transform.localScale.x);
        healthbar.SetValue(2);
        Run(0.3f);
        Assert.Equal(1, healthbar.transform.localScale.x, 0.011);
        healthbar.SetValue(-1);
        Run(0.3f);
        Assert.Equal(0, healthbar.transform.localScale.x, 0.011);

        // ShowHealthbar switches both sprite renderers together.
        healthbar.ShowHealthbar(false);
        Assert.False(healthbar.aboveSpriteRenderer.enabled || healthbar.belowSpriteRenderer.enabled);
        healthbar.ShowHealthbar(true);
        Assert.True(healthbar.aboveSpriteRenderer.enabled && healthbar.belowSpriteRenderer.enabled);
    }
}
