/*
 * Plays SampleScene, and the menu it exits to, through Host's simulated axes, keys, pads, hovers
 * and clicks, then checks the players, Time and Cursor. Each test starts a scene with a game type
 * and pad count, feeds input, advances with Run for seconds or Step for single frames, and asserts
 * on the result. Tests whose outcome depends on the music first step to a known side of
 * MusicManager's beat window.
 */
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The player as the levels join it: controls per device, movement, health, the pause menu and the
// weapon wheel.
public class PlayerTests : GameTest
{
    /// <summary>
    /// The tests take "Player" as the keyboard's player and "Player(Clone)" as the pad-driven one.
    /// </summary>
    static Transform Player(string name = "Player") => Host.Find(name).transform;

    /// <summary>
    /// Zeroes the axis afterwards so later steps see no leftover input; Walk("Mouse X", 45f, 0.02f)
    /// is how these tests turn a player 90 degrees.
    /// </summary>
    static void Walk(string axis, float value, float seconds)
    {
        Host.Axis(axis, value);
        Host.Run(seconds);
        Host.Axis(axis, 0f);
    }

    /// <summary>
    /// Pushes pad 0's stick for exactly one Step, then recentres it.
    /// </summary>
    static void Stick(string stick, float x, float y)
    {
        Host.PadStick(0, stick, x, y);
        Host.Step();
        Host.PadStick(0, stick, 0f, 0f);
    }

    static void Near(Vector3 actual, Vector3 expected, float within = 0.05f) =>
        Assert.That(Vector3.Distance(actual, expected), Is.LessThan(within), actual + " not " + expected);

    static string Selected => EventSystem.current.currentSelectedGameObject.name;

    // ---- controls ----
    [Test]
    public void EachDeviceDrivesItsOwnPlayerAndKeepsItAfterTheReload()
    {
        Start("SampleScene", GameType.CO_OP, 1);
        // The second pass runs on the players rebuilt by the reload that the kill at the end of
        // the first pass triggers, so slots and per-device control must survive it.
        for (int round = 0; round < 2; round++)
        {
            Transform keys = Player(), pad = Player("Player(Clone)");
            Assert.That(keys.GetComponentInChildren<ControlsManager>().controller_slot, Is.EqualTo(0));
            Assert.That(pad.GetComponentInChildren<ControlsManager>().controller_slot, Is.EqualTo(1));
            // Moves come before turns, along the starting heading: 0.5 s at the 5 per second these
            // tests expect gives the keyboard's player z 2.5, and the pad's stick gives its player
            // x 2.5.
            Walk("Vertical", 1f, 0.5f);
            Host.PadStick(0, "leftStick", 1f, 0f);
            Host.Run(0.5f);
            Host.PadStick(0, "leftStick", 0f, 0f);
            // Each device's look must reach only its own player: the mouse yaws the keyboard's
            // body, the stick pitches only the pad player's view child.
            Walk("Mouse X", 45f, 0.02f);
            Stick("rightStick", 0f, -10f);
            Near(keys.position, new Vector3(0f, 0f, 2.5f));
            Near(pad.position, new Vector3(2.5f, 0f, 0f));
            Assert.That(keys.eulerAngles.y, Is.EqualTo(90f).Within(0.01f));
            Assert.That(pad.eulerAngles.y, Is.EqualTo(0f).Within(0.01f));
            Assert.That(pad.GetChild(0).localEulerAngles.x, Is.EqualTo(20f).Within(0.01f));
            Assert.That(keys.GetChild(0).localEulerAngles.x, Is.EqualTo(0f).Within(0.01f));
            keys.GetComponent<HealthScript>().ApplyDamage(100f);
            Host.Run(3.1f);
        }
    }

