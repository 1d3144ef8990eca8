// The game's prefabs, made in code: each carries only the components and references that the
// game's scripts read, under the names the scenes and the input scripts use.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's objects in code. Small helpers add components and set their fields by name
/// through Host, and the public builders combine them into shots, grenades, enemies, pickups and
/// the whole player. Each builder makes a fresh GameObject and wires its fields to children and
/// components it made itself, finding children again by name with transform.Find where a field
/// needs one. Enemy and Weapon lay down the parts their kinds share, and their callers then set the
/// fields peculiar to one type. Player builds its view, HUD, weapons, weapon manager and pause menu
/// in an order where later steps read objects and array indexes made earlier.
/// </summary>
public static class Prefabs
{
    // Adds a component and fills its fields, given as name, value pairs.
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        // Arguments come in name, value pairs. A name that is not a string fails the cast, and an
        // odd count leaves the last name without a value, so fields[i + 1] throws.
        for (int i = 0; i < fields.Length; i += 2) Host.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    /// <summary>
    /// Coordinates are local to the parent. Passing active false makes the child start hidden, as
    /// the menus, hitboxes and weapons here do.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f, bool active = true)
    {
        GameObject child = Host.Child(parent, name);
        child.transform.localPosition = new Vector3(x, y, z);
        child.SetActive(active);
        return child;
    }

