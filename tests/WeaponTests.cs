/*
 * Exercises weapons, pickups, melee and versus scoring in SampleScene. Play starts each fresh
 * scene and keeps the keyboard's WeaponManager in wm; Take equips a weapon by touching its pickup,
 * and Enemy stands a still drone ahead whose 1000 health turns damage into a readable number. Beat
 * and Until step to a chosen side of MusicManager's beat window, because most weapons deal or
 * charge differently on and off the beat.
 */
using System;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponTests : GameTest
{
    WeaponManager wm;

    // A fresh SampleScene; the keyboard's player is wm.
    void Play(GameType mode = GameType.SINGLEPLAYER, int pads = 0)
    {
        // Checked before Reset, so an exception from the previous scene fails the test, including
        // where one test calls Play for several modes.
        Assert.That(Host.Errors, Is.Empty, "the game threw");
        Host.Reset();
        Start("SampleScene", mode, pads);
        Host.Step();
        wm = Get<WeaponManager>("Player");
    }

    static GameObject[] Players() => GameObject.FindGameObjectsWithTag("Player");

    static void Steps(int n) { for (int i = 0; i < n; i++) Host.Step(); }

    /// <summary>
    /// Gives up silently after 500 steps so a condition that never holds cannot hang the run; the
    /// following asserts then fail instead.
    /// </summary>
    static void Until(Func<bool> done) { for (int i = 0; i < 500 && !done(); i++) Host.Step(); }

    // Steps to the first frame in (or out of) the beat window.
    static void Beat(bool on)
    {
        // Waiting first for the state to change lands the call at the start of a fresh window or
        // gap, even when the game is already in the requested state.
        Until(() => MusicManager.getBeat() != on);
        Until(() => MusicManager.getBeat() == on);
    }

    // Touches the player with a pickup by moving the pickup onto it.
    static void Touch(string pickup)
    {
        // Lifting the pickup away and stepping before placing it one unit above the first player
        // makes the next step a fresh contact, even if the two already overlapped.
        Transform t = Host.Find(pickup).transform;
        t.position = Vector3.up * 50f;
        Host.Step();
        t.position = Players()[0].transform.position + Vector3.up;
        Host.Step();
    }

    static HealthScript Away(GameObject player, float x = 9f, float z = 0f)
    {
        player.transform.position = new Vector3(x, 0f, z);
        Host.Step();
        return player.GetComponent<HealthScript>();
    }

    /// <summary>
    /// Relies on a pickup selecting the weapon it gives; the cast throws if another weapon ends up
    /// selected.
    /// </summary>
    T Take<T>(int slot) where T : Weapon
    {
        Touch("GunPickup" + slot);
        return (T)wm.GetCurrentSelectedWeapon();
    }

    // A still cell drone at eye height, z ahead of the player.
    static HealthScript Enemy(float z, float health = 1000f)
    {
        GameObject e = UnityEngine.Object.Instantiate(Prefabs.CellDrone().gameObject);
        e.transform.position = new Vector3(0f, 1.6f, z);
        // One Step runs before the controller is disabled, so the drone lives for a frame and then
        // stays where placed.
        Host.Step();
        e.GetComponent<EnemyController>().enabled = false;
        e.GetComponent<HealthScript>().health = health;
        return e.GetComponent<HealthScript>();
    }

    [Test]
    public void ClassLoadoutsArmTheirFirstWeaponAndNumberKeysSwitchWithinCount()
    {
        Play(GameType.CLASSES, 2);
        GameObject[] p = Players();
        string[] loadouts = { "Pistol Shotgun Sniper", "Pistol FireIceLauncher GrenadeLauncher", "Pistol Metronome" };
        for (int i = 0; i < 3; i++)
        {
            var m = p[i].GetComponent<WeaponManager>();
            Assert.That(string.Join(" ", Array.ConvertAll(m.weapons[..m.count], w => w.name)), Is.EqualTo(loadouts[i]));
            Assert.That(m.weapons[0].gameObject.activeSelf && !m.weapons[1].gameObject.activeSelf, Is.True);
        }
        Press(KeyCode.Mouse0);
        Assert.That(wm.weapons[0].clip, Is.EqualTo(11));
        // Alpha4 is past the count of 3, so the Sniper stays selected; the third player's
        // selection is untouched by the keyboard.
        Press(KeyCode.Alpha3);
        Press(KeyCode.Alpha4);
        Assert.That(wm.GetCurrentSelectedWeapon().name, Is.EqualTo("Sniper"));
        Assert.That(wm.weapons[0].gameObject.activeSelf, Is.False);
        Assert.That(Get<UnityEngine.UI.Text>("WeaponSelect").text, Is.EqualTo("Sniper\n6"));
        Assert.That(Get<UnityEngine.UI.Text>("Ammo").text, Is.EqualTo("5\n10"));
        Assert.That(p[2].GetComponent<WeaponManager>().currentWeaponIndex, Is.EqualTo(0));
    }

    [Test]
    public void AShotNeedsAWeaponALoadedClipTheWaitAndAnUnpausedGame()
    {
        Play();
        // With no weapon, this press has nothing to fire.
        Press(KeyCode.Mouse0);
        var pistol = Take<Pistol>(0);
        Press(KeyCode.Mouse0);
        // The second press falls in the fire wait, so only one round goes.
        Press(KeyCode.Mouse0);
        Assert.That(pistol.clip, Is.EqualTo(11), "the wait");
        Steps(10);
        pistol.clip = 0;
        Press(KeyCode.Mouse0);
        pistol.clip = 5;
        Press(KeyCode.Escape);
        Press(KeyCode.Mouse0);
        wm.PrimaryShoot();
        Assert.That(pistol.clip, Is.EqualTo(5));
        Press(KeyCode.Escape);
        // The key and the direct PrimaryShoot come within one wait after unpausing, so only one
        // round goes, 5 to 4.
        Press(KeyCode.Mouse0);
        wm.PrimaryShoot();
        Assert.That(pistol.clip, Is.EqualTo(4));
    }

    [Test]
    public void PistolGrowsOnTheBeatAndAutoBurstsFromABeatRunTheBonus()
    {
        Play();
        var pistol = Take<Pistol>(0);
        HealthScript target = Enemy(5);
        var dealt = "";
        foreach (bool on in new[] { true, true, false, true, true, true, true, true })
        {
            // Steps(11) clears the fire wait. Worked: damage read after each shot rises by 2 per
            // on-beat shot to a cap of 10 and falls to 2 after an off-beat one; 4 6 2 4 6 8 10 10
            // sums to the 50 the target lost.
            Steps(11);
            Beat(on);
            Press(KeyCode.Mouse0);
            dealt += pistol.damage + " ";
        }
        Assert.That(dealt, Is.EqualTo("4 6 2 4 6 8 10 10 "));
        Assert.That(target.health, Is.EqualTo(950));

        // Bursts now; each round fired on a true beat adds 2 to a base damage of 1, and a burst
        // started off the beat drops back to fireRate 6 and damage 1.
        Press(KeyCode.Mouse1);
        pistol.clip = 30;
        Until(MusicManager.getTrueBeat);
        Steps(24);
        Host.Key(KeyCode.Mouse0, true);
        int onTrueBeat = 0;
        for (int i = 0; i < 80; i++)
        {
            int before = pistol.clip;
            Host.Step();
            if (pistol.clip < before && MusicManager.getTrueBeat()) onTrueBeat++;
        }
        Assert.That(onTrueBeat, Is.GreaterThan(0));
        Assert.That(pistol.fireRate, Is.EqualTo(10));
        Assert.That(pistol.damage, Is.EqualTo(1 + 2 * onTrueBeat));
        Assert.That(log.ToString(), Does.Contain("Bonus!"));
        Host.Key(KeyCode.Mouse0, false);
        Beat(false);
        Host.Key(KeyCode.Mouse0, true);
        Steps(3);
        Assert.That(pistol.fireRate, Is.EqualTo(6));
        Assert.That(pistol.damage, Is.EqualTo(1));
    }

    [Test]
    public void TheFirstPistolStreakGetsFourBonuses()
    {
        Play();
        var pistol = Take<Pistol>(0);
        for (int i = 0; i < 5; i++)
        {
            Steps(11);
            Beat(true);
            Press(KeyCode.Mouse0);
        }
        // Following the 4 6 8 10 climb, the fifth on-beat shot already sits at the cap.
        Assert.That(pistol.damage, Is.EqualTo(10));
    }

    [Test]
    public void TheFirstBurstAfterASwapFromSingleShotsStartsTheBonusOnTheBeat()
    {
        Play();
        var pistol = Take<Pistol>(0);
        Steps(50);
        Beat(false);
        Press(KeyCode.Mouse0);
        Press(KeyCode.Mouse1);
        Beat(true);
        Press(KeyCode.Mouse0);
        // The off-beat single shot before the swap must not keep the first on-beat burst from the
        // bonus rate.
        Assert.That(pistol.fireRate, Is.EqualTo(10));
    }

    [Test]
    public void ShotgunPelletsGrowOnTheBeatAndTheSecondarySpendsThreeShells()
    {
        Play();
        var shotgun = Take<Shotgun>(1);
        HealthScript target = Enemy(2);
        Beat(true);
        Press(KeyCode.Mouse0);
        Press(KeyCode.Mouse0);
        // Worked: an on-beat shot deals 18 and the second press falls in the wait; an off-beat
        // shot adds 6, for 24; the on-beat secondary deals 48, leaving the clip at 1 after two
        // shells and three.
        Assert.That(target.health, Is.EqualTo(1000 - 18), "18 pellets, then the wait");
        Beat(true);
        Beat(false);
        Press(KeyCode.Mouse0);
        Assert.That(target.health, Is.EqualTo(1000 - 24));
        Beat(true);
        Press(KeyCode.Mouse1);
        Press(KeyCode.Mouse1);
        Assert.That(target.health, Is.EqualTo(1000 - 24 - 48));
        Assert.That(shotgun.clip, Is.EqualTo(1));
    }

    [Test]
    public void SniperFiresFourBeatShotsInARowAndZoomUndoesOnMeleeAndSwitch()
    {
        Play();
        var sniper = Take<Sniper>(2);
        HealthScript target = Enemy(5);
        var music = Get<MusicManager>("Music");
        // SetEasyMode is a toggle here: on for the five shots 50 steps apart, so all count as on
        // the beat, and off again before the off-beat and on-beat pair after reloading.
        music.SetEasyMode();
        for (int i = 0; i < 5; i++) { Press(KeyCode.Mouse0); Steps(50); }
        music.SetEasyMode();
        Assert.That(target.health, Is.EqualTo(1000 - 24));
        Press(KeyCode.R);
        Beat(false);
        Press(KeyCode.Mouse0);
        Steps(50);
        Beat(true);
        Press(KeyCode.Mouse0);
        Assert.That(target.health, Is.EqualTo(1000 - 36));

        var cam = Get<Camera>("Main Camera");
        var view = Get<ControlsManager>("View Root");
        Press(KeyCode.Mouse1);
        // Nine steps let the zoom finish; melee with F, or a switch after zooming again, must
        // restore field of view 60 and sensitivity 2.
        Steps(9);
        Assert.That((cam.fieldOfView, view.Sensitivity), Is.EqualTo((20f, 1f)));
        Press(KeyCode.F);
        Assert.That((cam.fieldOfView, view.Sensitivity, sniper.zoomed), Is.EqualTo((60f, 2f, false)));
        Press(KeyCode.Mouse1);
        Press(KeyCode.Alpha1);
        Assert.That((cam.fieldOfView, view.Sensitivity, sniper.zoomed), Is.EqualTo((60f, 2f, false)));
    }

    [Test]
    public void MetronomeChargesOncePerBeatLosesAStepOffItAndFireSpendsIt()
    {
        Play();
        var metronome = Take<Metronome>(5);
        HealthScript target = Enemy(5);
        var text = Get<UnityEngine.UI.Text>("CountBoost");
        // Two presses per beat must charge only once, shown by five Charge triggers in five beats;
        // the off-beat press after them costs a step, read as "51 2".
        for (int i = 0; i < 5; i++) { Beat(true); Press(KeyCode.Mouse1); Press(KeyCode.Mouse1); }
        Assert.That(text.text, Does.StartWith("101 4"));
        Assert.That(metronome.GetComponent<Animator>().triggers.FindAll(t => t == "Charge").Count, Is.EqualTo(5));
        Beat(false);
        Press(KeyCode.Mouse1);
        Beat(true);
        Beat(false);
        Assert.That(text.text, Does.StartWith("51 2"));
        Press(KeyCode.Mouse0);
        Assert.That(target.health, Is.EqualTo(1000 - 51));
        Assert.That(metronome.damage, Is.EqualTo(1));
    }

    [Test]
    public void GrenadesExplodeOnTheFourthTrueBeatAndTheAreaHurtsTwoPerBeat()
    {
        Play();
        Take<GrenadeLauncher>(4);
        HealthScript target = Enemy(5);
        foreach (string grenade in new[] { "Traditional_Grenade", "Spider_Grenade" })
        {
            // Each grenade is fired on a true beat and must be gone after four true beats, the
            // spider grenade parented to the target meanwhile; Mouse1 cycles to the next grenade
            // type.
            Until(MusicManager.getTrueBeat);
            Press(KeyCode.Mouse0);
            GameObject g = Host.Find(grenade + "(Clone)");
            int beats = 0;
            Transform stuck = null;
            Until(() => { if (MusicManager.getTrueBeat()) beats++; if (g != null) stuck = g.transform.parent; return g == null; });
            Assert.That((beats, stuck), Is.EqualTo((4, grenade == "Spider_Grenade" ? target.transform : null)), grenade);
            Press(KeyCode.Mouse1);
        }
        Assert.That(target.health, Is.EqualTo(1000 - 24));
        Assert.That(log.ToString(), Does.Contain("Curr is Spider_Grenade"));
        Until(MusicManager.getTrueBeat);
        Press(KeyCode.Mouse0);
        Host.Step();
        // The area is a trigger sphere, and before it goes it takes 20 more from the target.
        GameObject area = Host.Find("AOF_Grenade(Clone)");
        Assert.That(area.GetComponent<SphereCollider>().isTrigger, Is.True);
        Until(() => area == null);
        Assert.That(target.health, Is.EqualTo(1000 - 24 - 20));
        Press(KeyCode.Mouse1);
        Assert.That(log.ToString(), Does.Contain("Curr is AOF_Grenade"));
    }

    [Test]
    public void IceFreezesOnATrueBeatOrSlowsAndTheFireballBurnsHarderOnTheBeat()
    {
        Play();
        var launcher = Take<Fire_Ice_Launcher>(3);
        HealthScript first = Enemy(3);
        Until(MusicManager.getTrueBeat);
        // The 23 steps time the shot so the following step is a true beat, as asserted; the
        // controller is enabled only afterwards, to report FROZEN.
        Steps(23);
        Press(KeyCode.Mouse0);
        Host.Step();
        Assert.That(MusicManager.getTrueBeat(), Is.True);
        first.GetComponent<EnemyController>().enabled = true;
        Host.Step();
        Assert.That(first.GetComponent<EnemyController>().enemyState, Is.EqualTo(EnemyState.FROZEN));
        UnityEngine.Object.Destroy(first.gameObject);

        var enemy = Enemy(3).GetComponent<EnemyController>();
        Beat(true);
        Beat(false);
        // Off the beat, ice only slows, and the fireball burns 8 on the beat against 6 off it.
        Press(KeyCode.Mouse0);
        Host.Step();
        Assert.That(enemy.coldVar, Is.EqualTo(0.5f));
        Beat(true);
        Press(KeyCode.Mouse1);
        Host.Step();
        Assert.That(enemy.burnAttack, Is.EqualTo(8));
        Beat(false);
        Press(KeyCode.Mouse1);
        Host.Step();
        Assert.That(enemy.burnAttack, Is.EqualTo(6));
        Assert.That(launcher.clip, Is.EqualTo(2));
        // Spent shots go once their sound has played.
        Host.Run(0.6f);
        Assert.That(Host.Find("Ice(Clone)") ?? Host.Find("Fireball(Clone)"), Is.Null);
    }

    [Test]
    public void ReloadTopsUpTheClipAndAmmoPickupsTopUpTheReserve()
    {
        Play();
        Touch("Ammo1");
        Assert.That(Get<ammo>("Ammo1").bulletCount, Is.EqualTo(6), "no weapon, no use");
        Take<Pistol>(0);
        var shotgun = Take<Shotgun>(1);
        // Worked: clip 2 with 3 in reserve reloads to 5 and empties the reserve; with 10 it fills
        // to 6, moving 4 and leaving 6. A third R on a full clip sets no Reload trigger.
        foreach (var (ammo, clip, left) in new[] { (3, 5, 0), (10, 6, 6) })
        {
            (shotgun.clip, shotgun.ammo) = (2, ammo);
            Press(KeyCode.R);
            Assert.That((shotgun.clip, shotgun.ammo), Is.EqualTo((clip, left)));
        }
        Press(KeyCode.R);
        Assert.That(shotgun.GetComponent<Animator>().triggers.FindAll(t => t == "Reload").Count, Is.EqualTo(2));
        // Worked: with 21 in reserve the pickup gives 3, reaching 24 and keeping 3; with 20 it
        // gives its last 3 and is removed.
        shotgun.ammo = 21;
        Touch("Ammo1");
        Assert.That((shotgun.ammo, Get<ammo>("Ammo1").bulletCount), Is.EqualTo((24, 3)));
        shotgun.ammo = 20;
        Touch("Ammo1");
        Assert.That(shotgun.ammo, Is.EqualTo(23));
        Assert.That(Host.Find("Ammo1"), Is.Null);
    }

    [Test]
    public void AnAmmoPickupPassesOverAVersusPlayerWithoutThatSlotsWeapon()
    {
        Play(GameType.VERSUS);
        // The player holds only GunPickup4's weapon, so Ammo1 must pass over it and keep 6.
        Touch("GunPickup4");
        Touch("Ammo1");
        Assert.That(Get<ammo>("Ammo1").bulletCount, Is.EqualTo(6));
    }

    [Test]
    public void MeleeHitsEachTargetOnceASwingAndOtherPlayersOnlyInVersus()
    {
        Play(GameType.VERSUS, 1);
        HealthScript other = Away(Players()[1], 0f, 2.5f);
        Transform melee = Take<Pistol>(0).transform.Find("Melee");
        // Two F presses in one swing hit the player 2.5 ahead once for 5 and spare the swinger;
        // after switching to co-op a new swing deals nothing to players.
        Press(KeyCode.F);
        Press(KeyCode.F);
        Assert.That((other.health, Get<HealthScript>("Player").health), Is.EqualTo((95f, 100f)));
        Steps(50);
        Assert.That(melee.gameObject.activeSelf, Is.False);
        Controller_Count.instance.gametype = GameType.CO_OP;
        Press(KeyCode.F);
        Assert.That(other.health, Is.EqualTo(95));
    }

    [Test]
    public void GunPickupsArmTheToucherEveryCoOpPlayerOrNobodyInClasses()
    {
        foreach (var (mode, counts) in new[] { (GameType.SINGLEPLAYER, "1"), (GameType.CO_OP, "1 1"), (GameType.CLASSES, "3 3") })
        {
            Play(mode, 1);
            // The second player is moved away so only the first touches; co-op still arms both,
            // classes keeps the loadout counts of 3, and every mode uses the pickup up.
            if (mode != GameType.SINGLEPLAYER) Away(Players()[1]);
            Touch("GunPickup1");
            GameObject[] p = Players();
            Assert.That(string.Join(" ", Array.ConvertAll(p, g => g.GetComponent<WeaponManager>().count)), Is.EqualTo(counts), mode.ToString());
            Assert.That(Host.Find("GunPickup1"), Is.Null);
            if (mode != GameType.CLASSES) Assert.That(p[0].GetComponent<WeaponManager>().GetCurrentSelectedWeapon().name, Is.EqualTo("Shotgun"));
        }
    }

    [Test]
    public void VersusPickupsFillTwoSlotsThenInteractSwapsTheHeldWeapon()
    {
        Play(GameType.VERSUS, 1);
        Away(Players()[1]);
        Touch("GunPickup0");
        Touch("GunPickup1");
        Touch("GunPickup2");
        Assert.That(Host.Find("GunPickup2"), Is.Not.Null, "no swap without interact");
        // Pistol and shotgun fill both slots, so the sniper pickup waits for E, which swaps out
        // the held shotgun and drops it as GunPickup1 at the player's position.
        Press(KeyCode.E);
        Host.Step();
        Assert.That(Array.ConvertAll(wm.weapons, w => w.name), Is.EqualTo(new[] { "Pistol", "Sniper" }));
        Assert.That(wm.weapons[1].gameObject.activeSelf && Host.Find("Shotgun") == null, Is.True);
        Assert.That((Host.Find("GunPickup0"), Host.Find("GunPickup2")), Is.EqualTo(((GameObject)null, (GameObject)null)));
        Assert.That(Host.Find("GunPickup1").transform.position, Is.EqualTo(wm.transform.position));
        Assert.That(wm.gunPickup, Is.False);
    }

    [Test]
    public void VersusKillsScoreOnceAndTheWinningScoreReturnsToTheMenu()
    {
        Play(GameType.VERSUS, 1);
        HealthScript other = Away(Players()[1], 0f, 3f);
        Take<Pistol>(0);
        other.health = 2;
        Beat(false);
        Press(KeyCode.Mouse0);
        Steps(10);
        Press(KeyCode.Mouse0);
        // Two shots at a two-health opponent, 10 steps apart, must score one point, not two.
        Assert.That(Controller_Count.instance.Scorekeeper, Is.EqualTo(new[] { 1, 0 }));
        Away(other.gameObject);
        Enemy(5, 2);
        // Locked before the shot that logs "You win!", so the menu load between 2.9 and 3.1 s
        // later visibly frees and shows the cursor.
        Cursor.lockState = CursorLockMode.Locked;
        Beat(false);
        Press(KeyCode.Mouse0);
        Assert.That(log.ToString(), Does.Contain("You win!"));
        Host.Run(2.9f);
        Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("SampleScene"));
        Host.Run(0.2f);
        Assert.That(SceneManager.GetActiveScene().name, Is.EqualTo("menu"));
        Assert.That((Cursor.lockState, Cursor.visible, MusicManager.theMusic.isPlaying), Is.EqualTo((CursorLockMode.None, true, false)));
    }
}