    [Test]
    public void WithoutTheKeyboardThePlayersTakeThePadsInTurn()
    {
        // Two pads and no keyboard are set up by hand before loading the scene: the keyboard must
        // move nobody, while pad 1 drives the clone.
        Scenes.Register(GameType.CO_OP);
        Controller_Count count = Prefabs.Add<Controller_Count>(new GameObject("Controller_Count"), "gametype", GameType.CO_OP);
        count.detectedControllers.Add(Host.ConnectPad());
        count.detectedControllers.Add(Host.ConnectPad());
        Host.Load("SampleScene");
        Walk("Vertical", 1f, 0.5f);
        Host.PadStick(1, "leftStick", 1f, 0f);
        Host.Run(0.5f);
        Near(Player().position, Vector3.zero);
        Near(Player("Player(Clone)").position, new Vector3(2.5f, 0f, 0f));
    }

    [Test]
    public void TheViewTiltsNoFurtherThanStraightUpOrDown()
    {
        Start("SampleScene");
        Transform view = Player().GetChild(0);
        // Input far beyond the range must leave the view within 0.1 degree of straight up, then of
        // straight down.
        Walk("Mouse Y", 1000f, 0.1f);
        Assert.That(Vector3.Angle(view.forward, Vector3.up), Is.LessThan(0.1f));
        Walk("Mouse Y", -1000f, 0.1f);
        Assert.That(Vector3.Angle(view.forward, -Vector3.up), Is.LessThan(0.1f));
    }

    [Test]
    public void AnAutoWeaponFiresWhileHeldAndStopsWhenLetGo()
    {
        Start("SampleScene", GameType.CLASSES, 1);
        Host.Run(1.1f);
        // Away to slot 2 and back to the pistol, then the right button switches it to the mode
        // WeaponTests shows at fireRate 10.
        Press(KeyCode.Alpha2);
        Press(KeyCode.Alpha1);
        Press(KeyCode.Mouse1);
        Weapon pistol = Get<WeaponManager>("Player").GetCurrentSelectedWeapon();
        Host.Key(KeyCode.Mouse0, true);
        Host.Run(0.5f);
        int clip = pistol.clip;
        Assert.That(pistol.shooting && clip < pistol.clipMax - 2, Is.True);
        Host.Key(KeyCode.Mouse0, false);
        Host.Run(0.5f);
        Assert.That(pistol.shooting, Is.False);
        Assert.That(pistol.clip, Is.EqualTo(clip));
    }

    // ---- movement ----
    [Test]
    public void ThePlayerWalksCrouchesAndJumps()
    {
        Start("SampleScene");
        Transform player = Player(), view = player.GetChild(0);
        // Worked: a 90-degree turn then 1 s forward gives x 5; LeftControl toggles crouch,
        // dropping the view to 0.75, and a crouched second adds only 2, so x 7.
        Walk("Mouse X", 45f, 0.02f);
        Walk("Vertical", 1f, 1f);
        Near(player.position, new Vector3(5f, 0f, 0f));
        Press(KeyCode.LeftControl);
        Host.Run(0.3f);
        Assert.That(view.localPosition.y, Is.EqualTo(0.75f).Within(0.001f));
        Walk("Vertical", 1f, 1f);
        Near(player.position, new Vector3(7f, 0f, 0f));
        Press(KeyCode.LeftControl);
        Host.Run(0.3f);
        Assert.That(view.localPosition.y, Is.EqualTo(1.6f).Within(0.001f));
        Press(KeyCode.Space);
        Host.Run(0.1f);
        Assert.That(player.position.y, Is.GreaterThan(0.1f));
        Host.Run(0.5f);
        Assert.That(player.position.y, Is.EqualTo(0f));
    }

    [Test]
    public void AStepOffALedgeAfterStandingFallsFromRest()
    {
        Start("SampleScene");
        Transform player = Player();
        // Three seconds on the ground come first, so any fall speed kept while standing would
        // show; staying above 1.5 after 0.2 s holds only for a fall from rest.
        Host.Run(3f);
        player.position += Vector3.up * 2f;
        Host.Run(0.2f);
        Assert.That(player.position.y, Is.GreaterThan(1.5f));
    }

