/*
 * Runs the GamePlay scene from typed commands without a scene file. The constructor builds and
 * wires every object under an inactive root, then activates it. Execute parses a line and either
 * loads a level or hands the words to Run, which clicks the matching button or feeds input and
 * then steps frames through Wait. Wait advances the engine in fixed 0.05 s frames, and after each
 * frame PlayClips fires the animation-event actions that attack and take-down triggers scheduled.
 * The static Current holds the live scene, and every frame loop stops once Current changes. Status
 * reports the outcome of each command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the GamePlay scene from the game's own classes, wired as the scene
/// would wire them (art is a blank placeholder), and runs its frames on a player's commands.
/// </summary>
public class GamePlayScene
{
    /// <summary>
    /// Length of one simulated frame in seconds, so one second of game time is 20 frames; Wait,
    /// Drag and Execute all step in this unit.
    /// </summary>
    public const float FrameTime = 0.05f;
    /// <summary>
    /// Help text returned whenever a line is empty or not understood; it lists what Run and Execute
    /// accept.
    /// </summary>
    public const string Commands = "start, action, f, jump, combat, weapon N (0-4), next, pick, sneak, takedown, pause, resume, sound, replay, home, double, yes, no, move H V, look DX DY, level N, wait S";
    const string IntroStory = "Take the sword, open the box, beat the guard.";

    /// <summary>
    /// The scene now playing, set by OnSceneLoaded on every load; loops compare against it so that
    /// work on a replaced instance stops.
    /// </summary>
    public static GamePlayScene Current;
    /// <summary>
    /// Guards the sceneLoaded subscription so that repeated Load calls add the handler once; two
    /// handlers would build two scenes per load.
    /// </summary>
    static bool registered;

    public GameSceneController controller;
    public HudController hud;
    public PlayerController player;
    public HeroCtrl hero;
    public AnimationEventReceiver events;
    public ShipEnemy enemy;
    public Level[] levels;
    public BaggerBehaviour[] baggers = new BaggerBehaviour[2];
    public PickWeapon swordPickup;
    public CivilianBehaviour[] civilians = new CivilianBehaviour[2];
    public PointsManager points;
    public LevelCompleteHandler levelComplete;
    public AdsManager ads;
    public Greyman.OffScreenIndicator indicators;
    public Transform cameraTransform;
    public Text storyText;
    /// <summary>
    /// Joystick axes set by "move"; they persist across frames until the next "move", but Wait
    /// passes them on only while the joystick is shown.
    /// </summary>
    public float joystickH, joystickV;

    /// <summary>
    /// Maps a typed command to every button bound to it, in creation order; "replay" and "home"
    /// each have three buttons, one per panel.
    /// </summary>
    Dictionary<string, List<Button>> buttons = new Dictionary<string, List<Button>>();
    /// <summary>
    /// Pending animation events, keyed by the absolute Time.time at which they become due, not by
    /// their delay.
    /// </summary>
    List<KeyValuePair<float, Action>> clipEvents = new List<KeyValuePair<float, Action>>();

    /// <summary>
    /// The main menu's choice of level: sets Globals.currentLevelNumber and loads GamePlay.
    /// </summary>
    public static void Load(int level)
    {
        // Subscribing lazily on the first load means OnSceneLoaded sees every GamePlay load from
        // then on.
        if (!registered)
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            registered = true;
        }
        Globals.currentLevelNumber = level;
        SceneManager.LoadScene("GamePlay");
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Any scene other than GamePlay leaves Current null, so later commands report that no
        // scene is loaded until "level N" is typed.
        Current = scene.name == "GamePlay" ? new GamePlayScene() : null;
        if (Current == null)
            Console.WriteLine(scene.name + " is not in this project: the scene stays empty. Type 'level N' to play level N.");
    }

    /// <summary>
    /// Runs one typed command and returns the status line, or the list of commands.
    /// </summary>
    public static string Execute(string line)
    {
        // Lower-casing and dropping empty entries lets "  Level   1 " match the same way as "level
        // 1".
        string[] w = line.Trim().ToLowerInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Captured so that a load caused by this command, whether by "level N" or by a button, can
        // be detected afterwards.
        GamePlayScene before = Current;
        // Only levels 1 and 2 exist, since the constructor builds two; "level 3" falls through to
        // Run, fails to match any button and returns the command list.
        if (w.Length == 2 && w[0] == "level" && int.TryParse(w[1], out int level) && level >= 1 && level <= 2)
            Load(level);
        else if (w.Length == 0 || Current == null || !Current.Run(w))
            return w.Length == 0 || Current != null ? "Commands: " + Commands : "No scene is loaded. Type 'level N' (1-2).";
        // Covers a load that left no GamePlay scene in Current.
        if (Current == null)
            return "(empty scene)";
        // A newly loaded scene runs its first frame, as the engine does right after a load.
        if (Current != before)
            Current.Wait(FrameTime);
        // Every accepted command ends with the status line of the scene that is current
        // afterwards.
        return Current.Status();
    }

    /// <summary>
    /// Returns false when the words are not a known command or its arguments fail to parse, and
    /// true when the command was handled or refused.
    /// </summary>
    bool Run(string[] w)
    {
        float a = 0, b = 0;
        // Parsed once for "move" and "look"; it is true only for exactly three words with two
        // invariant-culture numbers, so "move 1" is rejected and "move 0.5 -1" gives a=0.5, b=-1.
        bool numbers = w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
        switch (w[0])
        {
            case "action":
                // The action button has no listeners of its own, so the press is made through the
                // HUD, and only if that button is shown.
                if (!Shown(buttons["action"][0]))
                    return Refuse("action");
                // Holding for 0.5 s (10 frames) between press and release gives the game a held
                // state to notice before the release.
                hud.ActionClick(true);
                Wait(0.5f);
                hud.ActionClick(false);
                break;
            case "f":
                // Same 0.5 s hold as "action", but through the keyboard input instead of the
                // button.
                Input.PressKey(KeyCode.F);
                Wait(0.5f);
                Input.ReleaseKey(KeyCode.F);
                break;
            case "move":
                if (!numbers)
                    return false;
                joystickH = a;
                joystickV = b;
                break;
            case "look":
                if (!numbers)
                    return false;
                // Drag already steps its own frames, so this returns at once instead of adding the
                // extra frame at the end of Run.
                Drag(a, b);
                return true;
            case "wait":
                // Takes exactly one number; "wait 2" steps 40 frames.
                if (w.Length != 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a))
                    return false;
                Wait(a);
                return true;
            case "yes":
            case "no":
                // FindObjectsOfType returns only active objects, so the inactive dialog template
                // under Prefabs is never picked; with several popups open, only the first one
                // found is answered.
                DialogBox[] popups = UnityEngine.Object.FindObjectsOfType<DialogBox>();
                if (popups.Length == 0 || !Click(w[0] == "yes" ? popups[0].positiveButton : popups[0].negativeButton))
                    return Refuse(w[0]);
                break;
            default:
                // Rejoining the words lets multi-word commands such as "weapon 3" match their
                // dictionary key.
                string command = string.Join(" ", w);
                if (!buttons.ContainsKey(command))
                    return false;
                // Find(Shown) picks the first shown button for the command, so "replay" clicks
                // whichever of the pause, fail or complete panels is open.
                if (!Click(buttons[command].Find(Shown)))
                    return Refuse(command);
                // A click that loaded a new scene leaves this instance dead; Execute then runs the
                // new scene's first frame instead.
                if (Current != this)
                    return true;
                break;
        }
        // One extra frame lets the game react to the click or input before Status is read.
        Wait(FrameTime);
        return true;
    }

    /// <summary>
    /// Prints the reason and still reports the command as handled, so Execute shows the status line
    /// rather than the help text.
    /// </summary>
    bool Refuse(string command)
    {
        Console.WriteLine("The '" + command + "' button is not shown.");
        return true;
    }

    static bool Shown(Button button)
    {
        // The implicit bool check on the Button also catches destroyed buttons. A button counts as
        // pressable only if its whole parent chain is active and it is interactable.
        return button && button.gameObject.activeInHierarchy && button.interactable;
    }

    static bool Click(Button button)
    {
        if (!Shown(button))
            return false;
        button.onClick.Invoke();
        return true;
    }

    /// <summary>
    /// Lets the time pass frame by frame. The joystick only reports while it is shown.
    /// </summary>
    public void Wait(float seconds)
    {
        // The frame count is rounded, so 0.5 s gives 10 frames and 0.02 s gives none; the loop
        // also ends early once another scene has replaced this one.
        for (int i = 0; i < Math.Round(seconds / FrameTime) && Current == this; i++)
        {
            // The axes are set again before every frame, so hiding the joystick zeroes movement at
            // once even while joystickH/V keep their values.
            bool stick = hud.joyStick.activeInHierarchy;
            ETCInput.SetAxes(stick ? joystickH : 0, stick ? joystickV : 0);
            EngineHost.Frame(FrameTime);
            // Runs after the engine frame so that triggers set during the frame are seen and due
            // events fire in the same step.
            PlayClips();
        }
    }

    /// <summary>
    /// A finger on the right of the screen, dragged by (dx, dy) pixels over a few frames.
    /// </summary>
    void Drag(float dx, float dy)
    {
        // The drag starts at three quarters of the screen width and mid-height, on the right half
        // where camera look input is taken.
        Vector2 start = new Vector2(Screen.width * 0.75f, Screen.height * 0.5f);
        // Seven frames: Began at the start point, Moved at 20% to 100% of the offset, and Ended at
        // the full offset. For dx=100 the x offsets are 0, 20, 40, 60, 80, 100, 100.
        for (int i = 0; i <= 6 && Current == this; i++)
        {
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == 6 ? TouchPhase.Ended : TouchPhase.Moved;
            Input.SetTouches(new Touch { position = start + new Vector2(dx, dy) * (Math.Min(i, 5) / 5f), phase = phase });
            Wait(FrameTime);
        }
    }

    /// <summary>
    /// What the animation clips would do: an attack or take-down trigger plays the current
    /// weapon's clip, whose events call AnimationEventReceiver and PlayerController.
    /// </summary>
    void PlayClips()
    {
        // The triggers are read with GetBool and reset at once, so each attack schedules its clip
        // events only once, however many frames pass before the next check.
        Animator anim = hero.a;
        if (anim.GetBool("Attack1") || anim.GetBool("Attack2"))
        {
            bool left = anim.GetBool("secondPunch");
            anim.ResetTrigger("Attack1");
            anim.ResetTrigger("Attack2");
            anim.ResetTrigger("secondPunch");
            // A weaponless base state overrides the held weapon, so the punch clips play even if
            // weaponState still names a weapon.
            HeroCtrl.WeaponState weapon = hero.baseState == HeroCtrl.BaseState.WeaponLess ? HeroCtrl.WeaponState.None : hero.weaponState;
            // The secondPunch trigger chooses the left arm; without it the right arm strikes.
            if (weapon == HeroCtrl.WeaponState.None && left)
            {
                At(0.1f, events.EnableLeftArmCollider);
                At(0.3f, events.DisableLeftArmCollider);
            }
            else if (weapon == HeroCtrl.WeaponState.None)
            {
                At(0.1f, events.EnableRightArmCollider);
                At(0.3f, events.DisableRightArmCollider);
            }
            else if (weapon == HeroCtrl.WeaponState.Sword)
            {
                // The sword collider stays on longer than the arm colliders: from 0.1 s to 0.4 s,
                // against 0.1 s to 0.3 s.
                At(0.1f, events.EnableSwordCollider);
                At(0.4f, events.DisableSwordCollider);
            }
            else if (weapon == HeroCtrl.WeaponState.Bow)
                At(0.2f, player.InstantiateBow);
            else
                At(0.1f, () => player.InstantiateRifleBullet(weapon == HeroCtrl.WeaponState.Rifle ? 1 : 2));
        }
        if (anim.GetBool("isTakeDown"))
        {
            anim.ResetTrigger("isTakeDown");
            // The knife appears at 0.2 s and its reverse animation starts at 0.6 s after the
            // take-down trigger.
            At(0.2f, events.EnableKnife);
            At(0.6f, events.StartReverseKnifeAnim);
        }
        // The loop walks a copy, so actions that schedule new events don't disturb it. The 1e-4
        // slack lets an event fire in the frame where the summed 0.05 s steps land a hair short of
        // its due time. Removing an event before invoking it makes each event fire once.
        foreach (KeyValuePair<float, Action> e in clipEvents.ToArray())
            if (Time.time + 1e-4f >= e.Key && clipEvents.Remove(e))
                e.Value();
    }

    /// <summary>
    /// Stores an absolute due time: scheduling with delay 0.1 at t=1.00 makes the event due when
    /// Time.time reaches 1.10.
    /// </summary>
    void At(float delay, Action action)
    {
        clipEvents.Add(new KeyValuePair<float, Action>(Time.time + delay, action));
    }

    /// <summary>
    /// Builds one pipe-separated line: time, task, health, weapon, position, view, enemy, visible
    /// panels, pressable commands, and the saved money and progress.
    /// </summary>
    public string Status()
    {
        StringBuilder s = new StringBuilder();
        s.Append("t=").Append(Time.time.ToString("0.00", CultureInfo.InvariantCulture));
        s.Append(" | task: ").Append(hud.taskText.text);
        // The health bar fill goes from 0 to 1, so a fill of 0.75 shows as 75%.
        s.Append(" | health ").Append(Math.Round(hud.playerHealthBar.fillAmount * 100)).Append('%');
        s.Append(" | weapon ").Append(hero.weaponState).Append(hero.baseState == HeroCtrl.BaseState.Combat ? " (combat)" : "");
        Vector3 at = player.transform.position, view = cameraTransform.localEulerAngles;
        s.Append(" | at ").Append(F(at.x)).Append(", ").Append(F(at.z)).Append(" heading ").Append(F(player.transform.rotation.eulerAngles.y));
        s.Append(" | view ").Append(F(view.x)).Append(", ").Append(F(view.y));
        // The enemy part appears only while the enemy object is active, and its distance is
        // measured from the player's position.
        if (enemy && enemy.gameObject.activeInHierarchy)
            s.Append(" | enemy ").Append(F(Vector3.Distance(enemy.transform.position, at))).Append(" m").Append(enemy.Alerted ? ", alerted" : "");
        List<string> shown = new List<string>();
        // The panels are tested with activeSelf, their own flag, so a panel whose own flag is set
        // is listed even if an ancestor is off.
        if (hud.introPanel.activeSelf)
            shown.Add(storyText.gameObject.activeInHierarchy ? "intro \"" + storyText.text + "\"" : "intro");
        if (hud.joyStick.activeSelf)
            shown.Add("joystick");
        // The filler shows through its hidden parent "Filler", so the parent's flag is the one
        // tested; the fill is clamped to 0 to 100%.
        if (hud.fillerImage.transform.parent.gameObject.activeSelf)
            shown.Add("filler " + Math.Round(Mathf.Clamp01(hud.fillerImage.fillAmount) * 100) + "%");
        if (player.crosshairObj.activeSelf)
            shown.Add("crosshair");
        if (hud.weaponStore.activeSelf)
            shown.Add("weapon store");
        if (hud.pausePanel.activeSelf)
            shown.Add("pause");
        if (hud.gameFailPanel.activeSelf)
            shown.Add("fail \"" + hud.gameFailText.text + "\"");
        if (hud.screenFader.activeSelf)
            shown.Add("fader");
        if (hud.levelCompleteObj.activeSelf)
            shown.Add("complete: cash " + levelComplete.rewardingCashText.text + ", health " + levelComplete.healthRemainingVal.text + ", bonus " + levelComplete.healthRemainingBonus.text + ", total " + levelComplete.totalRewardText.text);
        foreach (DialogBox popup in UnityEngine.Object.FindObjectsOfType<DialogBox>())
            shown.Add("popup " + popup.name + " \"" + popup.headingText.text + "\"");
        s.Append(" | shows: ").Append(string.Join(", ", shown));
        List<string> pressable = new List<string>();
        // Lists a command when any of its buttons is shown, so "replay" appears once even when
        // several panels carry it.
        foreach (KeyValuePair<string, List<Button>> b in buttons)
            if (b.Value.Exists(Shown))
                pressable.Add(b.Key);
        s.Append(" | buttons: ").Append(string.Join(", ", pressable));
        // Both values are read from PlayerPrefs with 0 as the default, so a fresh profile shows 0
        // for each.
        s.Append(" | Dollars ").Append(PlayerPrefs.GetInt("Dollars", 0)).Append(", LevelsCleared ").Append(PlayerPrefs.GetInt("LevelsCleared", 0));
        return s.ToString();
    }

    static string F(float value)
    {
        return value.ToString("0.0", CultureInfo.InvariantCulture);
    }

    // Building the scene: everything goes under an inactive root, is wired, then activated, as a
    // scene load does.

    GamePlayScene()
    {
        GameObject root = new GameObject("GamePlay");
        root.SetActive(false);
        Transform r = root.transform;
        // Holder for templates, kept deactivated so the arrow, bullets, ragdoll and dialog box
        // never run by themselves.
        GameObject prefabs = Make("Prefabs", r, Vector3.zero);
        prefabs.SetActive(false);

        ads = Make("AdsManager", r, Vector3.zero).AddComponent<AdsManager>();
        ads.dialogBoxPrefab = BuildDialogBox(prefabs.transform);
        indicators = Make("OffScreenIndicator", r, Vector3.zero).AddComponent<Greyman.OffScreenIndicator>();

        GameObject game = Make("GameSceneController", r, Vector3.zero);
        controller = game.AddComponent<GameSceneController>();
        controller.weaponDetails = game.AddComponent<WeaponInventory>();
        controller.taskManager = game.AddComponent<TaskManager>();
        controller.taskManager.audioSource = game.AddComponent<AudioSource>();
        controller.taskManager.achievementSound = Clip("achievement");
        controller.ambientSourcesParent = Make("AmbientSources", r, Vector3.zero);
        controller.ambientSourcesParent.AddComponent<AudioSource>().clip = Clip("ambient");

        BuildPlayer(r, prefabs.transform);
        controller.totalPlayers = player.gameObject;
        // Both levels are built up front, each starting inactive; none is switched on here.
        levels = new Level[] { BuildLevel1(r, prefabs.transform), BuildLevel2(r) };
        controller.totalLevels = levels;
        BuildCivilians(r);
        BuildHud(r);
        // Four walls enclose x from -30 to 30 and z from -10 to 40 around the level objects.
        Wall("WallNorth", r, new Vector3(0, 2, 40), new Vector3(60, 4, 1));
        Wall("WallSouth", r, new Vector3(0, 2, -10), new Vector3(60, 4, 1));
        Wall("WallEast", r, new Vector3(30, 2, 15), new Vector3(1, 4, 50));
        Wall("WallWest", r, new Vector3(-30, 2, 15), new Vector3(1, 4, 50));
        controller.hudController = hud;
        root.SetActive(true);
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        // Setting the parent before the local position and rotation makes the given position
        // relative to the parent.
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    static T Box<T>(GameObject go, Vector3 size, bool isTrigger, bool enabled) where T : Collider
    {
        T c = go.AddComponent<T>();
        // Only box colliders take the size, so capsule callers pass Vector3.zero and set their own
        // shape afterwards.
        if (c is BoxCollider)
            (c as BoxCollider).size = size;
        c.isTrigger = isTrigger;
        c.enabled = enabled;
        return c;
    }

    static void Wall(string name, Transform r, Vector3 at, Vector3 size)
    {
        Box<BoxCollider>(Make(name, r, at), size, false, true);
    }

    static DamageManager Damage(GameObject go, DamageManager.DamageType type, float amount)
    {
        DamageManager d = go.AddComponent<DamageManager>();
        d.damageType = type;
        d.damageAmount = amount;
        return d;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    void BuildPlayer(Transform r, Transform prefabs)
    {
        GameObject p = Make("Player", r, Vector3.zero);
        p.tag = "Player";
        player = p.AddComponent<PlayerController>();
        p.AddComponent<Animator>();
        hero = p.AddComponent<HeroCtrl>();
        player.heroController = hero;
        player.audioSource = p.AddComponent<AudioSource>();
        player.dieSound = Clip("die");
        player.swordDrawSound = Clip("swordDraw");
        player.swordCombatSound = Clip("swordCombat");
        player.rifleShootSound = Clip("rifle");
        player.pistolShootSound = Clip("pistol");
        player.kickSound = Clip("kick");
        player.bowCombatSound = Clip("bow");
        // The capsule's center is raised to 1 so that it covers the body from the ground up; the Y
        // and height pairs below are the standing and sneaking shapes.
        player.playerCollider = p.AddComponent<CapsuleCollider>();
        player.playerCollider.center = new Vector3(0, 1, 0);
        player.originalYValue = 1;
        player.originalHeightValue = 2;
        player.sneekYValue = 0.6f;
        player.sneekHeightValue = 1.2f;
        // Layer 8: the pick-up ray hits only the pickups.
        player.weaponToPickLayer = 1 << 8;
        player.rayCastObj = Make("PickUpRay", p.transform, new Vector3(0, 1, 0.6f));

        GameObject cam = Make("Camera", p.transform, new Vector3(0, 2, -4));
        cam.AddComponent<MouseLooking>().sensitivityX = 20;
        cam.AddComponent<ShakeCamera>();
        cameraTransform = cam.transform;
        // Parented to the camera, so the crosshair ray turns with the view; the same object serves
        // as crosshair and raycaster.
        player.crossHairRaycaster = Make("CrossHairRaycaster", cam.transform, new Vector3(0, -0.6f, 4.6f));
        player.crosshair = player.crossHairRaycaster;
        player.bowRaycast = Make("BowRaycast", p.transform, new Vector3(0, 1.2f, 0.8f));
        player.bowSpawnPoint = Make("BowSpawnPoint", p.transform, new Vector3(0, 1.2f, 1.2f)).transform;
        player.rifleBulletSpawnPoint = Make("RifleSpawnPoint", p.transform, new Vector3(0.2f, 1.3f, 1)).transform;
        player.pistolSpawnPoint = Make("PistolSpawnPoint", p.transform, new Vector3(0.2f, 1.2f, 0.9f)).transform;
        player.rifleMuzzleEffect = Make("RifleMuzzle", player.rifleBulletSpawnPoint, Vector3.zero);
        player.pistolMuzzleEffect = Make("PistolMuzzle", player.pistolSpawnPoint, Vector3.zero);
        // Muzzle effects start off and sit under their spawn points, so they move with the guns.
        player.rifleMuzzleEffect.SetActive(false);
        player.pistolMuzzleEffect.SetActive(false);

        GameObject arrow = Make("Arrow", prefabs, Vector3.zero);
        GameObject head = Make("ArrowHead", arrow.transform, Vector3.zero);
        head.AddComponent<MoveBullet>().bulletType = MoveBullet.BulletType.arrow;
        Box<BoxCollider>(head, new Vector3(0.2f, 0.2f, 0.6f), true, true);
        // The damage and trigger collider sit on the arrow head, not on the arrow root.
        Damage(head, DamageManager.DamageType.arrow, 50);
        player.arrow = arrow;
        player.bulletRifle = Bullet("RifleBullet", prefabs, DamageManager.DamageType.bulletRifle);
        player.bulletPistol = Bullet("PistolBullet", prefabs, DamageManager.DamageType.bulletPistol);
        player.bloodEffect = Make("Blood", prefabs, Vector3.zero);
        player.impactEffect = Make("Impact", prefabs, Vector3.zero);

        GameObject model = Make("Model", p.transform, Vector3.zero);
        events = model.AddComponent<AnimationEventReceiver>();
        events.playerController = player;
        events.rightArmCollider = Arm("RightArm", model.transform, 0.3f);
        events.leftArmCollider = Arm("LeftArm", model.transform, -0.3f);
        // Index 0 stays null for the weaponless state, and indices 1 to 4 line up with the names:
        // Sword, Bow, Rifle, Pistol.
        hero.weaponObjects = new GameObject[5];
        string[] names = { null, "Sword", "Bow", "Rifle", "Pistol" };
        for (int i = 1; i < names.Length; i++)
        {
            hero.weaponObjects[i] = Make(names[i], model.transform, new Vector3(0, 1, 1));
            hero.weaponObjects[i].SetActive(false);
        }
        // The sword's hit box starts disabled; only the clip events that PlayClips schedules
        // switch it on and off.
        events.swordCollider = Box<BoxCollider>(hero.weaponObjects[1], Vector3.one, true, false);
        Damage(hero.weaponObjects[1], DamageManager.DamageType.sword, 50);
        hero.holsterSword = Make("HolsterSword", model.transform, new Vector3(0, 1, -0.3f));
        events.knife = Make("Knife", model.transform, new Vector3(0, 1, 1));
        // The knife collider starts disabled and the knife hidden; the take-down clip events in
        // PlayClips reveal it.
        events.knifeCollider = Box<BoxCollider>(events.knife, Vector3.one, true, false);
        Damage(events.knife, DamageManager.DamageType.playerTakeDownKnife, 100);
        events.knife.SetActive(false);
    }

    static GameObject Bullet(string name, Transform prefabs, DamageManager.DamageType type)
    {
        GameObject bullet = Make(name, prefabs, Vector3.zero);
        bullet.AddComponent<MoveBullet>().bulletType = MoveBullet.BulletType.bullet;
        Box<BoxCollider>(bullet, Vector3.one * 0.1f, true, true);
        Damage(bullet, type, 20);
        return bullet;
    }

    static CapsuleCollider Arm(string name, Transform model, float x)
    {
        GameObject arm = Make(name, model, new Vector3(x, 1.2f, 0.9f));
        // A zero size is ignored for capsules; radius and height are set right after instead.
        CapsuleCollider c = Box<CapsuleCollider>(arm, Vector3.zero, true, false);
        c.radius = 0.3f;
        c.height = 0.6f;
        Damage(arm, DamageManager.DamageType.arms, 25);
        return c;
    }

    static Level NewLevel(string name, Transform r, int cash, params Level.LevelTasks[] tasks)
    {
        GameObject go = Make(name, r, Vector3.zero);
        // Each level starts inactive, so its pickups, bagger and enemy stay dormant until
        // something enables the level.
        go.SetActive(false);
        Level level = go.AddComponent<Level>();
        level.levelDescription = name;
        level.playerStartPosition = Make("PlayerStart", go.transform, Vector3.zero).transform;
        level.levelTasks = tasks;
        level.totalTasks = tasks.Length;
        level.levelRewardingCash = cash;
        // Sized like tasks, so taskObjects[i] holds the objects for levelTasks[i]; callers fill
        // each slot in task order.
        level.taskObjects = new Level.TaskObject[tasks.Length];
        return level;
    }

    static Level.TaskObject Task(GameObject go)
    {
        return new Level.TaskObject { objects = new GameObject[] { go } };
    }

    Level BuildLevel1(Transform r, Transform prefabs)
    {
        Level level = NewLevel("Level1", r, 100, Level.LevelTasks.GetSword, Level.LevelTasks.GoToBagger, Level.LevelTasks.KillEnemyWithSowrd);
        GameObject sword = Make("SwordPickup", level.transform, new Vector3(0, 1, 4));
        sword.tag = "PickWeapon";
        // Layer 8 is the layer the player's pick-up ray mask is built from, so the ray can hit
        // this sword.
        sword.layer = 8;
        Box<BoxCollider>(sword, Vector3.one, false, true);
        swordPickup = sword.AddComponent<PickWeapon>();
        swordPickup.weaponName = "Sword";
        swordPickup.canUse = true;
        sword.AddComponent<RotateObject>().rotateVector = new Vector3(0, 2, 0);
        // Slots 0 to 2 follow the task order given to NewLevel: get the sword, go to the bagger,
        // kill the enemy.
        level.taskObjects[0] = Task(sword);
        baggers[0] = Bagger(level.transform);
        level.taskObjects[1] = Task(baggers[0].gameObject);
        // Placed at z 18, past the sword at z 4 and the bagger zone at z 8, along the player's
        // forward line from the origin.
        enemy = BuildEnemy(level.transform, prefabs, new Vector3(0, 0, 18));
        level.taskObjects[2] = Task(enemy.gameObject);
        return level;
    }

    Level BuildLevel2(Transform r)
    {
        Level level = NewLevel("Level2", r, 200, Level.LevelTasks.GoToBagger);
        baggers[1] = Bagger(level.transform);
        level.taskObjects[0] = Task(baggers[1].gameObject);
        return level;
    }

    static BaggerBehaviour Bagger(Transform level)
    {
        GameObject zone = Make("BaggerZone", level, new Vector3(0, 1, 8));
        // A 2 m trigger box; the bagger's behaviour reacts to what enters it.
        Box<BoxCollider>(zone, new Vector3(2, 2, 2), true, true);
        BaggerBehaviour bagger = zone.AddComponent<BaggerBehaviour>();
        bagger.rewardType = BaggerBehaviour.RewardGiftType.goToBaggerJust;
        bagger.boxAnimator = Make("Box", zone.transform, Vector3.zero).AddComponent<Animator>();
        bagger.giftObj = Make("Gift", zone.transform, Vector3.up);
        // The gift object starts hidden.
        bagger.giftObj.SetActive(false);
        zone.AddComponent<TaskType>().taskType = TaskManager.TasksToDo.GoToBagger;
        return bagger;
    }

    static ShipEnemy BuildEnemy(Transform level, Transform prefabs, Vector3 at)
    {
        GameObject e = Make("Enemy", level, at);
        e.AddComponent<NavMeshAgent>();
        e.AddComponent<Animator>();
        e.AddComponent<AudioSource>();
        e.AddComponent<HealthManager>();
        ShipEnemy enemy = e.AddComponent<ShipEnemy>();
        enemy.BasicBehavior = ShipEnemy.Movement.WALKER;
        enemy.enemyType = ShipEnemy.EnemyType.enemy;
        enemy.DetectorRange = 8;
        enemy.damageTopPlayer = 2;
        enemy.removeBody = true;
        enemy.AlertAnnouncings = new AudioClip[] { Clip("alert") };
        enemy.hitSounds = new AudioClip[] { Clip("hit") };
        enemy.FireSound = Clip("fire");
        enemy.DeadSound = Clip("dead");

        GameObject body = Make("Body", e.transform, Vector3.zero);
        // The solid body box is raised by 1 so that it spans 0 to 2 m like the player's capsule;
        // HitDetector on the same object receives the hits.
        BoxCollider bodyBox = Box<BoxCollider>(body, new Vector3(1, 2, 1), false, true);
        bodyBox.center = new Vector3(0, 1, 0);
        body.AddComponent<HitDetector>();
        enemy.bodyMeshes = new SkinnedMeshRenderer[] { body.AddComponent<SkinnedMeshRenderer>() };
        enemy.Textures = new Texture[] { new Texture2D { name = "skin" } };
        enemy.Detector = Make("Detector", e.transform, Vector3.up);
        enemy.Detector.AddComponent<HitPoint>();
        // A kinematic Rigidbody lets the detector take part in trigger events without being moved
        // by physics.
        enemy.Detector.AddComponent<Rigidbody>().isKinematic = true;
        enemy.Muzzle = Make("Muzzle", e.transform, new Vector3(0, 1.5f, 0.8f));
        enemy.GunObject = Make("Gun", e.transform, new Vector3(0.3f, 1.2f, 0.6f));
        // The gun's damage collider starts disabled, like the player's weapon colliders.
        Box<BoxCollider>(enemy.GunObject, new Vector3(0.1f, 0.2f, 0.6f), true, false);
        Damage(enemy.GunObject, DamageManager.DamageType.enemySword, 10);
        // Two waypoints, at the enemy's start and 4 m further along z, give the walker a short
        // patrol.
        enemy.Waypoints = new Transform[] { Make("Waypoint1", level, at).transform, Make("Waypoint2", level, at + new Vector3(0, 0, 4)).transform };

        GameObject ragdoll = Make("EnemyRagdoll", prefabs, Vector3.zero);
        ragdoll.AddComponent<RagdolSettings>().bodyMesh = ragdoll.AddComponent<SkinnedMeshRenderer>();
        ragdoll.AddComponent<RemoveBody>();
        GameObject spine = Make("mixamorig:Spine", ragdoll.transform, Vector3.up);
        spine.AddComponent<Rigidbody>();
        Box<BoxCollider>(spine, new Vector3(0.5f, 0.5f, 0.5f), false, true);
        // The ragdoll template sits under the inactive Prefabs holder and is set as the enemy's
        // dead replacement.
        enemy.deadReplacement = ragdoll;
        return enemy;
    }

    void BuildCivilians(Transform r)
    {
        // Assigned first because the local Point function parents every point under
        // points.transform.
        points = Make("PointsManager", r, Vector3.zero).AddComponent<PointsManager>();
        points.sittingPoints = new List<PointBehaviour> { Point("Seat1", PointBehaviour.PointsType.sitting, -8, 2), Point("Seat2", PointBehaviour.PointsType.sitting, -8, 4) };
        points.goToShopPoints = new List<PointBehaviour> { Point("ShopFront", PointBehaviour.PointsType.OnShop, -8, 8) };
        points.randomPointsInScene = new List<PointBehaviour> { Point("Corner1", PointBehaviour.PointsType.idlePoint, -10, -4), Point("Corner2", PointBehaviour.PointsType.idlePoint, -12, 6) };
        for (int i = 0; i < civilians.Length; i++)
        {
            // Civilians stand at x -6, spaced 1.5 m apart along z from 3, near the seats at x -8.
            GameObject c = Make("Civilian" + (i + 1), r, new Vector3(-6, 0, 3 + i * 1.5f));
            c.AddComponent<NavMeshAgent>();
            c.AddComponent<Animator>();
            civilians[i] = c.AddComponent<CivilianBehaviour>();
            c.AddComponent<HealthManager>();
            Box<CapsuleCollider>(c, Vector3.zero, false, true).center = new Vector3(0, 1, 0);
            c.AddComponent<HitDetector>();
        }

        PointBehaviour Point(string name, PointBehaviour.PointsType type, float x, float z)
        {
            PointBehaviour point = Make(name, points.transform, new Vector3(x, 0, z)).AddComponent<PointBehaviour>();
            point.pointsType = type;
            return point;
        }
    }

    static GameObject UI(string name, Transform parent)
    {
        // Giving RectTransform at creation makes the object a UI element from the start.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        return go;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = UI(name, parent);
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A button with its label; the listeners are the ones the scene wires to its onClick, and
    /// the command name is what a player types to click it.
    /// </summary>
    Button Btn(string command, string name, Transform parent, params UnityAction[] listeners)
    {
        // The image gives the button a graphic, and the child label shows the object name as its
        // text.
        GameObject go = UI(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        Label("Label", go.transform, name);
        // Listeners are added in the order given, so the start button calls StartLevel before
        // CanTouch(true).
        foreach (UnityAction listener in listeners)
            button.onClick.AddListener(listener);
        // A null command leaves the button untypeable; the dialog and throw buttons are clicked
        // only by code or through "yes" and "no".
        if (command != null)
        {
            if (!buttons.ContainsKey(command))
                buttons[command] = new List<Button>();
            buttons[command].Add(button);
        }
        return button;
    }

    GameObject BuildDialogBox(Transform prefabs)
    {
        GameObject box = UI("DialogBox", prefabs);
        DialogBox dialog = box.AddComponent<DialogBox>();
        dialog.headingText = Label("Heading", box.transform);
        dialog.instructionText = Label("Instruction", box.transform);
        dialog.displayImage = UI("Image", box.transform).AddComponent<Image>();
        dialog.bottomLineText = Label("BottomLine", box.transform);
        // The dialog buttons get no listeners and no command here, so "yes" and "no" reach them
        // through the DialogBox fields.
        dialog.positiveButton = Btn(null, "PositiveButton", box.transform);
        dialog.negativeButton = Btn(null, "NegativeButton", box.transform);
        return box;
    }

    void BuildHud(Transform r)
    {
        GameObject canvas = UI("Canvas", r);
        Transform c = canvas.transform;
        hud = canvas.AddComponent<HudController>();
        hud.gameSceneController = controller;
        hud.taskText = Label("TaskText", c);
        hud.playerHealthBar = UI("HealthBar", c).AddComponent<Image>();
        hud.joyStick = Hidden("Joystick", c);
        hud.camInputHandler = UI("CamInputHandler", c);
        hud.camInputHandler.AddComponent<UI_Aim>();
        // No listeners: Run drives "action" through hud.ActionClick with a timed press and
        // release.
        hud.actionBtn = Btn("action", "ActionButton", c).gameObject;
        hud.jumpBtn = Btn("jump", "JumpButton", c, hud.JumpClick).gameObject;
        hud.throwBtn = Btn(null, "ThrowButton", c, hud.ThrowClick).gameObject;
        hud.pickUpBtn = Btn("pick", "PickUpButton", c, hud.PickUpBtnClick).gameObject;
        hud.pickUpBtn.SetActive(false);
        hud.combatButton = Btn("combat", "CombatButton", c, hud.CombatMode);
        Btn("next", "NextWeaponButton", c, hud.ChangeWeapon);
        Btn("sneak", "SneakButton", c, hud.Sneek);
        hud.takeDownButton = Btn("takedown", "TakeDownButton", c, hud.TakeDown);
        Btn("pause", "PauseButton", c, hud.PausePress);
        hud.takeDownHint = Hidden("TakeDownHint", c);
        hud.takeDownHint2 = Hidden("TakeDownHint2", c);
        player.crosshairObj = Hidden("Crosshair", c);
        // The filler image sits under a hidden "Filler" parent, which is the object Status checks.
        hud.fillerImage = UI("FillerImage", Hidden("Filler", c).transform).AddComponent<Image>();

        hud.introPanel = UI("IntroPanel", c);
        GameObject story = UI("Story", hud.introPanel.transform);
        story.AddComponent<Image>();
        // The fade controllers start disabled on the story and on the screen fader.
        story.AddComponent<FadeOutController1>().enabled = false;
        storyText = Label("StoryText", story.transform, IntroStory);
        storyText.gameObject.AddComponent<TypeWriterEffect>();
        Btn("start", "StartButton", hud.introPanel.transform, hud.StartLevel, () => controller.CanTouch(true));

        hud.screenFader = Hidden("ScreenFader", c);
        hud.screenFader.AddComponent<Image>();
        hud.screenFader.AddComponent<FadeInController1>().enabled = false;

        hud.weaponStore = Hidden("WeaponStore", c);
        for (int i = 0; i < 5; i++)
        {
            // A fresh copy of i per iteration gives each lambda its own index; capturing the loop
            // variable would make every button see 5.
            int index = i;
            Btn("weapon " + i, "Weapon" + i, hud.weaponStore.transform, () =>
            {
                controller.ChangePlayerWeapon(index);
                hud.weaponStore.SetActive(false);
                // Choosing a weapon closes the store and turns combat and action back on.
                hud.combatButton.interactable = true;
                hud.ActionButtonControl(true);
            });
        }

        hud.pausePanel = Hidden("PausePanel", c);
        Transform pause = hud.pausePanel.transform;
        Btn("resume", "ResumeButton", pause, hud.ResumeClick);
        hud.soundsImg = Btn("sound", "SoundButton", pause, hud.soundsBtnOnClick).GetComponent<Image>();
        hud.soundsOn = new Sprite { name = "SoundOn" };
        hud.soundsOff = new Sprite { name = "SoundOff" };
        Btn("replay", "ReplayButton", pause, hud.ReplayClick);
        Btn("home", "HomeButton", pause, hud.HomeClick);

        hud.gameFailPanel = Hidden("GameFailPanel", c);
        hud.gameFailText = Label("GameFailText", hud.gameFailPanel.transform);
        // The same commands are bound again here and on the complete panel; Run clicks whichever
        // one is shown first.
        Btn("replay", "ReplayButton", hud.gameFailPanel.transform, hud.ReplayClick);
        Btn("home", "HomeButton", hud.gameFailPanel.transform, hud.HomeClick);

        GameObject panel = Hidden("LevelCompletePanel", c);
        hud.levelCompleteObj = panel;
        levelComplete = panel.AddComponent<LevelCompleteHandler>();
        levelComplete.counterSound = panel.AddComponent<AudioSource>();
        levelComplete.levelClearHeading = Hidden("LevelClearHeading", panel.transform);
        levelComplete.totalRewardParent = Hidden("TotalReward", panel.transform);
        levelComplete.rewardingCashText = Label("RewardingCash", levelComplete.totalRewardParent.transform);
        levelComplete.totalRewardText = Label("TotalRewardText", levelComplete.totalRewardParent.transform);
        levelComplete.centerLine = Hidden("CenterLine", panel.transform);
        levelComplete.enemiesKilledRow = Hidden("EnemiesKilledRow", panel.transform);
        levelComplete.enemiesKilledVal = Label("EnemiesKilled", levelComplete.enemiesKilledRow.transform);
        levelComplete.enemiesKilledBonus = Label("EnemiesKilledBonus", levelComplete.enemiesKilledRow.transform);
        levelComplete.headShotsRow = Hidden("HeadShotsRow", panel.transform);
        levelComplete.headShotsVal = Label("HeadShots", levelComplete.headShotsRow.transform);
        levelComplete.headShotsBonus = Label("HeadShotsBonus", levelComplete.headShotsRow.transform);
        levelComplete.healtBonusRow = Hidden("HealthBonusRow", panel.transform);
        levelComplete.healthRemainingVal = Label("HealthRemaining", levelComplete.healtBonusRow.transform);
        levelComplete.healthRemainingBonus = Label("HealthBonus", levelComplete.healtBonusRow.transform);
        levelComplete.buttonParent = Hidden("Buttons", panel.transform);
        Transform row = levelComplete.buttonParent.transform;
        // Only the double-reward button is stored on the handler; its replay and home neighbours
        // reuse the HUD listeners.
        levelComplete.doubleRewardBtn = Btn("double", "DoubleRewardButton", row, levelComplete.WatchVideoForReward);
        Btn("replay", "ReplayButton", row, hud.ReplayClick);
        Btn("home", "HomeButton", row, hud.HomeClick);
    }
}
