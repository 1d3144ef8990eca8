// The game's scenes, built in code under Unity's names and build indexes: "menu" 0, "Level1" 1,
// "SampleScene" 2.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Prefabs;

/// <summary>
/// Builds each scene's objects when Host loads it by name, reading StartType for a level opened
/// without the menu.
/// </summary>
public static class Scenes
{
    // The mode a level started without the menu plays in.
    public static GameType StartType;

    public static void Register(GameType startType = GameType.SINGLEPLAYER)
    {
        StartType = startType;
        Host.Scene("menu", Menu);
        // Level1 is the plain level, and SampleScene is the sandbox with enemies placed directly.
        Host.Scene("Level1", () => Level(false));
        Host.Scene("SampleScene", () => Level(true));
    }

    /// <summary>
    /// Makes count inactive children named with their index; for example, "ReadyVersus" and 5 give
    /// ReadyVersus0 to ReadyVersus4.
    /// </summary>
    static GameObject[] Group(GameObject parent, string name, int count)
    {
        var group = new GameObject[count];
        for (int i = 0; i < count; i++) group[i] = Child(parent, name + i, active: false);
        return group;
    }

    static void Menu()
    {
        EventSystem events = Add<EventSystem>(new GameObject("EventSystem"));
        // The menu's match counter starts with a winning score of 2 and the mode given on the
        // command line.
        Controller_Count count = Add<Controller_Count>(new GameObject("Controller_Count"), "winningScore", 2, "gametype", StartType);
        var canvas = new GameObject("Canvas");
        MainMenu menu = Add<MainMenu>(canvas);
        GameObject[] main =
        {
            Button(canvas, "Campaign", menu, "CampaignScreen").gameObject, Button(canvas, "Multiplayer", menu, "MultiplayerScreen").gameObject,
            Button(canvas, "About", menu, "About").gameObject, Button(canvas, "Quit", menu, "QuitGame").gameObject,
        };
        // Keyboard and pad navigation starts on the Campaign button.
        events.firstSelectedGameObject = main[0];
        GameObject about = Child(canvas, "AboutInfo", active: false);
        Button back = Button(about, "AboutBack", menu, "Back");
        GameObject multiplayer = Child(canvas, "MultiplayerPanel", active: false);
        Button(multiplayer, "MultiplayerBack", menu, "MultiplayerScreen");
        GameObject levels = Child(canvas, "LevelSelection", active: false);
        Button gametype = Button(levels, "GameType", menu, "changeCampaign");
        Button(levels, "Level1", menu, "selectLevel1");
        Button(levels, "SampleScene", menu, "selectSampleScene");
        Button(levels, "Play", menu, "PlayGame");
        Button(levels, "LevelBack", menu, "CampaignScreen");
        GameObject select = Child(canvas, "Select");
        Add<Image>(select);
        Add<flicker>(select);
        GameObject icons = Child(canvas, "Icons");
        // The campaign screen's pending icons are the ones both pending fields hold.
        GameObject[] pending = Group(icons, "PendingCampaign", 5);
        Host.Set(menu, "playersPending_versus", pending);
        Host.Set(menu, "playersReady_versus", Group(icons, "ReadyVersus", 5));
        Host.Set(menu, "playersPending_campaign", pending);
        Host.Set(menu, "playersReady_campaign", Group(icons, "ReadyCampaign", 5));
        GameObject[] campaignTypes = Group(levels, "CampaignType", 3);
        // Only the first campaign type is shown at the start.
        campaignTypes[0].SetActive(true);
        Host.Set(menu, "campaignTypes", campaignTypes);
        Host.Set(menu, "playerClasses", Group(levels, "PlayerClass", 4));
        Host.Set(menu, "classes2", Group(levels, "Classes2_", 7));
        Host.Set(menu, "classes3", Group(levels, "Classes3_", 8));
        Host.Set(menu, "classes4", Group(levels, "Classes4_", 8));
        Host.Set(menu, "class_slots", Group(levels, "ClassSlot", 7));
        Host.Set(menu, "menu", main);
        Host.Set(menu, "about_info", about);
        Host.Set(menu, "back", back);
        Host.Set(menu, "gametype", gametype);
        Host.Set(menu, "navigation", events);
        Host.Set(menu, "Level1_render", Add<Image>(Child(levels, "Level1Render")));
        Host.Set(menu, "SampleScene_render", Add<Image>(Child(levels, "SampleSceneRender")));
        Host.Set(menu, "level_info", Add<Text>(Child(levels, "LevelInfo")));
        Host.Set(menu, "LevelSelection", levels);
        Host.Set(menu, "Multiplayer", multiplayer);
        Host.Set(menu, "controllerCount", count);
        Host.Set(menu, "backgrounds", Child(levels, "Backgrounds", active: false));
        Host.Set(menu, "loading", Child(canvas, "Loading", active: false));
    }

