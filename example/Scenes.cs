/*
 * Builds the menu scene and a killer level as object trees in code, wiring each component's fields
 * the way a saved scene would. Make, Hidden, Graphic, Label and Button create child objects. Set
 * writes fields by reflection. Systems adds the objects both scenes share. Stickman builds one
 * physics limb and one animation limb per name in StickmanSkeletonUtils.skeletonLimbs, placing
 * them with limbLayout and joining them with limbParent. Enemy, WeaponPrefab and Hud build on
 * these pieces. Each builder sets the scene name before it activates the root, so components wake
 * knowing which scene they are in.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the menu and a killer level in code, as the editor's scenes would hold
/// them. Each scene is built under an inactive root and then activated, as a scene load does.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// PlayerLayer gives the weapon shoot mask 1 &lt;&lt; 8 = 256, and GroundLayer gives the
    /// grounded mask 1 &lt;&lt; 10 = 1024.
    /// </summary>
    public const int PlayerLayer = 8, EnemyLayer = 9, GroundLayer = 10;

    /// <summary>
    /// Local position of each limb, indexed like StickmanSkeletonUtils.skeletonLimbs; z becomes 0
    /// on assignment. Stickman reads one entry per limb name, so it needs at least as many entries
    /// as there are names.
    /// </summary>
    static readonly Vector2[] limbLayout =
    {
        new Vector2(0, 0.9f), new Vector2(0, 0), new Vector2(0, 0.3f), new Vector2(0, 0.6f),
        new Vector2(0.25f, 0.6f), new Vector2(0.5f, 0.6f), new Vector2(-0.25f, 0.6f), new Vector2(-0.5f, 0.6f),
        new Vector2(0.1f, -0.3f), new Vector2(0.1f, -0.6f), new Vector2(0.1f, -0.9f),
        new Vector2(-0.1f, -0.3f), new Vector2(-0.1f, -0.6f), new Vector2(-0.1f, -0.9f)
    };
    /// <summary>
    /// Index of the limb whose Rigidbody each limb's hinge connects to, with -1 for none. For
    /// example, entry 0 is 3, so limb 0 hangs from limb 3, which hangs from 2 and then from 1.
    /// </summary>
    static readonly int[] limbParent = { 3, -1, 1, 2, 3, 4, 3, 6, 1, 8, 9, 1, 11, 12 };

    /// <summary>
    /// References to the parts of a built level, handed back so the caller can drive and inspect
    /// them.
    /// </summary>
    public class Level
    {
        public GameObject root;
        public GameControllerBase controller;
        public StickmanPlayer player;
        public InGameCanvasController hud;
        public EffectsManager effects;
        /// <summary>
        /// Filled in the same order as the weapons argument of BuildKillerLevel.
        /// </summary>
        public List<StickmanEnemy> enemies = new List<StickmanEnemy>();
    }

    /// <summary>
    /// worldPositionStays is false, so the new object keeps an identity local transform under its
    /// parent; a null parent makes a root object.
    /// </summary>
    public static GameObject Make(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Make<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

    /// <summary>Sets a private [SerializeField] field, as the scene loader does.</summary>
    public static void Set(object target, string field, object value)
    {
        // Walks up the base types because GetField does not return private fields declared in a
        // base class. The most derived match is set, and if no type has the field, nothing is set.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) { f.SetValue(target, value); return; }
        }
    }

    /// <summary>
    /// Awake does not run on objects under an inactive parent, so everything built beneath stays
    /// dormant until activation. Prefab holders are never activated.
    /// </summary>
    static GameObject Hidden(string name, Transform parent)
    {
        var go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    static GameObject Graphic(string name, Transform parent, bool active = true)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>();
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent) => Make<Text>(name, parent);

    /// <summary>
    /// Builds the objects both scenes share and returns the effects manager, so BuildKillerLevel
    /// can add its particle and icon prefabs. The clips are empty AudioClips that carry only a
    /// name.
    /// </summary>
    static EffectsManager Systems(Transform root)
    {
        Make<UIFader>("UIFader", root);
        var transition = Make<SceneTransitionCanvas>("SceneTransitionCanvas", root);
        transition.transitionRoot = Graphic("transition", transition.transform);
        var effects = Make<EffectsManager>("EffectsManager", root);
        effects.musicSource = effects.gameObject.AddComponent<AudioSource>();
        effects.soundsSource = effects.gameObject.AddComponent<AudioSource>();
        // These names are the keys PlaySoundOnce compares against clip.name.
        var names = new[] { "bone-crack", "death-splat", "rifle-shot-2", "scream-1", "scream-2" };
        effects.sounds = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++) effects.sounds[i] = new AudioClip { name = names[i] };
        effects.musicSource.clip = new AudioClip { name = "menu-music" };
        // Both scream names are also in the clip list, so any name GetPlayerRandomScreamSoundName
        // returns can be played.
        effects.playerScreamSounds = new[] { "scream-1", "scream-2" };
        return effects;
    }

    /// <summary>The menu: main group, parkour and killer level lists with their buttons, fader, music and transition.</summary>
    public static MenuCanvas BuildMenu()
    {
        var root = Hidden("MenuScene", null);
        Systems(root.transform);
        // Holder for the button template; it stays inactive, so the template's own components
        // never run.
        var prefabs = Hidden("Prefabs", root.transform);
        var buttonPrefab = Make<MenuLevelButton>("LevelButton", prefabs.transform);
        buttonPrefab.completedGroup = new[] { Graphic("star", buttonPrefab.transform) };
        buttonPrefab.lockedGroup = Graphic("lock", buttonPrefab.transform);
        buttonPrefab.levelIDText = Label("id", buttonPrefab.transform);

        var menu = Make<MenuCanvas>("MenuCanvas", root.transform);
        menu.mainGroup = Graphic("mainGroup", menu.transform);
        menu.spawnClickGroup = Graphic("spawnClick", menu.transform, false);
        // Given as an empty array rather than null.
        menu.fadeExceptions = new CanvasRenderer[0];
        // The parkour list gets levelType 0 and the killer list gets 1.
        menu.parkourButtonsGroup = LevelList("ParkourLevels", menu, buttonPrefab.transform, 0);
        menu.killerButtonsGroup = LevelList("KillerLevels", menu, buttonPrefab.transform, 1);
        // The active scene is named before activation, so components waking on activation see
        // "Menu".
        SceneManager.LoadScene("Menu");
        // Activation runs Awake and OnEnable for everything beneath the root at once, as a scene
        // load does.
        root.SetActive(true);
        return menu;
    }

    static MenuLevelButtonsGroup LevelList(string name, MenuCanvas menu, Transform buttonPrefab, int levelType)
    {
        var list = Make<MenuLevelButtonsGroup>(name, menu.transform);
        list.menuCanvas = menu;
        list.buttonPrefab = buttonPrefab;
        list.buttonsCount = 8;
        list.levelType = levelType;
        list.contentRoot = Make("content", list.transform).transform;
        // 8 buttons with rawLength 4, 100×100 buttons, 10-unit gaps and 20-unit top and right
        // offsets.
        list.group = new MenuButtonSortingGroup { rawLength = 4, topOffset = 20, rightOffset = 20, buttonWidth = 100, buttonHeight = 100, gapWidth = 10, gapHeight = 10 };
        // The editor creates the buttons once, and the scene keeps them.
        list.CreateButtons();
        // The list starts hidden; Program shows the killer list through
        // menu.ActivateKillerLevelsGroup.
        list.gameObject.SetActive(false);
        return list;
    }

    /// <summary>A stickman: one limb a name of StickmanSkeletonUtils.skeletonLimbs, each a physics limb and an animation limb.</summary>
    public static StickmanPhysicsAnimation Stickman(string name, Transform parent, Vector3 position, int layer)
    {
        var root = Make(name, parent);
        root.transform.position = position;
        var controller = Make<StickmanPhysicsController>("physics", root.transform);
        // Only GroundLayer (mask 1024) is used for the grounded check.
        controller.groundedLayerMask = 1 << GroundLayer;
        controller.collisionDamageParameters.minCollisionDamageThreshold = 5;
        var animation = Make<StickmanAnimationController>("animation", root.transform);
        animation.animator = animation.gameObject.AddComponent<Animator>();
        int n = StickmanSkeletonUtils.skeletonLimbs.Length;
        controller.physicsLimbs = new StickmanPhysicsLimb[n];
        animation.animationLimbs = new StickmanAnimationLimb[n];
        for (int i = 0; i < n; i++)
        {
            string limbName = StickmanSkeletonUtils.skeletonLimbs[i];
            // Each physics limb goes on the given layer, so a weapon's shoot mask of 1 <<
            // PlayerLayer reaches only player limbs.
            var go = Make(limbName, controller.transform);
            go.layer = layer;
            go.transform.localPosition = limbLayout[i];
            go.AddComponent<SphereCollider>().radius = 0.15f;
            var limb = go.AddComponent<StickmanPhysicsLimb>();
            limb.rb = go.AddComponent<Rigidbody>();
            limb.hj = go.AddComponent<HingeJoint>();
            limb.spriteRenderer = go.AddComponent<SpriteRenderer>();
            limb.normalLimbColor = Color.white;
            // limbName and limb go through Set, and limb points at the limb's own transform.
            Set(limb, "limbName", limbName);
            Set(limb, "limb", go.transform);
            controller.physicsLimbs[i] = limb;

            // The animation limb mirrors the physics limb's name and position but has no collider
            // or body.
            var animationLimb = Make<StickmanAnimationLimb>(limbName, animation.transform);
            animationLimb.transform.localPosition = limbLayout[i];
            animationLimb.gameObject.AddComponent<SpriteRenderer>();
            Set(animationLimb, "limbName", limbName);
            Set(animationLimb, "limb", animationLimb.transform);
            animation.animationLimbs[i] = animationLimb;
        }
        // This runs as a second pass because a hinge may point to a limb built later (limb 0
        // points to 3), so every Rigidbody must exist first.
        for (int i = 0; i < n; i++)
            if (limbParent[i] >= 0) controller.physicsLimbs[i].hj.connectedBody = controller.physicsLimbs[limbParent[i]].rb;
        var physicsAnimation = root.AddComponent<StickmanPhysicsAnimation>();
        physicsAnimation.physicsController = controller;
        physicsAnimation.animationController = animation;
        return physicsAnimation;
    }

    static LineRenderer Tracer(Transform parent)
    {
        var line = Make<LineRenderer>("tracer", parent);
        line.gameObject.SetActive(false);
        return line;
    }

    /// <summary>A weapon prefab, held to the right forearm by one hinge.</summary>
    public static EnemyWeapon WeaponPrefab(string name, Transform prefabs, bool shotgun)
    {
        // The weapon hangs on a hinge limited to -20..20 degrees that breaks under a force of 500.
        var go = Make(name, prefabs);
        var rb = go.AddComponent<Rigidbody>();
        var joint = go.AddComponent<HingeJoint>();
        joint.limits = new JointLimits { min = -20, max = 20 };
        joint.breakForce = 500;
        // The shotgun uses EnemyShotgun, which is stored as an EnemyWeapon and cast back below to
        // set its extra lines.
        EnemyWeapon weapon = shotgun ? go.AddComponent<EnemyShotgun>() : go.AddComponent<EnemyWeapon>();
        weapon.rb = rb;
        weapon.limbConnectionJoint = joint;
        weapon.shootLayerMask = 1 << PlayerLayer;
        weapon.shootPoint = Make("shootPoint", go.transform).transform;
        // The shoot point sits 0.4 units along the weapon's local x.
        weapon.shootPoint.localPosition = new Vector3(0.4f, 0, 0);
        weapon.bulletLine = Tracer(go.transform);
        // The shotgun gets 4 more tracers besides bulletLine, each one an inactive LineRenderer.
        if (shotgun)
        {
            var lines = new LineRenderer[4];
            for (int i = 0; i < lines.Length; i++) lines[i] = Tracer(go.transform);
            ((EnemyShotgun)weapon).lineRenderes = lines;
        }
        // The weapon's hinge is paired with the limb named "rarm2", the same limb Enemy uses as
        // armsIKRoot.
        weapon.spawnSettings = new EnemyWeaponSpawnSettings
        {
            localPosition = new Vector3(0.1f, 0, 0),
            localRotation = Quaternion.identity,
            jointConnections = new List<WeaponJointConnection> { new WeaponJointConnection { joint = joint, limbName = "rarm2" } }
        };
        return weapon;
    }

    /// <summary>
    /// Builds a stickman on EnemyLayer and adds weapon IK with the shared weapon prefabs, a world
    /// health bar over the head and a StickmanEnemy with 100 max health.
    /// </summary>
    public static StickmanEnemy Enemy(string name, Transform parent, Vector3 position, StickmanEnemyWeaponType weaponType, EnemyWeapon[] weaponPrefabs)
    {
        var physicsAnimation = Stickman(name, parent, position, EnemyLayer);
        var go = physicsAnimation.gameObject;
        var ik = go.AddComponent<StickmanWeaponIK>();
        ik.weaponPrefabs = weaponPrefabs;
        ik.armsIKRoot = StickmanSkeletonUtils.GetPhysicsLimb(physicsAnimation.physicsController.physicsLimbs, "rarm2").transform;
        ik.physicsController = physicsAnimation.physicsController;
        ik.physicsAnimation = physicsAnimation;

        var healthbar = Make<WorldHealthbar>("healthbar", go.transform);
        // The bar follows the "head" physics limb with an offset 0.5 up.
        healthbar.followTarget = StickmanSkeletonUtils.GetPhysicsLimb(physicsAnimation.physicsController.physicsLimbs, "head").transform;
        healthbar.followOffset = new Vector3(0, 0.5f, 0);
        healthbar.aboveSpriteRenderer = healthbar.gameObject.AddComponent<SpriteRenderer>();
        // The background is a separate child of the enemy root rather than of the bar object.
        healthbar.healthbarBackground = Make("background", go.transform).transform;
        healthbar.belowSpriteRenderer = healthbar.healthbarBackground.gameObject.AddComponent<SpriteRenderer>();

        var enemy = go.AddComponent<StickmanEnemy>();
        enemy.physicsAnimation = physicsAnimation;
        enemy.stickmanWeaponIK = ik;
        enemy.healthbar = healthbar;
        enemy.maxHealth = 100;
        enemy.weaponType = weaponType;
        enemy.randomAnimationsNames = new List<string> { "enemy_idle_0", "enemy_idle_1" };
        return enemy;
    }

    /// <summary>
    /// Killer level 0 with 3 lives: the player, its HUD, and one enemy a weapon type, placed in turn
    /// 6 units right and left of the player. With no types: a pistol and a shotgun enemy.
    /// </summary>
    public static Level BuildKillerLevel(params StickmanEnemyWeaponType[] weapons)
    {
        // With no types given, the level gets one pistol enemy and one shotgun enemy.
        if (weapons.Length == 0) weapons = new[] { StickmanEnemyWeaponType.Pistol, StickmanEnemyWeaponType.Shotgun };
        var level = new Level { root = Hidden("Killer_0", null) };
        Transform root = level.root.transform;
        level.effects = Systems(root);
        var prefabs = Hidden("Prefabs", root);
        // SummonParticle<DustParticle> finds this prefab by its component.
        level.effects.particlePrefabs = new[] { Make<DustParticle>("dust", prefabs.transform).gameObject };
        // SummonFloatingIcon looks these prefabs up by object name, so these names are the keys
        // callers must pass.
        level.effects.floatingIconPrefabs = new[]
        {
            Make<FloatingInGameNotification>("EnemyDeathIcon", prefabs.transform),
            Make<FloatingInGameNotification>("WeaponLoseIcon", prefabs.transform)
        };
        // The three prefabs are handed to every enemy's weapon IK in this order.
        var weaponPrefabs = new[]
        {
            WeaponPrefab("Pistol", prefabs.transform, false),
            WeaponPrefab("Rifle", prefabs.transform, false),
            WeaponPrefab("Shotgun", prefabs.transform, true)
        };

        // With levelID 0, GetLevelKey uses GetKillerFormat(0) and NextLevel loads "Killer_1". Each
        // soft restart costs one of the 3 lives.
        var controller = level.controller = Make<GameControllerBase>("GameController", root);
        controller.gameType = GameType.killer;
        controller.levelID = 0;
        controller.totalLifes = 3;

        var physicsAnimation = Stickman("Player", root, Vector3.zero, PlayerLayer);
        var player = level.player = physicsAnimation.gameObject.AddComponent<StickmanPlayer>();
        player.physicsAnimationController = physicsAnimation;
        player.playerWeaponSystem = Make<PlayerWeaponSystem>("weaponSystem", player.transform);
        player.playerWeaponSystem.weapon = Hidden("playerWeapon", player.playerWeaponSystem.transform);
        player.playerWeaponSystem.rotationSpeed = 90;
        player.playerWeaponUseDelay = 2;
        player.motionStartType = StickmanMotionStartType.jump_from_position;
        player.physicsTorque = 10;
        player.jumpForce = 100;
        player.jumpDirection = new Vector3(0, 1, 0);
        // The player's max health is 1000, ten times an enemy's 100.
        player.maxHealth = 1000;
        controller.stickmanPlayer = player;

        var trigger = controller.runZoneTrigger = Make<RunZoneTrigger>("RunZone", root);
        trigger.startAngle = 45;
        trigger.minAngle = 10;
        trigger.maxAngle = 80;
        trigger.rotationSpeed = 90;

        // GameControllerBase.Start reaches this HUD through CanvasManager.instance.inGameCanvas.
        level.hud = Hud(root);
        var canvasManager = Make<CanvasManager>("CanvasManager", root);
        canvasManager.inGameCanvas = level.hud;
        canvasManager.stuntShopManager = level.hud.stuntsManager;

        // Even indexes go to x = 6 and odd ones to x = -6, so three weapons give positions 6, -6,
        // 6.
        for (int i = 0; i < weapons.Length; i++)
            level.enemies.Add(Enemy("Enemy" + i, root, new Vector3(i % 2 == 0 ? 6 : -6, 0, 0), weapons[i], weaponPrefabs));
        // The scene name matches levelID 0, and RestartLevelHard reloads by the active scene's
        // name.
        SceneManager.LoadScene("Killer_0");
        level.root.SetActive(true);
        return level;
    }

    /// <summary>
    /// Adds a CustomButton subtype together with an Image, so the button has a graphic.
    /// </summary>
    static T Button<T>(string name, Transform parent) where T : CustomButton
    {
        var button = Make<T>(name, parent);
        button.gameObject.AddComponent<Image>();
        return button;
    }

    /// <summary>The in-game HUD, with every object InGameCanvasController refers to.</summary>
    static InGameCanvasController Hud(Transform root)
    {
        var hud = Make<InGameCanvasController>("InGameCanvas", root);
        Transform t = hud.transform;
        hud.fadeExceptions = new CanvasRenderer[0];
        hud.beforeStartGroup = Graphic("beforeStart", t);
        // The after-start controls start hidden; Program reads afterStartGroup.activeSelf after
        // pressing jump.
        hud.afterStartGroup = Graphic("afterStart", t, false);
        hud.jumpDirectionChooseGroup = Graphic("jumpDirection", t, false);
        hud.playerWeaponGroup = Graphic("playerWeaponGroup", t, false);
        hud.ungrabButton = Graphic("ungrab", t, false);
        hud.gameMenuRoot = Graphic("gameMenu", t, false);
        hud.infoBarGroup = Graphic("infoBar", t);
        hud.killerInfoBarLayoutGroup = Graphic("killerInfo", t);
        hud.parkourInfoBarLayoutGroup = Graphic("parkourInfo", t);
        hud.playerWeaponActivationGroup = Graphic("weaponActivation", t);
        hud.notificationBarRoot = Graphic("notificationBar", t, false);
        hud.notificationBarText = Label("notificationText", hud.notificationBarRoot.transform);
        hud.enemiesCountText = Label("enemies", t);
        hud.lifesCountKillerText = Label("lifesKiller", t);
        hud.lifesCountParkourText = Label("lifesParkour", t);
        hud.moneyText = Label("money", t);
        hud.weaponLockedNotification = Label("weaponLocked", t);
        hud.weaponLockedNotification.gameObject.SetActive(false);
        hud.playerWeaponUseImage = Make<Image>("weaponUse", t);

        hud.weaponRotateLeftButton = Button<CustomButton>("weaponLeft", hud.playerWeaponGroup.transform);
        hud.weaponRotateRightButton = Button<CustomButton>("weaponRight", hud.playerWeaponGroup.transform);
        hud.leftJumpDirectionButton = Button<CustomButton>("jumpLeft", hud.jumpDirectionChooseGroup.transform);
        hud.rightJumpDirectionButton = Button<CustomButton>("jumpRight", hud.jumpDirectionChooseGroup.transform);
        hud.leftRotationButton = Button<InGameRotationButton>("rotateLeft", hud.afterStartGroup.transform);
        // Left rotation gets direction 1 and right rotation gets -1.
        hud.leftRotationButton.direction = 1;
        hud.rightRotationButton = Button<InGameRotationButton>("rotateRight", hud.afterStartGroup.transform);
        hud.rightRotationButton.direction = -1;
        hud.runStartButton = Button<RunStartButton>("runStart", t);
        hud.runStartButton.gameObject.SetActive(false);
        // The jump button sits under beforeStart and starts inactive; Program still calls
        // OnPointerDown on it directly.
        hud.jumpStartButton = Button<JumpStartButton>("jumpStart", hud.beforeStartGroup.transform);
        hud.jumpStartButton.gameObject.SetActive(false);

        hud.gameInfoBar = Make<GameInfoBar>("gameInfoBar", hud.infoBarGroup.transform);
        hud.gameInfoBar.animator = hud.gameInfoBar.gameObject.AddComponent<Animator>();
        hud.playerHealthbar = Make<UIHealthbar>("healthbar", hud.infoBarGroup.transform);
        hud.playerHealthbar.healthbarStrip = Make<Image>("strip", hud.playerHealthbar.transform).rectTransform;
        hud.playerHealthbar.healthbarStrip.sizeDelta = new Vector2(200, 20);

        hud.randomCoinsRect = Make<RandomCoins>("randomCoins", t);
        // The coins range from 10 to 50.
        hud.randomCoinsRect.minCoins = 10;
        hud.randomCoinsRect.maxCoins = 50;
        hud.randomCoinsRect.coinsText = Label("coins", hud.randomCoinsRect.transform);
        hud.randomCoinsRect.gameObject.SetActive(false);

        // The stunt shop hangs under the level root, not under the HUD, and CanvasManager refers
        // to it too.
        var shop = hud.stuntsManager = Make<StuntShopManager>("StuntShop", root);
        var stunts = new[] { "backflip", "frontflip", "split" };
        shop.stuntCells = new StuntCell[stunts.Length];
        hud.inGameStuntButtons = new InGameStuntButton[stunts.Length];
        // Each stunt gets a shop cell and a HUD button at the same index. The cell icon is (40 +
        // 10i)×40 and rotated 15i degrees, so i = 2 gives 60×40 at 30°.
        for (int i = 0; i < stunts.Length; i++)
        {
            var cell = shop.stuntCells[i] = Make<StuntCell>("cell" + i, shop.transform);
            cell.currentCellStunt = stunts[i];
            cell.iconRect = Make<Image>("icon", cell.transform).rectTransform;
            cell.iconRect.sizeDelta = new Vector2(40 + 10 * i, 40);
            cell.iconRect.rotation = Quaternion.Euler(0, 0, 15 * i);
            var button = hud.inGameStuntButtons[i] = Button<InGameStuntButton>("stunt" + i, hud.afterStartGroup.transform);
            button.stuntIconImage = Make<Image>("icon", button.transform);
            button.stuntIconImageRect = button.stuntIconImage.rectTransform;
        }
        return hud;
    }
}