    [Test]
    public void AJumpLeavesOnlyFromTheGround()
    {
        Start("SampleScene");
        Transform player = Player();
        Press(KeyCode.Space);
        Host.Run(0.1f);
        // This Space comes 0.1 s into the first jump, in the air; a second launch would lift the
        // top over 0.2.
        Press(KeyCode.Space);
        float top = 0f;
        for (int i = 0; i < 30; i++, Host.Step()) top = Mathf.Max(top, player.position.y);
        Assert.That(top, Is.LessThan(0.2f));
        Assert.That(player.position.y, Is.EqualTo(0f));
    }

    [Test]
    public void ADodgeGoesThreeTimesAsFastForAThirdOfASecondAndOnTheBeatClearsIsPlayer()
    {
        Start("SampleScene");
        var movement = Get<PlayerMovement>("Player");
        var health = Get<HealthScript>("Player");
        Press(KeyCode.LeftShift);
        Assert.That(movement.dodging, Is.False, "no direction, no dodge");
        Host.Axis("Horizontal", 1f);
        Host.Run(0.6f);
        while (MusicManager.getBeat()) Host.Step();
        // This dodge starts just outside the beat window, so isPlayer stays true. Worked: it
        // should cover 0.1 + 15 × 0.3 = 4.6, 15 being three times the walking speed of 5, in about
        // 0.32 s.
        float x = movement.transform.position.x, start = Host.Now;
        Press(KeyCode.LeftShift);
        Assert.That(health.isPlayer, Is.True);
        while (movement.dodging) Host.Step();
        Assert.That(Host.Now - start, Is.EqualTo(0.32f).Within(0.021f));
        Assert.That(movement.transform.position.x - x, Is.EqualTo(0.1f + 15f * 0.3f).Within(0.35f));
        while (!MusicManager.getBeat()) Host.Step();
        Press(KeyCode.LeftShift);
        Assert.That(health.isPlayer, Is.False);
        while (movement.dodging) Host.Step();
        Assert.That(health.isPlayer, Is.True);
    }

    [Test]
    public void FootstepsFallOnTrueBeatsWithTheWalkingOrCrouchingVolume()
    {
        Start("SampleScene");
        AudioSource steps = Get<AudioSource>("Player");
        int Steps(float min, float max)
        {
            int count = 0;
            for (int i = 0; i < 125; i++)
            {
                // -1 marks the volume before each step; a step that leaves it at 0 or above played
                // a footstep, which must fall on a true beat within [min, max].
                steps.volume = -1f;
                Host.Step();
                if (steps.volume < 0f) continue;
                count++;
                Assert.That(MusicManager.getTrueBeat(), Is.True);
                Assert.That(steps.volume, Is.InRange(min, max));
            }
            return count;
        }
        Assert.That(Steps(0f, 0f), Is.EqualTo(0), "standing still");
        Host.Axis("Vertical", 1f);
        Host.Step();
        Assert.That(Steps(0.2f, 0.6f), Is.EqualTo(5));
        Press(KeyCode.LeftControl);
        Assert.That(Steps(0.1f, 0.1f), Is.EqualTo(5));
    }

    // ---- health ----
    [Test]
    public void DamageShowsOnTheBarHealsFourBeatsLaterAndDeathRestarts()
    {
        Start("SampleScene");
        var health = Get<HealthScript>("Player");
        Image bar = Get<Image>("HealthBar");
        Press(KeyCode.X);
        Press(KeyCode.X);
        Assert.That(health.health, Is.EqualTo(80f));
        Assert.That(bar.fillAmount, Is.EqualTo(0.8f).Within(0.001f));
        // Worked through the clamp: true beats 1 to 4 keep 80, the four-beat wait; beats 5 to 8
        // give 85, 90, 95 and 100; beat 9 would give 105 but stays 100.
        int beats = 0;
        while (beats < 9)
        {
            Host.Step();
            if (MusicManager.getTrueBeat()) beats++;
            if (MusicManager.getTrueBeat()) Assert.That(health.health, Is.EqualTo(Mathf.Clamp(80f + 5f * (beats - 4), 80f, 100f)));
        }
        Assert.That(bar.fillAmount, Is.EqualTo(1f));
        health.ApplyDamage(100f);
        Assert.That(health.GetComponent<PlayerMovement>().enabled, Is.False);
        // The same player is still found at 2.9 s; by 3.1 s the destroyed HealthScript compares
        // equal to null, so the death reloaded the scene.
        Host.Run(2.9f);
        Assert.That(Player(), Is.EqualTo(health.transform));
        Host.Run(0.2f);
        Assert.That(health == null, Is.True, "the scene reloaded");
        Assert.That(Get<HealthScript>("Player").health, Is.EqualTo(100f));
    }

