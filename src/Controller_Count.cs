using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Keeps player devices, chosen mode, mercenary classes and scores, and lives on into the level
/// scene through DontDestroyOnLoad below.
/// </summary>
public class Controller_Count : MonoBehaviour
{

    public int winningScore = 2;

    public bool keyboardGiven;
    public Keyboard detectedKeyboard;
    public int addKeyboard;
    public Mouse detectedMouse;

    public static Controller_Count instance; // I feel like this a hackey solution, what if theyre multiple singletons
    public int i;

    public Mercenary[] classes = new Mercenary [4]; //ignores pre-game class selection


    // Added for choosing game type with main menu;
    public GameType gametype;

    // Added for troubleshooting without using Main Menu
    public bool gameTest;
    public ArrayList detectedControllers = new ArrayList();

    // Added for score keeping
    public int[] Scorekeeper;

    void Update(){
        for (int i = 0; i < Scorekeeper.Length; i++){
            print("Player " + i + ": " + Scorekeeper[i]);
        }
    }

    private void Awake() {
        // Test mode skips menu joining: the keyboard and every connected gamepad become players at
        // once.
        if (gameTest){
        addKeyboard = 1;
        detectedKeyboard = Keyboard.current;
        detectedMouse = Mouse.current;
        var gamepads = Gamepad.all.ToArray();
        for (int i = 0; i < gamepads.Length; i++)
        {
            detectedControllers.Add(gamepads[i]);
        }

        if (gametype == GameType.CLASSES) {
            classes[0] = Mercenary.threePlayer_Sniper;
            classes[1] = Mercenary.threePlayer_Grenade;
            classes[2] = Mercenary.threePlayer_Metronome;
        }}

        // Sized from the players known at this point: one slot per gamepad, plus one if
        // addKeyboard is 1. For example, 3 gamepads and the keyboard give 4 slots. In the menu no
        // one has joined yet, so MainMenu.PlayGame sizes it again when the game starts.
        Scorekeeper = new int[detectedControllers.Count + addKeyboard];

        instance = this;

        // Without this the object would be destroyed by the scene load. deleteMe is the way it
        // goes away.
        DontDestroyOnLoad(this);
    }

    public void deleteMe() {
        Destroy(gameObject);
    }

    public override string ToString(){
        return "Controller Count is initialized with a " + gametype;
    }

}