    public static GameObject Root(string name, Vector3 position, string tag = "Untagged")
    {
        // The tag defaults to Untagged, which every root keeps except the player, which passes its
        // own.
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// The clip takes the object's name, so a shot's sound is named after the shot, for example
    /// "Cellblast" for 0.5 seconds.
    /// </summary>
    public static AudioSource Sound(GameObject go, float seconds, bool loop = false) =>
        Add<AudioSource>(go, "clip", Host.Clip(go.name, seconds), "loop", loop);

    public static Button Button(GameObject parent, string name, Object target, string method, bool active = true)
    {
        Button button = Add<Button>(Child(parent, name, active: active));
        // With a null target the button gets no click handler; the selection wheel's slots are
        // made this way.
        if (target != null) Host.OnClick(button, target, method);
        return button;
    }

    // ---- shots and grenades ----
    static GameObject Projectile(string name, bool trigger, bool gravity, float radius = 0.25f)
    {
        // Shots pass trigger true and gravity false, so they fly straight and report hits as
        // triggers. Grenades pass the reverse and fall as solid bodies.
        GameObject go = Host.Prefab(new GameObject(name));
        Add<Rigidbody>(go, "useGravity", gravity);
        Add<SphereCollider>(go, "radius", radius, "isTrigger", trigger);
        Add<MeshRenderer>(go);
        // This half-second source is the AudioSource that Grenade later hands to each grenade as
        // its explosionSound.
        Sound(go, 0.5f);
        return go;
    }

    public static GameObject Cellblast(float damage = 10f)
    {
        GameObject go = Projectile("Cellblast", true, false);
        Add<Cellblast>(go, "damage", damage);
        return go;
    }

    public static GameObject CellblastFriendly()
    {
        GameObject go = Projectile("Cellblast_friendly", true, false);
        // Unlike Cellblast, the friendly shot's damage cannot be passed in and is fixed at 10.
        Add<Cellblast_friendly>(go, "damage", 10f);
        return go;
    }

    public static GameObject Ice()
    {
        GameObject go = Projectile("Ice", true, false);
        Add<Ice>(go);
        return go;
    }

    public static GameObject Fireball()
    {
        GameObject go = Projectile("Fireball", true, false);
        Add<Fireball>(go);
        return go;
    }

    public static GameObject Grenade<T>(string name) where T : MonoBehaviour
    {
        GameObject go = Projectile(name, false, true);
        // Grenades reuse the Rigidbody and the single AudioSource made by Projectile rather than
        // adding their own.
        Add<T>(go, "rb", go.GetComponent<Rigidbody>(), "explosionSound", go.GetComponent<AudioSource>());
        return go;
    }

    // ---- enemies ----
    // Children in this order: "cell" first, the inactive melee hitbox at index 3.
    static GameObject Enemy(string name, float health, bool agent, params string[] between)
    {
        // Every enemy is tagged Enemy and starts at (0, 1, 0) until a scene places or spawns it.
        GameObject go = Host.Prefab(new GameObject(name) { tag = "Enemy" });
        go.transform.position = new Vector3(0f, 1f, 0f);
        Add<HealthScript>(go, "isEnemy", true, "health", health);
        Sound(go, 0.5f);
        // EnemyAudio swaps these two clips onto the one AudioSource added just above, which it
        // fetches in Awake.
        Add<EnemyAudio>(go, "scream_Clip", Host.Clip("scream", 0.5f), "dead_Clip", Host.Clip("dead", 0.5f));
        Add<Animator>(go);
        // Kinematic and without gravity, so physics does not move the body.
        Add<Rigidbody>(go, "isKinematic", true, "useGravity", false);
        Add<SphereCollider>(go, "radius", 1f);
        // FlyingDrone passes false and so has no NavMeshAgent. The other enemies stop 1.5 units
        // short of their destination.
        if (agent) Add<UnityEngine.AI.NavMeshAgent>(go, "stoppingDistance", 1.5f);
        Add<MeshRenderer>(Child(go, "cell")).material.color = Color.green;
        foreach (string child in between) Child(go, child, 0f, 0f, 1.6f);
        // Each caller passes two names, so cell is index 0, those two are 1 and 2, and Melee is 3.
        // Metaphase then adds its spawn points at 4 and 5.
        Child(go, "Melee", 0f, 0f, 1.5f, false);
        return go;
    }

    public static CellController CellDrone()
    {
        GameObject go = Enemy("CellDrone", 20f, true, "nucleus", "membrane");
        // The controller's cell field is the green child that Enemy made, found again by name.
        return Add<CellController>(go, "cell", go.transform.Find("cell").gameObject);
    }

    public static VirusController Virus(GameObject blast)
    {
        GameObject go = Enemy("Virus", 20f, true, "spawnPoint", "capsid");
        return Add<VirusController>(go, "cell", go.transform.Find("cell").gameObject, "cellBlast", blast,
            "spawnPoint", go.transform.Find("spawnPoint").gameObject);
    }

    public static FlyingDroneController FlyingDrone(GameObject blast)
    {
        GameObject go = Enemy("FlyingDrone", 15f, false, "spawnPoint", "rotor");
        return Add<FlyingDroneController>(go, "cell", go.transform.Find("cell").gameObject, "cellBlast", blast,
            "spawnPoint", go.transform.Find("spawnPoint").gameObject);
    }

    public static Metaphase_Child MetaphaseChild()
    {
        // Built apart from Enemy: a smaller body with 5 health and no Animator, agent or children.
        GameObject go = Host.Prefab(new GameObject("MetaphaseChild") { tag = "Enemy" });
        Add<HealthScript>(go, "isEnemy", true, "health", 5f);
        Sound(go, 0.5f);
        Add<EnemyAudio>(go, "scream_Clip", Host.Clip("scream", 0.5f), "dead_Clip", Host.Clip("dead", 0.5f));
        Add<MeshRenderer>(go);
        Add<Rigidbody>(go, "isKinematic", true, "useGravity", false);
        Add<SphereCollider>(go, "radius", 0.5f);
        return Add<Metaphase_Child>(go);
    }

    public static MetaphaseController Metaphase(Metaphase_Child child)
    {
        // At 40, Metaphase has the most health of the enemies. The child passed in is the prefab
        // its controller receives as child1.
        GameObject go = Enemy("Metaphase", 40f, true, "bloatedCell", "bloatedNucleus");
        Child(go, "spawnPoint1", -2f, 0f, 0f);
        Child(go, "spawnPoint2", 2f, 0f, 0f);
        Transform t = go.transform;
        return Add<MetaphaseController>(go, "cell", t.Find("cell").gameObject, "bloatedCell", t.Find("bloatedCell").gameObject,
            "bloatedNucleus", t.Find("bloatedNucleus").gameObject, "child1", child,
            "spawnPoint1", t.Find("spawnPoint1").gameObject, "spawnPoint2", t.Find("spawnPoint2").gameObject);
    }

    // ---- pickups ----
    public static GameObject GunPickup(int slot, Vector3 position, bool versus)
    {
        // The name carries the slot; for example, slot 2 gives GunPickup2.
        GameObject go = Root("GunPickup" + slot, position);
        Add<SphereCollider>(go, "radius", 0.6f, "isTrigger", true);
        Sound(go, 0.5f);
        Add<gunPickup>(go, "slot", slot, "vsTest", versus);
        return go;
    }

    public static GameObject Ammo(string name, int playerSlot, int bulletCount, Vector3 position)
    {
        GameObject go = Root(name, position);
        Add<SphereCollider>(go, "radius", 0.6f, "isTrigger", true);
        Sound(go, 0.5f);
        Add<ammo>(go, "playerSlot", playerSlot, "bulletCount", bulletCount);
        return go;
    }

    // ---- the player ----
    public static GameObject Player(Vector3 position, Transform[] respawns, MusicManager music, EventSystem events, GameObject[] drops)
    {
        GameObject player = Root("Player", position, "Player");
        Add<CharacterController>(player, "center", new Vector3(0f, 1f, 0f));
        Sound(player, 0.3f);
        // The player's HealthScript gets 100 health, regen 5 and the respawn points, and
        // PlayerMovement then holds this same script.
        HealthScript health = Add<HealthScript>(player, "isPlayer", true, "health", 100f, "healthRegen", 5, "spawnLocations", respawns);
        Add<PlayerMovement>(player, "health", health);

        // The view sits 1.6 up, at eye height. ControlsManager goes on it and finds PlayerMovement
        // and WeaponManager with GetComponentInParent.
        GameObject viewRoot = Child(player, "View Root", 0f, 1.6f, 0f);
        GameObject fpCamera = Child(viewRoot, "FP Camera");
        Add<Camera>(fpCamera);
        GameObject mainCamera = Child(viewRoot, "Main Camera");
        // The MainCamera tag is what Camera.main looks for, so this camera, not the FP one, is the
        // main camera.
        mainCamera.tag = "MainCamera";
        Camera mainCam = Add<Camera>(mainCamera);
        // The weapons hang under the first-person camera, 0.2 down and 0.4 ahead, so they turn
        // with the view.
        GameObject holder = Child(fpCamera, "Weapons", 0f, -0.2f, 0.4f);

        GameObject hud = Child(player, "HUD");
        GameObject crosshair = Child(hud, "Crosshair");
        crosshair.tag = "Crosshair";
        Image crosshairImage = Add<Image>(crosshair);
        // The player's PlayerStats gets one bar, while each weapon's gets three.
        Add<PlayerStats>(player, "healthStats", new[] { Add<Image>(Child(hud, "HealthBar")) });
        Text countBoost = Add<Text>(Child(hud, "CountBoost"));

        ControlsManager controls = Add<ControlsManager>(viewRoot);
        // The order fixes the indexes the lines below rely on: 0 Pistol, 3 FireIceLauncher, 4
        // GrenadeLauncher, 5 Metronome. The six weapons match the six wheel slots.
        Weapon[] weapons =
        {
            Weapon<Pistol>(holder, "Pistol", crosshairImage, 12, 48, 5f, 2f),
            Weapon<Shotgun>(holder, "Shotgun", crosshairImage, 6, 24, 0f, 1f),
            Weapon<Sniper>(holder, "Sniper", crosshairImage, 5, 20, 1f, 6f, "mainCam", mainCam, "viewRoot", controls),
            Weapon<Fire_Ice_Launcher>(holder, "FireIceLauncher", crosshairImage, 6, 24, 2f, 0f),
            Weapon<GrenadeLauncher>(holder, "GrenadeLauncher", crosshairImage, 4, 12, 1f, 0f,
                "grenades", new[] { Grenade<Traditional_Grenade>("Traditional_Grenade"), Grenade<Spider_Grenade>("Spider_Grenade"), Grenade<AOF_Grenade>("AOF_Grenade") }),
            Weapon<Metronome>(holder, "Metronome", crosshairImage, 8, 32, 4f, 1f, "countBoost_ui", countBoost),
        };
        Pistol pistol = (Pistol)weapons[0];
        // Weapon already gave the pistol two sources for shooting and reloading, so swapType is a
        // third.
        Host.Set(pistol, "swapType", Add<AudioSource>(pistol.gameObject));
        Host.Set(pistol, "muzzle", Child(pistol.gameObject, "Muzzle", active: false));
        Fire_Ice_Launcher launcher = (Fire_Ice_Launcher)weapons[3];
        // Each Player call builds its own Ice and Fireball prefabs.
        Host.Set(launcher, "ice", Ice());
        Host.Set(launcher, "fireball", Fireball());
        Host.Set(launcher, "spawnPoint", Child(launcher.gameObject, "spawnPoint", 0f, 0f, 1.5f));
        Host.Set(weapons[4], "spawnPoint", Child(weapons[4].gameObject, "spawnPoint", 0f, 0f, 1.5f));
        Host.Set(weapons[5], "charge", Sound(weapons[5].gameObject, 0.5f));

        object[] managerFields = { "weapons", weapons, "count", 0, "weaponSelect", Add<Text>(Child(hud, "WeaponSelect")), "ammo", Add<Text>(Child(hud, "Ammo")) };
        // A drops array marks a versus match; the player then gets WeaponManager_vs, with the
        // pickups as its drops.
        WeaponManager manager = drops == null ? Add<WeaponManager>(player, managerFields) : Add<WeaponManager_vs>(player, managerFields);
        if (drops != null) Host.Set(manager, "drops", drops);
        Add<PlayerManager>(player);

        GameObject menu = Child(hud, "PauseMenu");
        PauseMenu pauseMenu = Add<PauseMenu>(menu);
        GameObject pausePanel = Child(menu, "PausePanel", active: false);
        Button(pausePanel, "Resume", pauseMenu, "Resume");
        Button(pausePanel, "Options", pauseMenu, "OptionsMenu");
        Button(pausePanel, "Exit", pauseMenu, "Exit_Game");
        GameObject options = Child(menu, "OptionsPanel", active: false);
        Button[] hands = { Button(options, "LeftHanded", pauseMenu, "leftHanded"), Button(options, "Ambidextrous", pauseMenu, "ambidextrous"), Button(options, "RightHanded", pauseMenu, "rightHanded") };
        Button(options, "EasyMode", music, "SetEasyMode");
        GameObject wheel = Child(menu, "SelectionWheel");
        var slots = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Wheel0 to Wheel5 start hidden and have no click handler. Each wheelSelect holds its
            // slot index as gunSelect.
            slots[i] = Button(wheel, "Wheel" + i, null, null, false).gameObject;
            Add<wheelSelect>(slots[i], "gunSelect", i);
        }
        Host.Set(pauseMenu, "cursor", crosshair);
        Host.Set(pauseMenu, "pauseMenu", pausePanel);
        Host.Set(pauseMenu, "optionsMenu", options);
        Host.Set(pauseMenu, "SelectionWheel", slots);
        Host.Set(pauseMenu, "weaponManager", manager);
        Host.Set(pauseMenu, "hands", hands);
        Host.Set(pauseMenu, "EVRef", events);
        Host.Set(pauseMenu, "weapons", holder);
        // ControlsManager calls this pause menu for pausing and for the selection wheel.
        Host.Set(controls, "pauseMenu", pauseMenu);
        return player;
    }