    [Test]
    public void InVersusTheDeadPlayerRespawnsWholeAndMovesAgain()
    {
        Start("SampleScene", GameType.VERSUS);
        var health = Get<HealthScript>("Player");
        health.ApplyDamage(100f);
        health.ApplyDamage(10f);
        Assert.That(health.health, Is.EqualTo(0f));
        Host.Run(3.1f);
        Assert.That(health.health, Is.EqualTo(100f));
        Assert.That(health.transform.position.z, Is.EqualTo(-10f), "at a respawn point");
        // Crouching after the respawn shows movement was enabled again.
        Press(KeyCode.LeftControl);
        Host.Run(0.3f);
        Assert.That(health.transform.GetChild(0).localPosition.y, Is.EqualTo(0.75f).Within(0.001f));
        health.ApplyDamage(10f);
        Assert.That(health.health, Is.EqualTo(90f));
    }

    // ---- pause menu ----
    [Test]
    public void PauseStopsTimeAndTheMenuSetsTheHand()
    {
        Start("SampleScene");
        Host.Run(0.2f);
        while (MusicManager.getBeat()) Host.Step();
        Press(KeyCode.Escape);
        float time = Time.time;
        Walk("Vertical", 1f, 0.5f);
        Assert.That((Time.timeScale, Time.time, Cursor.lockState, Cursor.visible), Is.EqualTo((0f, time, CursorLockMode.None, true)));
        Near(Player().position, Vector3.zero);
        Assert.That(Selected, Is.EqualTo("Resume"));
        Assert.That(Host.Click("Options") && Host.Find("PausePanel") == null, Is.True);
        Assert.That(Selected, Is.EqualTo("RightHanded"));
        Transform weapons = Host.Find("Weapons").transform;
        // Hand buttons move Weapons sideways against its parent: -0.3 left, -0.1225 ambidextrous,
        // 0 right.
        foreach (var (hand, x) in new[] { ("LeftHanded", -0.3f), ("Ambidextrous", -0.1225f), ("RightHanded", 0f) })
        {
            Host.Click(hand);
            Assert.That(weapons.position.x - weapons.parent.position.x, Is.EqualTo(x).Within(0.0001f), hand);
        }
        Assert.That(MusicManager.getBeat(), Is.False);
        Host.Click("EasyMode");
        Assert.That(MusicManager.getBeat(), Is.True);
        Host.Click("EasyMode");
        // Escape from the options panel resumes play and closes the panel.
        Press(KeyCode.Escape);
        Assert.That((Time.timeScale, Cursor.lockState, Host.Find("OptionsPanel")), Is.EqualTo((1f, CursorLockMode.Locked, (GameObject)null)));
        Press(KeyCode.Escape);
        Assert.That(Host.Click("Resume") && Time.timeScale == 1f && Host.Find("Crosshair") != null, Is.True);
    }

