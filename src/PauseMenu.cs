/*
 * Runs the pause and options menus, the exit to the main menu, and the weapon selection wheel.
 * Pause toggles: the first call stops time, releases the mouse when asked and focuses the first
 * menu button, and the next call goes to Resume, which relocks the cursor and restores full speed.
 * SelectWheel opens the wheel at quarter speed and, for a stick, picks a slot from its direction
 * into the static gunSelect. unSelectWheel closes the wheel and equips that choice. SetSelection
 * lets other code set the choice, and the static paused flag is shared with any reader.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
public class PauseMenu : MonoBehaviour
{
    public static bool paused;
    [SerializeField]
    private GameObject cursor;
    [SerializeField]
    private GameObject pauseMenu;
    [SerializeField]
    private GameObject optionsMenu;
    [SerializeField]
    private GameObject[] SelectionWheel;
    static int gunSelect = -1;
    [SerializeField]
    private WeaponManager weaponManager;
    float timer;
    [SerializeField]
    private Button[] hands;
    [SerializeField]
    private EventSystem EVRef;
    [SerializeField]
    private GameObject weapons;
    public void Pause(bool isMouse)
    {
        if (!paused)
        {
            paused = true;
            Time.timeScale = 0f;
            cursor.SetActive(false);
            if (isMouse)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            pauseMenu.SetActive(true);
            // Gives the first button in the menu focus so a controller can navigate it without a
            // mouse.
            pauseMenu.GetComponentInChildren<Button>().Select();
        }
        else
        {
            Resume();
        }
    }
    /// <summary>
    /// This is an index into hands that follows the handedness methods: 0 is left, 1 ambidextrous
    /// and 2 right. OptionsMenu focuses the matching button.
    /// </summary>
    int hand = 2;
    public void leftHanded()
    {
        if(hand != 0){
            // Places the weapons 0.3 units left of the parent on world x and keeps y and z. The
            // other two methods use offsets of 0.1225 and 0.
            weapons.transform.position = new Vector3(weapons.transform.parent.position.x - .3f, weapons.transform.position.y, weapons.transform.position.z);        
        }
        hand = 0;
    }
    public void ambidextrous(){
        if(hand != 1){
            weapons.transform.position = new Vector3(weapons.transform.parent.position.x - .1225f, weapons.transform.position.y, weapons.transform.position.z);
        }
        hand = 1;
    }
    public void rightHanded(){
        if(hand != 2){
            weapons.transform.position = new Vector3(weapons.transform.parent.position.x, weapons.transform.position.y, weapons.transform.position.z);        
        }
        hand = 2;
    }
    
    public void OptionsMenu()
    {
        print("heyo!");
        optionsMenu.SetActive(true);
        // Focuses the button for the current handedness so controller navigation starts there.
        EventSystem.current.SetSelectedGameObject(hands[hand].gameObject);
        pauseMenu.SetActive(false);
    }
    public void Resume()
    {
        print("Resume!");
        pauseMenu.SetActive(false);
        // Closes the options menu too, so resuming from either menu leaves neither open.
        optionsMenu.SetActive(false);
        Time.timeScale = 1f;
        cursor.SetActive(true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        paused = false;
    }
    public void Exit_Game()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Paused and the time scale are static and would survive the scene load, so they are
        // cleared before leaving.
        paused = false;
        Time.timeScale = 1f;
        // theMusic is static, so this stops the source set by the last MusicManager.Start.
        MusicManager.theMusic.Stop();
        SceneManager.LoadScene("menu");
        Controller_Count.instance.deleteMe();
    }
    public void SelectWheel(bool isMouse, ref bool stopLook, Vector2 joyLook)
    {
        // The wheel opens only while unpaused and with at least one weapon.
        if (!paused && weaponManager.count > 0)
        {
            // Quarter-speed time while the wheel is open; unSelectWheel restores 1 unless paused.
            Time.timeScale = 0.25f;
            print(timer);
            weaponManager.unzoom();
            if (isMouse)
            {
                stopLook = true;
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            else
            {
                // Stick input is scaled by 4 and sorted into six slots: 0 to 2 lie above centre
                // (left, middle and right) and 3 to 5 lie below. For joyLook (-0.1, 0.05) the
                // scaled values are (-0.4, 0.2), which picks slot 0. A slot counts only if
                // weaponManager.count is above its index, and if no branch matches, gunSelect
                // keeps its last value.
                if (joyLook.y*4 > .1f && joyLook.x*4 < -.25 && weaponManager.count > 0)
                {
                    SelectionWheel[0].GetComponent<Button>().Select();
                    gunSelect = SelectionWheel[0].GetComponent<wheelSelect>().gunSelect;
                }
                else if (joyLook.y * 4 > .25f && joyLook.x * 4 < .25f && joyLook.x * 4 > -.25f && weaponManager.count > 1)
                {
                    SelectionWheel[1].GetComponent<Button>().Select();
                    gunSelect = SelectionWheel[1].GetComponent<wheelSelect>().gunSelect;
                }
                else if (joyLook.y * 4 > .1f && joyLook.x * 4 > .25f && weaponManager.count > 2)
                {
                    SelectionWheel[2].GetComponent<Button>().Select();
                    gunSelect = SelectionWheel[2].GetComponent<wheelSelect>().gunSelect;
                }
                else if (joyLook.y * 4 < -.1f && joyLook.x * 4 < -.25 && weaponManager.count > 3)
                {
                    SelectionWheel[3].GetComponent<Button>().Select();
                    gunSelect = SelectionWheel[3].GetComponent<wheelSelect>().gunSelect;
                }
                else if (joyLook.y * 4 < -.25f && joyLook.x * 4 < .25f && joyLook.x * 4 > -.25 && weaponManager.count > 4)
                {
                    SelectionWheel[4].GetComponent<Button>().Select();
                    gunSelect = SelectionWheel[4].GetComponent<wheelSelect>().gunSelect;
                }
                else if (joyLook.y * 4 < -.1f && joyLook.x * 4 > .25f && weaponManager.count > 5)
                {
                    SelectionWheel[5].GetComponent<Button>().Select();
                    gunSelect = SelectionWheel[5].GetComponent<wheelSelect>().gunSelect;
                }
                stopLook = true;
            }
            // Shows the first count slots, so SelectionWheel must hold at least that many entries.
            for (int i = 0; i < weaponManager.count; i++)
            {
                SelectionWheel[i].SetActive(true);
            }
            
        }
        
    }
    public void unSelectWheel(bool isMouse, ref bool stopLook){
        stopLook = false;
        // While paused, only stopLook is cleared; the wheel is left as it is and gunSelect is
        // kept.
        if (!paused){
            // The pause menu keeps time stopped until Resume.
            Time.timeScale = 1f;
            weaponManager.unzoom();
             if (isMouse){
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
               
            }
            else{
                stopLook = false;
            }
            foreach (GameObject g in SelectionWheel)
            {
                g.SetActive(false);
            }
            // Equips what was chosen while the wheel was open, then clears the choice, so closing
            // it with nothing chosen keeps the weapon in hand.
            if (gunSelect > -1)
            {
                weaponManager.TurnOnSelectedWeapon(gunSelect);
            }
            gunSelect = -1;
            timer = 0;
        }
    }
    public static void SetSelection(int selection)
    {
        // -1 clears the choice, so closing the wheel then equips nothing.
        gunSelect = selection;
    }
}
