/*
 * Drives each enemy kind through its beat-locked behaviour in the sample scene and Level1. This
 * covers patrol moves, chases started by the player coming near, half-beat melee strikes and shots
 * of a set speed. Helpers step the host to the next true beat or until a condition holds, stand
 * the player beside an enemy and read an enemy's cell colour. Random is seeded before every test
 * so random choices repeat. Later tests cover freezing, burning, death, spawners, the locked
 * room's waves and the door's cycle.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.AI;

public class EnemyTests : GameTest
{
    static GameObject Player => Host.Find("Player");
    static HealthScript PlayerHealth => Player.GetComponent<HealthScript>();

    // Steps to the end of the next frame whose physics step fell on a true beat.
    static void ToBeat()
    {
        // The do-while always takes at least one step, so a call made on a true beat moves on to
        // the next one instead of returning at once.
        do Host.Step(); while (!MusicManager.getTrueBeat());
    }

    static void StepUntil(System.Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Step();
        // The condition is checked again after the loop, so one met on the last allowed frame
        // still passes.
        Assert.That(done(), Is.True, "timed out");
    }

    // Stands the player dx to the side of the enemy, on the floor.
    static void Near(Component enemy, float dx) =>
        Player.transform.position = new Vector3(enemy.transform.position.x + dx, 0f, enemy.transform.position.z);

    /// <summary>
    /// Found by clone name, so this is null until an enemy fires.
    /// </summary>
    static GameObject Shot => Host.Find("Cellblast(Clone)");

    static Color Colour(Component enemy) => enemy.transform.Find("cell").GetComponent<Renderer>().material.color;

    /// <summary>
    /// NUnit runs the base class's SetUp before this one, so the seed is set after the host reset.
    /// </summary>
    [SetUp]
    public void Seed() => Random.InitState(7);

    [Test]
    public void CellDronePatrolsOnThreeBeatsThenChasesAndStrikesOnHalfBeats()
    {
        Start("SampleScene");
        var drone = Get<CellController>("CellDrone");
        var agent = drone.GetComponent<NavMeshAgent>();
        int moves = 0;
        for (int beat = 0; beat < 6; beat++)
        {
            ToBeat();
            // A destination different from the drone's own position counts as a move on that beat;
            // six true beats must give exactly two.
            if (agent.destination != drone.transform.position) moves++;
        }
        Assert.That(moves, Is.EqualTo(2));

        // Six units away starts the chase within one step: the drone screams, heads straight at
        // the player and sets its speed from that frame's beat flag (2 on the beat, 4 off it).
        Near(drone, 6f);
        Host.Step();
        Assert.That(drone.enemyState, Is.EqualTo(EnemyState.CHASE));
        Assert.That(drone.GetComponent<AudioSource>().clip.name, Is.EqualTo("scream"));
        Assert.That(agent.destination, Is.EqualTo(Player.transform.position));
        Assert.That(agent.speed, Is.EqualTo(MusicManager.getBeat() ? 2f : 4f));

        Host.Run(2f);
        // The fourth child is the melee object: it must be active exactly on half-beat frames,
        // when the cell is Color(255, 0, 0), and green otherwise.
        GameObject melee = drone.transform.GetChild(3).gameObject;
        int strikes = 0;
        for (int i = 0; i < 30; i++)
        {
            Host.Step();
            bool half = MusicManager.getHalfBeat();
            strikes += half ? 1 : 0;
            Assert.That(melee.activeSelf, Is.EqualTo(half));
            Assert.That(Colour(drone), Is.EqualTo(half ? new Color(255, 0, 0) : Color.green));
        }
        Assert.That(strikes, Is.GreaterThan(0));
    }

    [Test]
    public void VirusChasesFiringAShotAt60ThatHitsThePlayer()
    {
        Start("SampleScene");
        var virus = Get<VirusController>("Virus");
        Near(virus, 8f);
        // Eight units away starts the virus's chase; the shot leaves at 60 within one degree of
        // the player and takes the player's health from 100 to 90.
        StepUntil(() => Shot != null);
        Assert.That(virus.enemyState, Is.EqualTo(EnemyState.CHASE));
        Vector3 velocity = Shot.GetComponent<Rigidbody>().velocity;
        Assert.That(velocity.magnitude, Is.EqualTo(60f).Within(0.01f));
        Assert.That(Vector3.Angle(velocity, Player.transform.position - Shot.transform.position), Is.LessThan(1f));
        Host.Run(0.5f);
        Assert.That(PlayerHealth.health, Is.EqualTo(90f));
    }

    [Test]
    public void VirusTakesItsOwnColourBackAfterAStrike()
    {
        Start("SampleScene");
        var virus = Get<VirusController>("Virus");
        bool struck = false;
        // Keeps the player 1.5 units away each frame and stops on the first frame after a half
        // beat, so the colour is read just as a strike ends.
        for (int i = 0; i < 60 && !(struck && !MusicManager.getHalfBeat()); i++)
        {
            Near(virus, 1.5f);
            Host.Step();
            struck |= MusicManager.getHalfBeat();
        }
        Assert.That(struck, Is.True);
        Assert.That(Colour(virus), Is.EqualTo(Color.green));
    }

    [Test]
    public void FlyingDroneTeleportsInItsZoneThenChasesFiringAt20()
    {
        Start("SampleScene");
        // One step lets the spawner create the flying drone clone before it is looked up.
        Host.Step();
        var drone = Get<FlyingDroneController>("FlyingDrone(Clone)");
        Vector3 zone = Host.Find("FlyingDrone_Spawner").transform.position;
        int jumps = 0;
        Vector3 last = drone.transform.position;
        for (int beat = 0; beat < 8; beat++)
        {
            ToBeat();
            // On each true beat the drone stays within 8 units of its spawner; over eight beats it
            // must change position exactly twice.
            Assert.That(Vector3.Distance(drone.transform.position, zone), Is.LessThanOrEqualTo(8f));
            if (drone.transform.position != last) jumps++;
            last = drone.transform.position;
        }
        Assert.That(jumps, Is.EqualTo(2));

        // At 15 units the flying drone chases and fires at 20, and it moves again on the next true
        // beat.
        Near(drone, 15f);
        StepUntil(() => Shot != null);
        Assert.That(drone.enemyState, Is.EqualTo(EnemyState.CHASE));
        Assert.That(Shot.GetComponent<Rigidbody>().velocity.magnitude, Is.EqualTo(20f).Within(0.01f));
        last = drone.transform.position;
        ToBeat();
        Assert.That(drone.transform.position, Is.Not.EqualTo(last));
    }

    [Test]
    public void MetaphaseSplitsTwoChildrenThatHeadForThePlayerAndStrike()
    {
        Start("SampleScene");
        var cell = Get<MetaphaseController>("Metaphase");
        Near(cell, 6f);
        // The first split gives two children and hides the bloated cell, which shows again on the
        // next true beat.
        StepUntil(() => cell.children.Count > 0);
        Assert.That(cell.children.Count, Is.EqualTo(2));
        Assert.That(cell.transform.Find("bloatedCell").gameObject.activeSelf, Is.False);
        var child = (Metaphase_Child)cell.children[0];
        float before = Vector3.Distance(child.transform.position, Player.transform.position);
        Host.Step();
        // In one step a child closes on the player by 0.05, e.g. from 6.00 to 5.95, within 0.001.
        Assert.That(Vector3.Distance(child.transform.position, Player.transform.position), Is.EqualTo(before - 0.05f).Within(0.001f));
        ToBeat();
        Assert.That(cell.transform.Find("bloatedCell").gameObject.activeSelf, Is.True);

        StepUntil(() => PlayerHealth.health < 100f);
        // The first hit leaves 60 or 50, and the child that struck has both collider and renderer
        // off.
        Assert.That(PlayerHealth.health, Is.EqualTo(60f).Or.EqualTo(50f));
        var hit = cell.children.Cast<Metaphase_Child>().First(c => !c.GetComponent<Collider>().enabled);
        Assert.That(hit.GetComponent<MeshRenderer>().enabled, Is.False);
    }

    [Test]
    public void MetaphaseKeepsAtMostFourChildrenAndDropsDestroyedOrDeadOnes()
    {
        Start("SampleScene");
        var cell = Get<MetaphaseController>("Metaphase");
        Near(cell, 6f);
        Host.Step();
        // One step near the cell starts splitting; the player then stands far off, and after five
        // seconds exactly four children exist, matching four tagged clones.
        Player.transform.position = new Vector3(80f, 0f, 45f);
        Host.Run(5f);
        Assert.That(cell.children.Count, Is.EqualTo(4));
        Assert.That(GameObject.FindGameObjectsWithTag("Enemy").Count(g => g.name == "MetaphaseChild(Clone)"), Is.EqualTo(4));
        var first = (Metaphase_Child)cell.children[0];
        // One child is destroyed and another hurt; two seconds later the list is back to four and
        // no longer holds the destroyed child.
        Object.Destroy(first.gameObject);
        ((Metaphase_Child)cell.children[1]).GetComponent<HealthScript>().ApplyDamage(5f);
        Host.Run(2f);
        Assert.That(cell.children.Count, Is.EqualTo(4));
        Assert.That(cell.children.Contains(first), Is.False);
    }

    [Test]
    public void EnemyShotHidesAndHurtsThePlayer()
    {
        Start("SampleScene");
        ToBeat();
        // A shot at (0, 1, 0) one frame after a true beat costs the player 10, hides its mesh and
        // collider and plays its sound.
        GameObject shot = Object.Instantiate(Prefabs.Cellblast());
        shot.transform.position = new Vector3(0f, 1f, 0f);
        Host.Step();
        Assert.That(PlayerHealth.health, Is.EqualTo(90f));
        Assert.That(shot.GetComponent<MeshRenderer>().enabled || shot.GetComponent<Collider>().enabled, Is.False);
        Assert.That(shot.GetComponent<AudioSource>().isPlaying, Is.True);
    }

    [Test]
    public void EnemyShotDealsTwoLessOnATrueBeatAndHurtsNoEnemy()
    {
        Start("SampleScene");
        var drone = Get<CellController>("CellDrone");
        ToBeat();
        // ToBeat plus 24 steps puts the next step on a true beat, as asserted below; there a shot
        // costs the player 8, and one inside the drone leaves its 20 health whole.
        for (int i = 0; i < 24; i++) Host.Step();
        foreach (Vector3 at in new[] { new Vector3(0f, 1f, 0f), drone.transform.position })
            Object.Instantiate(Prefabs.Cellblast()).transform.position = at;
        Host.Step();
        Assert.That(MusicManager.getTrueBeat(), Is.True);
        Assert.That(PlayerHealth.health, Is.EqualTo(92f));
        Assert.That(drone.GetComponent<HealthScript>().health, Is.EqualTo(20f));
        // Both shots end with their colliders off.
        Assert.That(GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "Cellblast(Clone)").All(g => !g.GetComponent<Collider>().enabled));
    }

    static EnemyController[] AllKinds()
    {
        // Adds a Metaphase child at (0, 1, 60) aimed at the player, so five controller kinds are
        // covered.
        var child = Object.Instantiate(Prefabs.MetaphaseChild());
        child.transform.position = new Vector3(0f, 1f, 60f);
        child.giveTarget(Player.transform);
        return new EnemyController[] { Get<CellController>("CellDrone"), Get<VirusController>("Virus"),
            Get<FlyingDroneController>("FlyingDrone(Clone)"), Get<MetaphaseController>("Metaphase"), child };
    }

    /// <summary>
    /// A kind without a NavMeshAgent counts as speed 0.
    /// </summary>
    static float Speed(EnemyController e) => e.GetComponent<NavMeshAgent>()?.speed ?? 0f;

    // With two players too, each kind counts its freeze once a true beat; a second freeze while
    // frozen starts the count again and still thaws to the state and speed from before.
    [TestCase(GameType.SINGLEPLAYER)]
    [TestCase(GameType.CO_OP)]
    public void IceOnTheBeatFreezesEachKindForSixTrueBeats(GameType mode)
    {
        Start("SampleScene", mode, 1);
        Host.Step();
        EnemyController[] kinds = AllKinds();
        Host.Step();
        // Speeds are taken before any freeze so they can be compared after the thaw.
        float[] speeds = kinds.Select(Speed).ToArray();
        foreach (EnemyController e in kinds) e.Freeze(-1);
        Host.Step();
        // The second freeze one step later restarts the count: every kind is FROZEN at speed 0 on
        // true beats 1 to 5 and back to PATROL at its old speed on beat 6.
        foreach (EnemyController e in kinds) e.Freeze(-1);
        for (int beat = 1; beat <= 6; beat++)
        {
            ToBeat();
            foreach (EnemyController e in kinds)
            {
                Assert.That(e.enemyState, Is.EqualTo(beat < 6 ? EnemyState.FROZEN : EnemyState.PATROL), e.name + " beat " + beat);
                if (beat < 6) Assert.That(Speed(e), Is.EqualTo(0f));
            }
        }
        Assert.That(kinds.Select(Speed), Is.EqualTo(speeds));
    }

    [Test]
    public void AFreezePutsTheBurnOutAndHolds()
    {
        Start("SampleScene");
        Host.Step();
        EnemyController[] kinds = AllKinds();
        Host.Step();
        foreach (EnemyController e in kinds)
        {
            // Burn(8) then Freeze(0) on one frame must read FROZEN with burnAttack 0 at the next
            // true beat.
            e.Burn(8);
            e.Freeze(0);
        }
        ToBeat();
        Assert.That(kinds.Select(e => e.enemyState + " " + e.burnAttack), Is.All.EqualTo("FROZEN 0"));
    }

    [Test]
    public void WithTwoPlayersTheDroneStrikesTheNearOneWhileTheOtherIsFar()
    {
        Start("SampleScene", GameType.CO_OP, 1);
        var drone = Get<CellController>("CellDrone");
        Host.Step();
        // In CO_OP with one pad there are two players; only the first is placed, 2 units from the
        // drone, and the melee object must show in at least one of 60 frames.
        Near(drone, 2f);
        GameObject melee = drone.transform.GetChild(3).gameObject;
        int strikes = 0;
        for (int i = 0; i < 60; i++, Host.Step()) strikes += melee.activeSelf ? 1 : 0;
        Assert.That(strikes, Is.GreaterThan(0));
    }

    [Test]
    public void SlowFreezesOnTheNextBeatFireBurnsAndThawsAndFreezePutsBurnOut()
    {
        Start("SampleScene");
        var drone = Get<CellController>("CellDrone");
        var cell = Get<MetaphaseController>("Metaphase");
        Host.Step();
        // With coldVar 0.5 the drone reads FROZEN on the four true beats after the next one and
        // PATROL on the fifth.
        drone.coldVar = 0.5f;
        ToBeat();
        for (int beat = 1; beat < 5; beat++, ToBeat())
            Assert.That(drone.enemyState, Is.EqualTo(EnemyState.FROZEN), "beat " + beat);
        Assert.That(drone.enemyState, Is.EqualTo(EnemyState.PATROL));

        var health = cell.GetComponent<HealthScript>();
        // A Burn(6) run for seven true beats leaves the cell at 20 health with burnAttack 0.
        cell.Burn(6);
        for (int beat = 0; beat < 7; beat++) ToBeat();
        Assert.That((health.health, cell.burnAttack), Is.EqualTo((20f, 0)));

        cell.Freeze(-1);
        Host.Step();
        // Burning a frozen cell thaws it to PATROL within a step with burnAttack 0.
        cell.Burn(8);
        Host.Step();
        Assert.That((cell.enemyState, cell.burnAttack), Is.EqualTo((EnemyState.PATROL, 0)));

        cell.Burn(8);
        ToBeat();
        // A freeze one true beat into a burn stops it: two beats later health is 16 and both
        // burning and burnAttack are 0.
        cell.Freeze(-1);
        ToBeat();
        ToBeat();
        Assert.That((health.health, cell.burning, cell.burnAttack), Is.EqualTo((16f, 0, 0)));
    }

    [Test]
    public void EnemyHitWidensItsLookWhileChasingAndAtZeroFallsAndGoes()
    {
        Start("SampleScene");
        var drone = Get<CellController>("CellDrone");
        var health = drone.GetComponent<HealthScript>();
        Host.Step();
        // A hit while patrolling leaves lookRadius at 10; a hit while chasing widens it to 50 and
        // plays the dead clip.
        health.ApplyDamage(1f);
        Assert.That(drone.lookRadius, Is.EqualTo(10f));
        Near(drone, 6f);
        Host.Step();
        health.ApplyDamage(1f);
        Assert.That(drone.lookRadius, Is.EqualTo(50f));
        var audio = drone.GetComponent<AudioSource>();
        Assert.That(audio.clip.name == "dead" && audio.isPlaying, Is.True);

        // 1 + 1 + 18 empties the 20 health, and the extra 5 leaves it at 0. The body then falls
        // under gravity with the controller and agent off.
        health.ApplyDamage(18f);
        health.ApplyDamage(5f);
        var body = drone.GetComponent<Rigidbody>();
        Assert.That((health.health, body.isKinematic, body.useGravity), Is.EqualTo((0f, false, true)));
        Assert.That(drone.enabled || drone.GetComponent<NavMeshAgent>().enabled, Is.False);
        // The drone still exists 0.4 s after death and is gone by 0.6 s.
        Host.Run(0.4f);
        Assert.That(drone == null, Is.False);
        Host.Run(0.2f);
        Assert.That(drone == null, Is.True);
    }

    [Test]
    public void SpawnersMakeOneEnemyAndAnotherOnTheBeatAfterItIsDestroyed()
    {
        Start("Level1");
        Host.Step();
        // Each clone starts on its spawner; once destroyed, a new one appears at the same spot
        // within 30 frames, on a true beat.
        foreach (var (name, spawner) in new[] { ("CellDrone(Clone)", "Enemy_Spawner"), ("FlyingDrone(Clone)", "FlyingDrone_Spawner") })
        {
            Vector3 at = Host.Find(spawner).transform.position;
            Assert.That(Host.Find(name).transform.position, Is.EqualTo(at));
            Object.Destroy(Host.Find(name));
            Host.Step();
            StepUntil(() => Host.Find(name) != null, 30);
            Assert.That(MusicManager.getTrueBeat(), Is.True);
            Assert.That(Host.Find(name).transform.position, Is.EqualTo(at));
        }
        Assert.That(Get<FlyingDroneController>("FlyingDrone(Clone)").comfortzone, Is.EqualTo(Get<Teleport_Comfort>("FlyingDrone_Spawner")));
    }

    [Test]
    public void SpawnersSharingAPrefabEachRespawnAtTheirOwnPlace()
    {
        Start("Level1");
        Host.Step();
        foreach (string spawner in new[] { "Enemy_Spawner", "FlyingDrone_Spawner" })
        {
            Vector3 at = Host.Find(spawner).transform.position;
            // A copy of the spawner 100 units away uses the same prefab, yet destroying the enemy
            // at the original spot must bring one back there.
            Object.Instantiate(Host.Find(spawner)).transform.position = at + Vector3.right * 100f;
            Host.Step();
            Object.Destroy(GameObject.FindGameObjectsWithTag("Enemy").First(e => e.transform.position == at));
            Host.Step();
            StepUntil(() => GameObject.FindGameObjectsWithTag("Enemy").Any(e => e.transform.position == at), 30);
        }
    }

    /// <summary>
    /// Room enemies are Enemy-tagged objects beyond z = 40.
    /// </summary>
    static GameObject[] RoomEnemies() => GameObject.FindGameObjectsWithTag("Enemy").Where(g => g.transform.position.z > 40f).ToArray();

    [Test]
    public void LockedRoomRunsThreeWavesThenLoadsTheMenu()
    {
        Start("Level1");
        Host.Step();
        // One step at z = 38 starts the locked room; the player then goes back to the origin.
        Player.transform.position = new Vector3(0f, 0f, 38f);
        Host.Step();
        Player.transform.position = Vector3.zero;
        var door = Get<Door>("Door");
        for (int wave = 0; wave < 3; wave++)
        {
            for (int k = 0; k < 6; k++)
            {
                GameObject[] before = RoomEnemies();
                ToBeat();
                // Exactly one new room enemy appears per true beat, six per wave, with the door's
                // status false throughout.
                GameObject made = RoomEnemies().Except(before).Single();
                // In the third wave the last two shift by two: k = 4 uses RoomSpawn6 and k = 5
                // uses RoomSpawn7, both flying drones with comfort zone k - 4, i.e. ComfortZone0
                // and ComfortZone1.
                int point = wave == 2 && k >= 4 ? k + 2 : k;
                Assert.That(made.transform.position, Is.EqualTo(Host.Find("RoomSpawn" + point).transform.position));
                if (point > 5) Assert.That(made.GetComponent<FlyingDroneController>().comfortzone.name, Is.EqualTo("ComfortZone" + (k - 4)));
                Assert.That(door.status, Is.False);
            }
            // The last wave is cleared two steps before a true beat: past it nothing spawns.
            if (wave == 2) for (int s = 0; s < 22; s++) Host.Step();
            // Clearing the room lets the next wave begin; after the third, LockedRoom is still
            // present at 1.9 s, and by 2.1 s the cursor is locked and the menu's Campaign object
            // exists.
            foreach (GameObject enemy in RoomEnemies()) Object.Destroy(enemy);
        }
        Host.Run(1.9f);
        Assert.That(Host.Find("LockedRoom"), Is.Not.Null);
        Host.Run(0.2f);
        Assert.That(Cursor.lockState, Is.EqualTo(CursorLockMode.Locked));
        Assert.That(Host.Find("Campaign"), Is.Not.Null);
    }

    [Test]
    public void DoorCyclesOverSixBeatsAndSinksBackWhenShut()
    {
        Start("SampleScene");
        var door = Get<Door>("Door");
        Host.Step();
        // The door starts at 0.8, is between 10 and 10.8 two true beats later, and drops 0.8 in
        // the step after the third beat.
        Assert.That(door.transform.position.y, Is.EqualTo(0.8f).Within(0.001f));
        for (int beat = 0; beat < 2; beat++) ToBeat();
        Assert.That(door.transform.position.y, Is.InRange(10f, 10.8f));
        ToBeat();
        float top = door.transform.position.y;
        Host.Step();
        Assert.That(door.transform.position.y, Is.EqualTo(top - 0.8f).Within(0.001f));
        for (int beat = 0; beat < 3; beat++) ToBeat();
        Host.Run(0.1f);
        Assert.That(door.transform.position.y, Is.GreaterThan(0.8f));
        // With status false the door sinks and stays still at or below 0 between 1 s and 1.2 s
        // later.
        door.status = false;
        Host.Run(1f);
        float low = door.transform.position.y;
        Host.Run(0.2f);
        Assert.That(door.transform.position.y, Is.EqualTo(low).And.LessThanOrEqualTo(0f));
    }
}