    [Test]
    public void ExitLeavesForTheMenuWithTimeRunningAndNoMatch()
    {
        Start("SampleScene");
        Host.Run(0.2f);
        // Kept before Exit so the old instance can be checked after the menu loads: it must
        // compare equal to null.
        Controller_Count count = Controller_Count.instance;
        Press(KeyCode.Escape);
        Host.Click("Exit");
        Host.Step();
        Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("menu"));
        Assert.That(count == null && !MusicManager.theMusic.isPlaying && !PauseMenu.paused, Is.True);
        Assert.That(Time.timeScale, Is.EqualTo(1f));
    }

    // ---- weapon wheel ----
    [Test]
    public void TheWheelSlowsTimeShowsASlotPerWeaponAndEquipsTheChoice()
    {
        Start("SampleScene", GameType.CLASSES, 1);
        var keys = Get<WeaponManager>("Player");
        var pad = Get<WeaponManager>("Player(Clone)");
        var controls = keys.GetComponentInChildren<ControlsManager>();
        // Three weapons here, so the wheel shows Wheel0 to Wheel2 and no Wheel3; opening it with
        // the sniper zoomed slows time to 0.25 and restores sensitivity 2.
        Press(KeyCode.Alpha3);
        Press(KeyCode.Mouse1);
        Assert.That(controls.Sensitivity, Is.EqualTo(1f), "zoomed");
        Host.Key(KeyCode.Tab, true);
        Host.Step();
        Assert.That((Time.timeScale, controls.Sensitivity, Cursor.lockState), Is.EqualTo((0.25f, 2f, CursorLockMode.None)));
        Assert.That(Host.Find("Wheel2") != null && Host.Find("Wheel3") == null, Is.True);
        Host.Hover("Wheel0");
        Host.Key(KeyCode.Tab, false);
        Host.Step();
        Assert.That((Time.timeScale, Host.Find("Wheel0"), keys.currentWeaponIndex), Is.EqualTo((1f, (GameObject)null, 0)));
        // The pad picks with the right shoulder held and the right stick, and only the pad's
        // player switches.
        Host.PadButton(0, "rightShoulder", true);
        Stick("rightStick", 0f, 0.5f);
        Host.PadButton(0, "rightShoulder", false);
        Host.Step();
        Assert.That((Time.timeScale, pad.currentWeaponIndex, keys.currentWeaponIndex), Is.EqualTo((1f, 1, 0)));
    }

    [Test]
    public void ClosingTheWheelWithNothingChosenKeepsTheWeaponAfterAnEarlierChoice()
    {
        Start("SampleScene", GameType.CLASSES, 1);
        var keys = Get<WeaponManager>("Player");
        // A wheel choice of slot 2 comes first; a quick Tab with nothing hovered after Alpha2 must
        // keep index 1 rather than return to it.
        Host.Key(KeyCode.Tab, true);
        Host.Step();
        Host.Hover("Wheel2");
        Host.Key(KeyCode.Tab, false);
        Host.Step();
        Press(KeyCode.Alpha2);
        Press(KeyCode.Tab);
        Host.Step();
        Assert.That(keys.currentWeaponIndex, Is.EqualTo(1));
    }

    [Test]
    public void TheWheelNeedsAWeaponStopsTheMouseLookAndLeavingASlotClearsTheChoice()
    {
        Start("SampleScene");
        var weapons = Get<WeaponManager>("Player");
        // The player starts unarmed here, so Tab must do nothing until walking forward has
        // collected two guns.
        Host.Key(KeyCode.Tab, true);
        Host.Step();
        Assert.That(Time.timeScale == 1f && Host.Find("Wheel0") == null, Is.True);
        Host.Key(KeyCode.Tab, false);
        Walk("Vertical", 1f, 1f);
        int held = weapons.currentWeaponIndex;
        Assert.That(weapons.count, Is.EqualTo(2), "two guns picked up");
        Host.Key(KeyCode.Tab, true);
        Host.Step();
        Walk("Mouse X", 45f, 0.1f);
        // Hovering then leaving Wheel1 clears the choice, so the release keeps the weapon held
        // before.
        Host.Hover("Wheel1");
        Host.Hover("Wheel1", false);
        Host.Key(KeyCode.Tab, false);
        Host.Step();
        Assert.That(weapons.transform.eulerAngles.y, Is.EqualTo(0f).Within(0.01f), "no look while the wheel is held");
        Assert.That((Time.timeScale, weapons.currentWeaponIndex), Is.EqualTo((1f, held)));
    }
}