    /// <summary>
    /// Builds Level1 or, when sandbox is true, SampleScene. Both share music, respawns, pickups,
    /// the player and a flying drone spawner.
    /// </summary>
    static void Level(bool sandbox)
    {
        // Started without the menu, the level makes its own match, as Controller_Count's gameTest allows.
        Controller_Count count = Controller_Count.instance;
        if (count == null) count = Add<Controller_Count>(new GameObject("Controller_Count"), "gameTest", true, "gametype", StartType);
        // Versus decides whether gun pickups run in versus form and whether the player gets the
        // versus weapon manager.
        bool versus = count.gametype == GameType.VERSUS;
        EventSystem events = Add<EventSystem>(new GameObject("EventSystem"));
        GameObject musicObject = new GameObject("Music");
        // The music clip loops, so the source keeps playing past its 600 seconds.
        Sound(musicObject, 600f, true);
        MusicManager music = Add<MusicManager>(musicObject, "bpm", 120f, "notify", Add<Image>(Child(musicObject, "Notify")));
        GameObject keeper = new GameObject("Rhythm_keeper");
        Add<SpriteRenderer>(keeper);
        Add<Rhythm_keeper>(keeper);
        var respawns = new Transform[3];
        // Three respawn points at x -10, 0 and 10, all at z -10.
        for (int i = 0; i < 3; i++) respawns[i] = Root("Respawn" + i, new Vector3(-10f + 10f * i, 0f, -10f)).transform;
        // One Cellblast prefab serves as the shot of every Virus and FlyingDrone built below.
        GameObject blast = Cellblast();

        var guns = new GameObject[6];
        for (int i = 0; i < 6; i++)
            guns[i] = GunPickup(i, sandbox ? new Vector3(-5f + 2f * i, 1f, 3f) : new Vector3(0f, 1f, 4f + 3f * i), versus);
        Ammo("Ammo0", 0, 10, sandbox ? new Vector3(-3f, 1f, -3f) : new Vector3(0f, 1f, 22f));
        Ammo("Ammo1", 1, 6, sandbox ? new Vector3(3f, 1f, -3f) : new Vector3(0f, 1f, 25f));

        // Only in versus are the pickups handed over as drops, which makes Player build a
        // WeaponManager_vs.
        GameObject player = Player(Vector3.zero, respawns, music, events, versus ? guns : null);
        MultiplayerManager split = Add<MultiplayerManager>(new GameObject("MultiplayerManager"), "player1", player);
        Player5 player5 = Add<Player5>(new GameObject("Player5"), "blast", CellblastFriendly());
        // The fifth player's object starts disabled; MultiplayerManager holds it as player5.
        player5.enabled = false;
        split.player5 = player5;

        GameObject droneSpawner = Root("FlyingDrone_Spawner", sandbox ? new Vector3(0f, 5f, -50f) : new Vector3(-40f, 5f, 20f));
        Add<Teleport_Comfort>(droneSpawner, "comfortZone", 8f);
        Add<FlyingDrone_Spawner>(droneSpawner, "myEnemy", FlyingDrone(blast));
        // The sandbox places one of each enemy type directly and returns, so it has no enemy
        // spawner and no locked room.
        if (sandbox)
        {
            Place(CellDrone(), new Vector3(30f, 1f, 30f));
            Place(Virus(blast), new Vector3(-30f, 1f, 30f));
            Place(Metaphase(MetaphaseChild()), new Vector3(0f, 1f, 45f));
            Add<Door>(Root("Door", new Vector3(10f, 0f, 10f)), "status", true);
            return;
        }
        // Level1 spawns cell drones from a spawner and gives the other enemies to the locked room
        // past the door.
        Add<Enemy_Spawner>(Root("Enemy_Spawner", new Vector3(20f, 1f, 10f)), "myEnemy", CellDrone());
        Door door = Add<Door>(Root("Door", new Vector3(0f, 0f, 37f)), "status", true);
        GameObject room = Root("LockedRoom", new Vector3(0f, 1f, 40f));
        Add<SphereCollider>(room, "radius", 3f, "isTrigger", true);
        var spawnPoints = new GameObject[8];
        // Eight room spawn points in a row from x -14 to 14, four apart, at z 52.
        for (int i = 0; i < 8; i++) spawnPoints[i] = Root("RoomSpawn" + i, new Vector3(-14f + 4f * i, 1f, 52f));
        var zones = new Teleport_Comfort[2];
        for (int i = 0; i < 2; i++) zones[i] = Add<Teleport_Comfort>(Root("ComfortZone" + i, new Vector3(-10f + 20f * i, 5f, 55f)), "comfortZone", 5f);
        // The room gets a prefab of each enemy, its spawn points, both comfort zones and the door
        // made above.
        Add<LockedRoom>(room, "spawnPoints", spawnPoints, "virus", Virus(blast), "cellDrone", CellDrone(), "flyingDrone", FlyingDrone(blast),
            "metaphase", Metaphase(MetaphaseChild()), "comfortZones", zones, "door", door);
    }

    // A prefab placed in the scene keeps the prefab's name.
    static void Place(Component prefab, Vector3 position)
    {
        // Unity names a copy after its source with "(Clone)" appended, so the name is set back.
        GameObject placed = Object.Instantiate(prefab.gameObject);
        placed.name = prefab.name;
        placed.transform.position = position;
    }
}
