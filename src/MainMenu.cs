/*
 * Runs the title screen. Button handlers switch panels and choose a level and a campaign mode,
 * while Update lets gamepads and the keyboard join when the mode allows it. Joined devices and the
 * chosen GameType are written straight into Controller_Count, which survives the scene change
 * through DontDestroyOnLoad, so PlayGame only fixes the class list and the score array before
 * loading levelName. Each player count is detectedControllers.Count plus addKeyboard, and addClass
 * redraws the class icons whenever that count or the mode changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

// Levels :
// Level1 = building
// SampleScene = temple

public class MainMenu : MonoBehaviour
{

    /// <summary>
    /// While this is MainMenu, Update gives the first menu button focus when a stick or arrow moves
    /// and nothing is selected.
    /// </summary>
    private MenuNav myMenu;

    [SerializeField]
    private GameObject loading;

    /// <summary>
    /// The five-slot arrays are indexed by join order: slot n goes to the player who joined when n
    /// others were already in.
    /// </summary>
    [SerializeField]
    private GameObject[] playersPending_versus = new GameObject[5];
    [SerializeField]
    private GameObject[] playersReady_versus = new GameObject[5];
    [SerializeField]
    private GameObject[] playersPending_campaign = new GameObject[5];
    [SerializeField]
    private GameObject[] playersReady_campaign = new GameObject[5];
    [SerializeField]
    private GameObject[] campaignTypes = new GameObject[3];
    [SerializeField]
    private GameObject[] playerClasses = new GameObject[4];
    [SerializeField]
    private GameObject[] classes2 = new GameObject[7];
    [SerializeField]
    private GameObject[] classes3 = new GameObject[8];
    [SerializeField]
    private GameObject[] classes4 = new GameObject[8];
    [SerializeField]
    private GameObject[] class_slots = new GameObject[5];

    [SerializeField]
    private GameObject[] menu;

    [SerializeField]
    private GameObject about_info;

    [SerializeField]
    private Button back;

    [SerializeField]
    private Button gametype;

    [SerializeField]
    private EventSystem navigation;

    /// <summary>
    /// Scene loaded by PlayGame; Start sets Level1, and selectLevel1 or selectSampleScene replace
    /// it.
    /// </summary>
    private string levelName;

    [SerializeField]
    private Image Level1_render;

    [SerializeField]
    private Image SampleScene_render;

    [SerializeField]
    private Text level_info;

    [SerializeField]
    private GameObject LevelSelection;

    [SerializeField]
    private GameObject Multiplayer;

    [SerializeField]
    private Controller_Count controllerCount;

    [SerializeField]
    private GameObject backgrounds;

    private GameObject currentSelected;
    // Start is called before the first frame update

    void Start()
    {
        levelName = "Level1";
    }

    // Update is called once per frame
    void Update()
    {
        currentSelected = EventSystem.current.currentSelectedGameObject;
        if (myMenu == MenuNav.MainMenu){
            for (int i = 0; i < menu.Length; i++){
                // Only positive axis values count, so up or right restores focus when nothing is
                // selected.
                if (currentSelected == null)                    if (Input.GetAxis("Vertical") > 0 || Input.GetAxis("Horizontal") > 0)  {
                        menu[0].GetComponent<Button>().Select();
                    }

                EventSystem.current.IsPointerOverGameObject();
            }
        }

        // check if new players are joining the 2-player games
        if (controllerCount.gametype == GameType.VERSUS){
        // In VERSUS mode a start press from an unseen pad takes the next slot. The index is read
        // before Add, so with 2 pads and the keyboard joined it is 3.
        var gamepads = Gamepad.all;
            foreach (var gamepad in gamepads.ToArray())
            {
                // Count + addKeyboard < 5 keeps the index within the five slots, 0 to 4.
                if (gamepad.startButton.wasPressedThisFrame && controllerCount.detectedControllers.Count + controllerCount.addKeyboard < 5){
                    if (!controllerCount.detectedControllers.Contains(gamepad)){
                    // The VERSUS branch flips the _campaign icon arrays; the CO_OP and CLASSES
                    // branch below flips the _versus arrays.
                    playersPending_campaign[controllerCount.detectedControllers.Count + controllerCount.addKeyboard].SetActive(false);
                    playersReady_campaign[controllerCount.detectedControllers.Count + controllerCount.addKeyboard].SetActive(true);
                    controllerCount.detectedControllers.Add(gamepad);
                    }
                }
            }
            // This also needs controllerCount.detectedKeyboard already set, which the co-op branch
            // below does not check.
            if (Input.GetKeyDown(KeyCode.Space) && controllerCount.addKeyboard == 0 && controllerCount.detectedControllers.Count + controllerCount.addKeyboard < 5 && controllerCount.detectedKeyboard != null){
                    // The slot is flipped before the keyboard is registered, so the index here is
                    // the count without it, as for a pad; like a pad, the keyboard joins once.
                    playersPending_campaign[controllerCount.detectedControllers.Count + controllerCount.addKeyboard].SetActive(false);
                    playersReady_campaign[controllerCount.detectedControllers.Count + controllerCount.addKeyboard].SetActive(true);
                    addKeyboard();
                }
        }

        if (controllerCount.gametype == GameType.CO_OP || controllerCount.gametype == GameType.CLASSES){
         var gamepads = Gamepad.all.ToArray();
         if(gamepads.Length != 0){
            foreach (var gamepad in gamepads)
            {
                if (gamepad.startButton.wasPressedThisFrame && controllerCount.detectedControllers.Count + controllerCount.addKeyboard < 5){
                    if (!controllerCount.detectedControllers.Contains(gamepad)){
                    playersPending_versus[controllerCount.detectedControllers.Count + controllerCount.addKeyboard].SetActive(false);
                    playersReady_versus[controllerCount.detectedControllers.Count + controllerCount.addKeyboard].SetActive(true);
                    controllerCount.detectedControllers.Add(gamepad);
                    }

                    // addClass runs on any start press here, even from a pad that has already
                    // joined, so the class icons are redrawn for the current count.
                    addClass();
                }
            }
            // Like a pad, the keyboard joins once.
            if (Input.GetKeyDown(KeyCode.Space) && controllerCount.addKeyboard == 0 && controllerCount.detectedControllers.Count + controllerCount.addKeyboard < 5){
                    playersPending_versus[controllerCount.detectedControllers.Count + controllerCount.addKeyboard].SetActive(false);
                    playersReady_versus[controllerCount.detectedControllers.Count + controllerCount.addKeyboard].SetActive(true);
                    addKeyboard();

                    // In CO_OP the keyboard only takes a slot; the class icons are redrawn only in
                    // CLASSES.
                    if (controllerCount.gametype == GameType.CLASSES)
                    addClass();
                }
            }
        }
    }

    /// <summary>
    /// Records the current keyboard and mouse and counts them as one player, since every player
    /// count adds addKeyboard.
    /// </summary>
    private void addKeyboard() {
        controllerCount.detectedKeyboard = Keyboard.current;
        controllerCount.detectedMouse = Mouse.current;
        controllerCount.addKeyboard = 1;
    }

    /// <summary>
    /// Each call advances the mode one step, from SINGLEPLAYER to CO_OP to CLASSES and back,
    /// showing the matching campaignTypes panel. Any other GameType, such as VERSUS, is left
    /// unchanged.
    /// </summary>
    public void changeCampaign() {
        print("running!");
        if (controllerCount.gametype == GameType.SINGLEPLAYER){
            campaignTypes[0].SetActive(false);
            campaignTypes[1].SetActive(true);
            backgrounds.SetActive(true);
            // Entering co-op shows every pending icon, so the open slots are visible before anyone
            // presses start.
            foreach (GameObject player_pending in playersPending_campaign){
                player_pending.SetActive(true);
            }
            controllerCount.gametype = GameType.CO_OP;
        }
        else if (controllerCount.gametype == GameType.CO_OP){
            campaignTypes[1].SetActive(false);
            campaignTypes[2].SetActive(true);
            controllerCount.gametype = GameType.CLASSES;
            // Shows the class icons for the players already joined in co-op.
            addClass();
        }
        else if (controllerCount.gametype == GameType.CLASSES){
            campaignTypes[2].SetActive(false);
            campaignTypes[0].SetActive(true);
            backgrounds.SetActive(false);

            int i = 0;
            foreach (GameObject player_pending in playersPending_campaign){
                // Ready icons are cleared from playersReady_versus, the set the co-op branch of
                // Update fills.
                playersReady_versus[i].SetActive(false);
                i++;
                player_pending.SetActive(false);
            }
            // Going back to single player drops every joined gamepad and the keyboard, whose ready
            // icons were just cleared.
            controllerCount.detectedControllers = new ArrayList();
            controllerCount.addKeyboard = 0;
            controllerCount.detectedKeyboard = null;
            controllerCount.gametype = GameType.SINGLEPLAYER;
            // With SINGLEPLAYER set, addClass takes its else branch and hides all four player
            // class markers.
            addClass();
        }
    }

    /// <summary>
    /// In CLASSES mode the icons shown depend on the player count. A count of 2 shows the
    /// two-player set, 3 hides that set and shows the three-player one, and 4 or more hides the
    /// three-player set and shows the four-player one. A count of 0 or 1 changes nothing.
    /// </summary>
    public void addClass() {
        if (controllerCount.gametype == GameType.CLASSES){
            if (controllerCount.detectedControllers.Count + controllerCount.addKeyboard == 2){
                class_slots[3].SetActive(true);
                class_slots[4].SetActive(true);
                foreach (GameObject icon in classes2){
                    icon.SetActive(true);
                }
                playerClasses[0].SetActive(true);
                playerClasses[1].SetActive(true);
            }
            else if (controllerCount.detectedControllers.Count + controllerCount.addKeyboard == 3){
                // class_slots and the icon arrays are serialized lists, so the indexes used here
                // must match the order set on the component.
                class_slots[1].SetActive(false);
                class_slots[5].SetActive(true);
                foreach (GameObject icon in classes2){
                    icon.SetActive(false);
                }
                foreach (GameObject icon in classes3){
                    icon.SetActive(true);
                }
                playerClasses[0].SetActive(true);
                playerClasses[1].SetActive(true);
                playerClasses[2].SetActive(true);
            }
            else if (controllerCount.detectedControllers.Count + controllerCount.addKeyboard >= 4){
                class_slots[0].SetActive(false);
                class_slots[2].SetActive(false);
                class_slots[6].SetActive(true);
                foreach (GameObject icon in classes3){
                    icon.SetActive(false);
                }
                foreach (GameObject icon in classes4){
                    icon.SetActive(true);
                }
                playerClasses[0].SetActive(true);
                playerClasses[1].SetActive(true);
                playerClasses[2].SetActive(true);
                playerClasses[3].SetActive(true);
            }
        }
        else{
            playerClasses[0].SetActive(false);
            playerClasses[1].SetActive(false);
            playerClasses[2].SetActive(false);
            playerClasses[3].SetActive(false);
        }
    }

    public void PlayGame() // much simpler.  this will call our controller count class first, then do the scene change.
    {

        // The checks run in ascending order, so each larger set overwrites the smaller one; with 4
        // or more players the four-player set fills all four slots. With fewer than 2 players,
        // classes stays as it was.
        if (controllerCount.gametype == GameType.CLASSES) {
            if (controllerCount.detectedControllers.Count + controllerCount.addKeyboard >= 2){
                 controllerCount.classes[0] = Mercenary.twoPlayer_Sniper;
                 controllerCount.classes[1] = Mercenary.twoPlayer_Metronome;
            }
            if (controllerCount.detectedControllers.Count + controllerCount.addKeyboard >= 3){
                 controllerCount.classes[0] = Mercenary.threePlayer_Sniper;
                 controllerCount.classes[1] =  Mercenary.threePlayer_Grenade;
                 controllerCount.classes[2] =  Mercenary.threePlayer_Metronome;
            }
            if (controllerCount.detectedControllers.Count + controllerCount.addKeyboard >= 4){
                 controllerCount.classes[0] = Mercenary.fourPlayer_Sniper;
                 controllerCount.classes[1] = Mercenary.fourPlayer_Grenade;
                 controllerCount.classes[2] = Mercenary.fourPlayer_Raptor;
                 controllerCount.classes[3] = Mercenary.fourPlayer_Metronome;
            }
        }

        // One score slot a joined player, one for a lone player.
        controllerCount.Scorekeeper = new int[Mathf.Max(1, controllerCount.detectedControllers.Count + controllerCount.addKeyboard)];

        // levelName must match a scene name in the build; it stays Level1 unless selectSampleScene
        // ran.
        LevelSelection.SetActive(false);
        loading.SetActive(true);
        SceneManager.LoadScene(levelName);
    }

    public void MultiplayerScreen() {
        // menu[0] being active stands for the whole main menu being shown, so each call toggles
        // between the main buttons and the Multiplayer panel.
        if (menu[0].activeSelf) {
            foreach (GameObject i in menu) {
                i.SetActive(false);
            }

            Multiplayer.SetActive(true);

        } else {
            foreach (GameObject i in menu) {
                i.SetActive(true);
            }
            Multiplayer.SetActive(false);
        }
    }

    public void CampaignScreen() {
        if (menu[0].activeSelf) {
            foreach (GameObject i in menu) {
                i.SetActive(false);
            }
            // The gametype button gets focus so a gamepad can navigate the campaign screen at
            // once, and myMenu stops Update's main-menu refocusing while the screen is open.
            gametype.Select();
            myMenu = MenuNav.Singleplayer;
            LevelSelection.SetActive(true);
        } else {
            foreach (GameObject i in menu) {
                i.SetActive(true);
            }
            myMenu = MenuNav.MainMenu;
            LevelSelection.SetActive(false);
        }

    }

    public void selectLevel1() {
        // Only one preview image is enabled at a time; selectSampleScene mirrors this.
        Level1_render.enabled = true;
        SampleScene_render.enabled = false;
        levelName = "Level1";
        level_info.text = "A demo campaign to see how the combat is implemented, where the player travels through buildings fighting cell drones and collecting each weapon, ending with a battle through three waves of enemies.";
    }

    public void selectSampleScene() {
        Level1_render.enabled = false;
        SampleScene_render.enabled = true;
        levelName = "SampleScene";
        level_info.text = "A large open sandbox with no target nor goal, for learning the player's movement and how the game works. Each weapon and each enemy type are accessible for the player to find and understand.";
    }

    public void QuitGame() {
        print("We have quit!");
        Application.Quit();
    }

    public void About() {
        foreach (GameObject i in menu) {
            i.SetActive(false);
        }
        // About hides the main buttons without changing myMenu; Back restores them.
        about_info.SetActive(true);

    }

    public void Back() {
        // Setting firstSelectedGameObject makes the first main button the default focus again
        // after the About panel closes.
        navigation.firstSelectedGameObject = menu[0];
        foreach (GameObject i in menu) {
            i.SetActive(true);
        }
        about_info.SetActive(false);
    }

}
