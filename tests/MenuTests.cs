/*
 * Exercises the menu and player set-up. It checks screen switching, selection by axis, level
 * choice and loading, joining by pad start or Space, and the classes and score slots handed out on
 * Play. Later tests start levels directly with pads to check split-screen cameras, per-device
 * movement, the fifth player's shots, the friendly shot's beat damage and lifetime, and the beat
 * in UI colours. Helpers click a named object and step, press a pad's start for one step, and
 * place a prefab at a point.
 */
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuTests : GameTest
{
    static Controller_Count Team => Controller_Count.instance;

    static string Selected => EventSystem.current.currentSelectedGameObject?.name;

    // "True False ...": whether each named object is active.
    static string Shown(params string[] names) => string.Join(" ", names.Select(n => Host.Find(n) != null));

    static void Menu(int pads = 0, GameType mode = GameType.SINGLEPLAYER)
    {
        Start("menu", mode, pads);
        Host.Step();
    }

    static void Click(string name)
    {
        // Fails with the name when Host.Click reports no click, then steps so the click takes
        // effect.
        Assert.That(Host.Click(name), Is.True, name);
        Host.Step();
    }

    static void Join(int pad)
    {
        // Start is held one step and released one step, so each call is a single press.
        Host.PadButton(pad, "startButton", true);
        Host.Step();
        Host.PadButton(pad, "startButton", false);
        Host.Step();
    }

    static GameObject Put(Object prefab, Vector3 at)
    {
        // Takes a component's GameObject or a GameObject prefab alike.
        GameObject go = Object.Instantiate(prefab is Component c ? c.gameObject : (GameObject)prefab);
        go.transform.position = at;
        return go;
    }

    [Test]
    public void MenuScreensOpenAndCloseAndQuitEndsTheRun()
    {
        Menu();
        Click("Campaign");
        Assert.That(Shown("Campaign", "Quit", "LevelSelection"), Is.EqualTo("False False True"));
        // Opening the campaign screen selects GameType.
        Assert.That(Selected, Is.EqualTo("GameType"));
        // Off the main menu an empty selection stays empty; back on it, the axis picks menu[0].
        EventSystem.current.SetSelectedGameObject(null);
        Host.Axis("Vertical", 1f);
        Host.Step();
        Assert.That(Selected, Is.Null);
        Click("LevelBack");
        Assert.That(Shown("Campaign", "Quit", "LevelSelection"), Is.EqualTo("True True False"));
        Assert.That(Selected, Is.EqualTo("Campaign"));
        Host.Axis("Vertical", 0f);

        Click("Multiplayer");
        Assert.That(Shown("Campaign", "MultiplayerPanel"), Is.EqualTo("False True"));
        Click("MultiplayerBack");
        Assert.That(Shown("Campaign", "MultiplayerPanel"), Is.EqualTo("True False"));

        Click("About");
        Assert.That(Shown("About", "AboutInfo"), Is.EqualTo("False True"));
        // Cleared so the check after AboutBack shows it set back to Campaign.
        EventSystem.current.firstSelectedGameObject = null;
        Click("AboutBack");
        Assert.That(Shown("About", "AboutInfo"), Is.EqualTo("True False"));
        Assert.That(EventSystem.current.firstSelectedGameObject.name, Is.EqualTo("Campaign"));

        Click("Quit");
        // Quit writes its message to the captured log and marks the host as quit.
        Assert.That(log.ToString(), Does.Contain("We have quit!"));
        Assert.That(Host.Quit, Is.True);
    }

    [TestCase("Vertical", -1f, null)]
    [TestCase("Horizontal", 1f, "Campaign")]
    public void OnlyAPositiveAxisReselectsOnTheMainMenu(string axis, float value, string selected)
    {
        Menu();
        EventSystem.current.SetSelectedGameObject(null);
        Host.Axis(axis, value);
        Host.Step();
        Assert.That(Selected, Is.EqualTo(selected));
    }

    [Test]
    public void ALevelIsChosenAndPlayLoadsIt()
    {
        Menu();
        Click("Campaign");
        Click("SampleScene");
        // Each level button shows only its own preview image and its own description.
        Assert.That(Get<Image>("SampleSceneRender").enabled && !Get<Image>("Level1Render").enabled, Is.True);
        Assert.That(Get<Text>("LevelInfo").text, Does.Contain("sandbox"));
        Click("Level1");
        Assert.That(Get<Image>("Level1Render").enabled && !Get<Image>("SampleSceneRender").enabled, Is.True);
        Assert.That(Get<Text>("LevelInfo").text, Does.Contain("buildings"));
        Click("SampleScene");
        // Play is clicked without a step, so Loading shows in place of LevelSelection before the
        // next step changes the scene.
        Host.Click("Play");
        Assert.That(Shown("LevelSelection", "Loading"), Is.EqualTo("False True"));
        Host.Step();
        Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("SampleScene"));
    }

    [Test]
    public void PlayersJoinByStartAndSpaceAndTheClassIconsFollowTheCount()
    {
        Menu(3);
        Click("Campaign");
        Click("GameType");
        Assert.That(Shown("CampaignType0", "CampaignType1", "Backgrounds"), Is.EqualTo("False True True"));
        Join(0);
        // A second press from pad 0 adds no slot.
        Join(0);
        Assert.That(Shown("PendingCampaign0", "ReadyVersus0", "ReadyVersus1"), Is.EqualTo("False True False"));
        // Space adds the keyboard as the second ready slot and sets addKeyboard to 1.
        Press(KeyCode.Space);
        Assert.That(Shown("ReadyVersus1") + Team.addKeyboard, Is.EqualTo("True1"));

        Click("GameType");
        // Each join swaps the class icons to the set for the new player count, e.g. a third player
        // brings Classes3_0 and PlayerClass2.
        Assert.That(Shown("CampaignType2", "Classes2_0", "PlayerClass1", "PlayerClass2"), Is.EqualTo("True True True False"));
        Join(1);
        Assert.That(Shown("Classes2_0", "Classes3_0", "PlayerClass2"), Is.EqualTo("False True True"));
        Join(2);
        Assert.That(Shown("Classes3_0", "Classes4_0", "PlayerClass3"), Is.EqualTo("False True True"));

        Click("GameType");
        // A third GameType click returns to SINGLEPLAYER and clears the slots, the pad list and
        // the backgrounds.
        Assert.That(Shown("CampaignType0", "ReadyVersus0", "PlayerClass0", "Backgrounds"), Is.EqualTo("True False False False"));
        Assert.That(Team.gametype, Is.EqualTo(GameType.SINGLEPLAYER));
        Assert.That(Team.detectedControllers, Is.Empty);
        // The keyboard was dropped too, so back in CO_OP the first pad takes the first slot.
        Click("GameType");
        Join(0);
        Assert.That(Shown("ReadyVersus0") + Team.addKeyboard, Is.EqualTo("True0"));
    }

    [Test]
    public void TheKeyboardJoinsOnce()
    {
        Menu(1);
        Click("Campaign");
        Click("GameType");
        Press(KeyCode.Space);
        Host.Step();
        // The second Space, two steps after the first, adds no slot.
        Press(KeyCode.Space);
        Assert.That(Shown("ReadyVersus0", "ReadyVersus1") + Team.addKeyboard, Is.EqualTo("True False1"));
    }

    [Test]
    public void InVersusADetectedKeyboardTakesTheNextSlotOnce()
    {
        Menu(4, GameType.VERSUS);
        for (int pad = 0; pad < 4; pad++) Join(pad);
        // With four pads in slots 0 to 3, a detected keyboard takes slot 4 once.
        Team.detectedKeyboard = UnityEngine.InputSystem.Keyboard.current;
        Press(KeyCode.Space);
        Host.Step();
        Press(KeyCode.Space);
        Assert.That(Shown("ReadyCampaign4") + Team.addKeyboard, Is.EqualTo("True1"));
    }

    [Test]
    public void InVersusEachPadJoinsOnceUpToFive()
    {
        Menu(6, GameType.VERSUS);
        for (int pad = 0; pad < 6; pad++)
        {
            Join(pad);
            Join(pad);
        }
        // Six pads each press twice, but only pads 0 to 4 are listed, once each and in order.
        Assert.That(Team.detectedControllers.Cast<object>(), Is.EqualTo(Enumerable.Range(0, 5).Select(Host.Pad)));
        Assert.That(Shown("ReadyCampaign0", "ReadyCampaign4", "PendingCampaign4"), Is.EqualTo("True True False"));
    }

    // A lone player leaves the classes as they were; each larger set overwrites the smaller one.
    [TestCase(0, "twoPlayer_Sniper twoPlayer_Sniper twoPlayer_Sniper twoPlayer_Sniper")]
    [TestCase(1, "twoPlayer_Sniper twoPlayer_Metronome twoPlayer_Sniper twoPlayer_Sniper")]
    [TestCase(2, "threePlayer_Sniper threePlayer_Grenade threePlayer_Metronome twoPlayer_Sniper")]
    [TestCase(3, "fourPlayer_Sniper fourPlayer_Grenade fourPlayer_Raptor fourPlayer_Metronome")]
    public void PlayHandsOutClassesAndAScoreSlotForEachPlayer(int pads, string classes)
    {
        Menu(pads);
        Click("Campaign");
        Click("GameType");
        Click("GameType");
        Press(KeyCode.Space);
        // Space joins the keyboard before the pads, so pads = 2 means three players.
        for (int pad = 0; pad < pads; pad++) Join(pad);
        Click("Play");
        Assert.That(string.Join(" ", Team.classes), Is.EqualTo(classes));
        // Each player gets one zeroed score, e.g. pads = 2 gives {0, 0, 0}.
        Assert.That(Team.Scorekeeper, Is.EqualTo(new int[pads + 1]));
        var players = PlayerManager.instance.Select(p => p.GetComponent<WeaponManager>().myClass.ToString());
        // The spawned players take the first pads + 1 classes in order; a lone player is not
        // checked.
        if (pads > 0) Assert.That(string.Join(" ", players), Is.EqualTo(string.Join(" ", Team.classes.Take(pads + 1))));
    }

    [Test]
    public void TheMatchIsCarriedIntoTheLevel()
    {
        Menu(1);
        Click("Campaign");
        Click("GameType");
        Join(0);
        Press(KeyCode.Space);
        Controller_Count team = Team;
        Click("Play");
        // Play carries the same Controller_Count into the level with the mode, pad 0, the keyboard
        // and two scores.
        Assert.That(Team, Is.SameAs(team));
        Assert.That(Host.Find("Controller_Count"), Is.Not.Null);
        Assert.That(team.gametype, Is.EqualTo(GameType.CO_OP));
        Assert.That(team.detectedControllers.Cast<object>(), Is.EqualTo(new[] { Host.Pad(0) }));
        Assert.That(team.detectedKeyboard, Is.Not.Null);
        Assert.That(team.Scorekeeper, Is.EqualTo(new[] { 0, 0 }));
    }

    [Test]
    public void StartedStraightIntoALevelTheMatchTakesEveryDevice()
    {
        Start("Level1", GameType.CLASSES, 2);
        // Loading Level1 in CLASSES with two pads sets gameTest and takes the keyboard and both
        // pads, giving three-player classes and three scores.
        Assert.That(Team.gameTest && Team.addKeyboard == 1 && Team.detectedControllers.Count == 2, Is.True);
        Assert.That(Team.classes.Take(3), Is.EqualTo(new[] { Mercenary.threePlayer_Sniper, Mercenary.threePlayer_Grenade, Mercenary.threePlayer_Metronome }));
        Assert.That(Team.Scorekeeper, Is.EqualTo(new int[3]));
    }

    [Test]
    public void ALonePlayerFromTheMenuScoresAHitscanKill()
    {
        Menu();
        Click("Campaign");
        Click("SampleScene");
        Click("Play");
        var drone = Put(Prefabs.CellDrone(), new Vector3(0f, 1f, 8f)).GetComponent<HealthScript>();
        drone.health = 1f;
        var weapons = Get<WeaponManager>("Player");
        // count is raised and weapon 0 turned on before the click, and the kill adds 1 to the lone
        // player's score.
        weapons.count++;
        weapons.TurnOnSelectedWeapon(0);
        Host.Step();
        Press(KeyCode.Mouse0);
        Host.Step();
        Assert.That(Team.Scorekeeper, Is.EqualTo(new[] { 1 }));
        Assert.That(drone.health, Is.LessThanOrEqualTo(0f));
    }

    [Test]
    public void SplitScreenGivesEachPlayerACornerAndItsOwnDevice()
    {
        Start("Level1", GameType.CO_OP, 2);
        Host.Step();
        GameObject[] players = PlayerManager.instance;
        Assert.That(players.Select(p => p.name), Is.EqualTo(new[] { "Player", "Player(Clone)", "Player(Clone)" }));
        Assert.That(players.Distinct().Count(), Is.EqualTo(3));
        // The upper middle, lower right and lower left screen points each player's main camera
        // must contain; each first-person camera shares its main camera's rect.
        Vector3[] corners = { new Vector3(960f, 800f, 0f), new Vector3(1400f, 270f, 0f), new Vector3(500f, 270f, 0f) };
        for (int i = 0; i < 3; i++)
        {
            var weapons = players[i].GetComponent<WeaponManager>();
            Assert.That(weapons.mainCam.pixelRect.Contains(corners[i]) && weapons.fp_cam.rect == weapons.mainCam.rect, Is.True, "player " + i);
        }
        Host.Axis("Vertical", 1f);
        Host.PadStick(1, "leftStick", 0f, 1f);
        Host.Run(0.5f);
        // The keyboard axis moves player 0 and pad 1's stick moves player 2, leaving player 1
        // still.
        Assert.That(players.Select(p => p.transform.position.z > 1f), Is.EqualTo(new[] { true, false, true }));
    }

    // 2, 4 and 5 inputs; the fifth drives the turret with the four main cameras.
    [TestCase(1, 2)]
    [TestCase(3, 4)]
    [TestCase(4, 4)]
    public void SplitScreenListsEachPlayerOnceWithItsClass(int pads, int count)
    {
        Start("Level1", GameType.CLASSES, pads);
        Host.Step();
        GameObject[] players = PlayerManager.instance;
        // One pad gives two players; three or four pads give four, players[0] keeping its scene
        // name.
        Assert.That(players.Length == count && players.Distinct().Count() == count && players[0].name == "Player", Is.True);
        Assert.That(GameObject.FindGameObjectsWithTag("Player").Length, Is.EqualTo(count));
        Assert.That(players.Select(p => p.GetComponent<WeaponManager>().myClass), Is.EqualTo(Team.classes.Take(count)));
        GameObject turret = Host.Find("Player5(Clone)");
        // The turret clone exists only with four pads, holding the players' main cameras in order.
        Assert.That(turret != null, Is.EqualTo(pads == 4));
        if (turret != null)
            Assert.That(turret.GetComponent<Player5>().cameras, Is.EqualTo(players.Select(p => p.GetComponent<WeaponManager>().mainCam)));
    }

    // The variant's split with 3, 4 and 5 inputs: each first-person view covers its player's quadrant.
    [TestCase(2)]
    [TestCase(3)]
    [TestCase(4)]
    public void TheVariantSplitGivesEachFirstPersonViewItsPlayersQuadrant(int pads)
    {
        Start("Level1", GameType.SINGLEPLAYER, pads);
        Host.Step();
        Team.gametype = GameType.CO_OP;
        Get<Player5>("Player5").cameras = new Camera[4];
        var split = new GameObject("MultiplayerManager_temp");
        split.SetActive(false);
        // Built inactive so its player and turret fields are set before activation; the turret
        // gets four empty camera slots.
        Prefabs.Add<MultiplayerManager_temp>(split, "player1", Host.Find("Player"), "player5", Get<Player5>("Player5"));
        split.SetActive(true);
        var views = PlayerManager.instance.Select(p => p.GetComponent<WeaponManager>()).ToArray();
        // Players number pads + 1 capped at 4.
        Assert.That(views.Length == System.Math.Min(pads + 1, 4) && views.All(w => w.fp_cam.rect == w.mainCam.rect), Is.True);
    }

    [Test]
    public void WithFiveInputsThePadsMoveTheFourPlayersAndTheKeyboardNone()
    {
        Start("SampleScene", GameType.CO_OP, 4);
        Host.Axis("Vertical", 1f);
        Host.PadStick(0, "leftStick", 0f, 1f);
        Host.Run(0.5f);
        // Only the first player moves.
        Assert.That(PlayerManager.instance.Select(p => p.transform.position.z > 1f), Is.EqualTo(new[] { true, false, false, false }));
    }

    [Test]
    public void SinglePlayerClonesNothingAndTheLonePlayerListsItself()
    {
        Start("Level1", GameType.CO_OP, 1);
        Host.Step();
        // Reloading after switching to SINGLEPLAYER leaves one tagged player, which is all
        // PlayerManager.instance lists.
        Team.gametype = GameType.SINGLEPLAYER;
        Host.Load("Level1");
        Host.Step();
        Assert.That(GameObject.FindGameObjectsWithTag("Player").Length, Is.EqualTo(1));
        Assert.That(PlayerManager.instance, Is.EqualTo(new[] { Host.Find("Player") }));
    }

    [Test]
    public void TheFifthPlayerFiresFromThePointerAwayFromThatCamera()
    {
        Start("SampleScene", GameType.CO_OP, 4);
        Host.Step();
        Camera cam = Host.Find("Player5(Clone)").GetComponent<Player5>().cameras[3];
        Host.Pointer(1440f, 810f);
        Press(KeyCode.Mouse0);
        GameObject left = Host.Find("Cellblast_friendly(Clone)");
        // Renamed so the next Find returns the second shot.
        left.name = "left";
        Press(KeyCode.Mouse1);
        GameObject right = Host.Find("Cellblast_friendly(Clone)");
        var body = left.GetComponent<Rigidbody>();
        // The left-button shot flies along cameras[3]'s forward at 30 from a point on that line,
        // without gravity and as a trigger; the right-button shot has gravity and a solid
        // collider.
        Assert.That(Vector3.Distance(body.velocity, cam.transform.forward * 30f), Is.LessThan(0.01f));
        Assert.That(Vector3.Cross(left.transform.position - cam.transform.position, cam.transform.forward).magnitude, Is.LessThan(0.01f));
        Assert.That(!body.useGravity && left.GetComponent<Collider>().isTrigger, Is.True);
        Assert.That(right.GetComponent<Rigidbody>().useGravity && !right.GetComponent<Collider>().isTrigger, Is.True);
    }

    [Test]
    public void TheFriendlyShotHurtsEnemiesMoreOnTheBeatSparesPlayersAndExpires()
    {
        Start("SampleScene");
        GameObject shot = Prefabs.CellblastFriendly();
        var onBeat = Put(Prefabs.CellDrone(), new Vector3(100f, 1f, 100f)).GetComponent<HealthScript>();
        var offBeat = Put(Prefabs.CellDrone(), new Vector3(120f, 1f, 100f)).GetComponent<HealthScript>();
        Host.RunUntil(0.5f);
        Put(shot, onBeat.transform.position);
        Host.RunUntil(0.8f);
        Put(shot, offBeat.transform.position);
        GameObject pickup = Put(shot, Host.Find("GunPickup0").transform.position);
        GameObject spared = Put(shot, new Vector3(0f, 1f, 0f));
        Host.Step();
        // Drones start at 20: the shot at 0.5 s on the beat takes 12 and the one at 0.8 s takes
        // 10.
        Assert.That(new[] { onBeat.health, offBeat.health }, Is.EqualTo(new[] { 8f, 10f }));
        // The shot at the pickup is used up, while the one at (0, 1, 0), where an enemy shot does
        // hit the player, stays live.
        Assert.That(pickup.GetComponent<Collider>().enabled, Is.False);
        Assert.That(spared.GetComponent<Collider>().enabled, Is.True);
        // True beats come at 1.02, 1.52, 2.02, 2.52 and 3.02.
        Host.RunUntil(2.9f);
        Assert.That(spared != null, Is.True);
        Host.RunUntil(3.1f);
        Assert.That(spared == null, Is.True);
    }

    [Test]
    public void TheBeatShowsInTheNotifyColourTheKeeperAndTheMenuFlicker()
    {
        Start("SampleScene");
        var notify = Get<Image>("Notify");
        var keeper = Get<SpriteRenderer>("Rhythm_keeper");
        var alpha = new List<float>();
        int beat = -1;
        for (int frame = 0; frame < 60; frame++)
        {
            Host.Step();
            Color c = notify.color;
            // Rounded, Notify reads 100 on a true beat, 011 on other beat frames and 111
            // otherwise.
            string expected = MusicManager.getTrueBeat() ? "100" : MusicManager.getBeat() ? "011" : "111";
            Assert.That($"{c.r:0}{c.g:0}{c.b:0}", Is.EqualTo(expected), "at " + Host.Now);
            alpha.Add(keeper.color.a);
            if (beat < 0 && MusicManager.getTrueBeat()) beat = frame;
        }
        // The keeper's alpha rises more than 0.3 over the five frames up to the first true beat
        // and falls more than 0.3 within eight frames after it; this needs that beat at frame 5 or
        // later.
        Assert.That(alpha[beat], Is.GreaterThan(alpha[beat - 5] + 0.3f));
        Assert.That(alpha[beat + 8], Is.LessThan(alpha[beat] - 0.3f));

        Host.Load("menu");
        var select = Get<Image>("Select");
        var seen = new HashSet<float>();
        for (int frame = 0; frame < 100; frame++)
        {
            Host.Step();
            // Over 100 menu frames Select shows more than three alpha values, all from 0.9 to 1.
            seen.Add(select.color.a);
        }
        Assert.That(seen.Count, Is.GreaterThan(3));
        Assert.That(seen.Min() >= 0.9f && seen.Max() <= 1f, Is.True, string.Join(",", seen));
    }
}