    /// <summary>
    /// Sets the fields all weapons share, then any extra name, value pairs. The extras are set
    /// last, so they win over a shared field of the same name.
    /// </summary>
    static T Weapon<T>(GameObject holder, string name, Image crosshair, int clipMax, int ammoMax, float fireRate, float damage, params object[] fields) where T : Weapon
    {
        GameObject go = Child(holder, name, active: false);
        Add<Animator>(go);
        Add<PlayerStats>(go, "healthStats", new[] { Add<Image>(Child(go, "TotalBar")), Add<Image>(Child(go, "ClipBar")), Add<Image>(Child(go, "AmmoBar")) });
        // The melee hitbox starts hidden: a 1.2-radius trigger 1.5 ahead, dealing 5 damage, handed
        // to the weapon as meleeAttack.
        GameObject melee = Child(go, "Melee", 0f, 0f, 1.5f, false);
        Add<SphereCollider>(melee, "radius", 1.2f, "isTrigger", true);
        Add<MeleeStrike>(melee, "damage", 5f);
        // The clip starts full and the reserve at half of ammoMax, by integer division. The pistol
        // gets 12 and 24, the grenade launcher 4 and 6.
        T weapon = Add<T>(go, "clipMax", clipMax, "clip", clipMax, "ammoMax", ammoMax, "ammo", ammoMax / 2, "fireRate", fireRate, "damage", damage,
            "shootSound", Sound(go, 0.3f), "reloadSound", Sound(go, 0.5f), "meleeAttack", melee, "crosshair", crosshair,
            "muzzleFlash", Child(go, "MuzzleFlash", active: false), "muzzleFlashBeat", Child(go, "MuzzleFlashBeat", active: false));
        for (int i = 0; i < fields.Length; i += 2) Host.Set(weapon, (string)fields[i], fields[i + 1]);
        return weapon;
    }
}
