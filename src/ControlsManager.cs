using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

/// <summary>
/// Sits on the player's View Root and turns one device into play for that player: the keyboard and
/// mouse, or one gamepad of Controller_Count. Devices and controller slots are handed out in Awake,
/// in the order the players are made, so a reloaded scene gives each player the same ones again.
/// </summary>
public class ControlsManager : MonoBehaviour
{
    static List<ControlsManager> players = new List<ControlsManager>();

    public float Sensitivity = 2f; //degrees the view turns per unit of look input
    public int controller_slot; //this player's index into Controller_Count.Scorekeeper
    [SerializeField]
    private PauseMenu pauseMenu;

    Gamepad gamepad;
    bool isMouse;
    bool stopLook;
    float pitch;
    PlayerMovement movement;
    WeaponManager weaponManager;

    void Awake()
    {
        players.RemoveAll(p => p == null);
        Controller_Count team = Controller_Count.instance;
        bool keyboardFree = !players.Exists(p => p.isMouse);
        // Nothing detected means single player from the menu, which plays on the keyboard and mouse.
        if (team == null || (team.detectedKeyboard == null && team.detectedControllers.Count == 0))
        {
            isMouse = keyboardFree;
        }
        // With five inputs the keyboard and mouse are the fifth player's turret (MultiplayerManager
        // gives them to Player5), so the four players take the pads.
        else if (team.detectedKeyboard != null && !team.keyboardGiven && keyboardFree
            && (team.gametype == GameType.SINGLEPLAYER || team.detectedControllers.Count < 4))
        {
            isMouse = true;
        }
        else
        {
            foreach (Gamepad pad in team.detectedControllers)
            {
                if (!players.Exists(p => p.gamepad == pad))
                {
                    gamepad = pad;
                    break;
                }
            }
        }
        controller_slot = players.Count;
        players.Add(this);
        movement = GetComponentInParent<PlayerMovement>();
        weaponManager = GetComponentInParent<WeaponManager>();
    }

    // Runs while paused too, so that the pause button can resume.
    void Update()
    {
        if (!isMouse && gamepad == null)
        {
            return;
        }
        Vector2 move = isMouse ? new Vector2(Input.GetAxis(Axis.HORIZONTAL), Input.GetAxis(Axis.VERTICAL)) : gamepad.leftStick.ReadValue();
        Vector2 look = isMouse ? new Vector2(Input.GetAxis(MouseAxis.MOUSE_X), Input.GetAxis(MouseAxis.MOUSE_Y)) : gamepad.rightStick.ReadValue();

        if (Pressed(KeyCode.Escape, gamepad?.startButton))
        {
            pauseMenu.Pause(isMouse);
        }
        if (PauseMenu.paused)
        {
            return;
        }

        if (movement.enabled)
        {
            movement.PlayerMove(move);
            if (Pressed(KeyCode.Space, gamepad?.buttonSouth))
            {
                movement.PlayerJump();
            }
            if (Pressed(KeyCode.LeftControl, gamepad?.buttonEast))
            {
                movement.Crouch();
            }
            if (Pressed(KeyCode.LeftShift, gamepad?.leftShoulder))
            {
                StartCoroutine(movement.Roll(move));
            }
        }

        if (!stopLook)
        {
            movement.transform.Rotate(0f, look.x * Sensitivity, 0f);
            // The view tilts no further than straight up or straight down.
            pitch = Mathf.Clamp(pitch - look.y * Sensitivity, -90f, 90f);
            transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
        }

        if (Pressed(KeyCode.Mouse0, gamepad?.rightTrigger))
        {
            weaponManager.PrimaryShoot();
        }
        // Auto weapons fire for as long as the trigger is held.
        if (weaponManager.multishot())
        {
            if (Held(KeyCode.Mouse0, gamepad?.rightTrigger))
            {
                weaponManager.isShooting(true);
                weaponManager.PrimaryShoot();
            }
            else if (Released(KeyCode.Mouse0, gamepad?.rightTrigger))
            {
                weaponManager.isShooting(false);
            }
        }
        if (Pressed(KeyCode.Mouse1, gamepad?.leftTrigger))
        {
            weaponManager.SecondaryShoot();
        }
        if (Pressed(KeyCode.R, gamepad?.buttonWest))
        {
            weaponManager.Reload();
        }
        if (Pressed(KeyCode.F, gamepad?.rightStickButton))
        {
            weaponManager.Melee();
        }
        if (Held(KeyCode.Tab, gamepad?.rightShoulder))
        {
            pauseMenu.SelectWheel(isMouse, ref stopLook, look);
        }
        else if (Released(KeyCode.Tab, gamepad?.rightShoulder))
        {
            pauseMenu.unSelectWheel(isMouse, ref stopLook);
        }
        if (Pressed(KeyCode.E, gamepad?.buttonNorth))
        {
            weaponManager.gunPickup = true; //the versus swap with a gun on the floor
        }
    }

    bool Pressed(KeyCode key, ButtonControl button)
    {
        return isMouse ? Input.GetKeyDown(key) : button.wasPressedThisFrame;
    }

    bool Held(KeyCode key, ButtonControl button)
    {
        return isMouse ? Input.GetKey(key) : button.isPressed;
    }

    bool Released(KeyCode key, ButtonControl button)
    {
        return isMouse ? Input.GetKeyUp(key) : button.wasReleasedThisFrame;
    }
}
