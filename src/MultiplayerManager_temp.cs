/*
 * Performs the same split-screen setup in Awake, summing detected controllers and a keyboard and
 * cloning player1 into two, three or four players. Each player's fp_cam and mainCam get viewport
 * rects, and then PlayerManager.instance is replaced with the players in order. No classes are
 * assigned. player5 is used only in the five-or-more branch, where the four main cameras are
 * written into its existing array and the keyboard held by Controller_Count.instance is cleared.
 * In SINGLEPLAYER games or with fewer than two participants nothing is changed.
 */
using UnityEngine;

public class MultiplayerManager_temp : MonoBehaviour
{
    [SerializeField]
    GameObject player1;
    GameObject player2;
    GameObject player3;
    GameObject player4;

    /// <summary>
    /// This component never clones it, so the object and cameras array set on it are used as they
    /// are; the five-player branch needs that array to have at least four slots.
    /// </summary>
    [SerializeField]
    Player5 player5;

    void Awake()
    {

        var team = Controller_Count.instance;
        // Local to Awake here; its value is zero or one.
        int keyboardState = 0;
        if (team.detectedKeyboard != null)
        {
            keyboardState++;
        }
        
        if (team.gametype != GameType.SINGLEPLAYER)
        {
            team = Controller_Count.instance;
            // Within one player, fp_cam and mainCam get different halves: player1's fp_cam covers
            // the left half and its mainCam starts at x = 0.5, and player2 takes the swapped pair.
            if ((team.detectedControllers.Count + keyboardState) == 2)
            {
                player1.GetComponent<WeaponManager>().fp_cam.rect =new  Rect(0, 0, 0.5f, 1);
                player1.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0, 1, 1);
                // The clone is made after player1's rects are set, so it begins with them and then
                // has both replaced.
                player2 = Instantiate(player1);
                player2.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0, 1, 1);
                player2.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0, 0.5f, 1);

                PlayerManager.instance = new GameObject[2];
                PlayerManager.instance[0] = player1;
                PlayerManager.instance[1] = player2;
            }
            if ((team.detectedControllers.Count + keyboardState) == 3)
            {
                player1.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0.5f, 1, 1);
                player1.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0.5f, 1, 1);
                // Each later clone copies player1 at the time of the call, then gets both of its
                // own rects.
                player2 = Instantiate(player1);
                player2.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player2.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player3 = Instantiate(player1);
                player3.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0, 0.5f, 0.5f);
                player3.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0, 0.5f, 0.5f);
                PlayerManager.instance = new GameObject[3];
                PlayerManager.instance[0] = player1;
                PlayerManager.instance[1] = player2;
                PlayerManager.instance[2] = player3;
            }
            // Same quadrant layout as the three-way case, plus player4 at the upper right with
            // rect (0.5, 0.5, 0.5, 0.5).
            if ((team.detectedControllers.Count + keyboardState) == 4)
            {

                player1.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0.5f, 0.5f, 1);
                player1.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0.5f, 0.5f, 1);
                player2 = Instantiate(player1);
                player2.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player2.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0, 1f, 0.5f);
                player3 = Instantiate(player1);
                player3.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0, 0.5f, 0.5f);
                player3.GetComponent<WeaponManager>().fp_cam.rect =new Rect(0, 0, 0.5f, 0.5f);
                player4 = Instantiate(player1);
                player4.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                player4.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                PlayerManager.instance = new GameObject[4];
                PlayerManager.instance[0] = player1;
                PlayerManager.instance[1] = player2;
                PlayerManager.instance[2] = player3;
                PlayerManager.instance[3] = player4;
            }
            // Five or more participants get the same four players as the four-way case; the rest
            // of the branch only changes Controller_Count and player5.
            if ((team.detectedControllers.Count + keyboardState) >= 5)
            {
                print("LMAO WE HAVE FIVE PLAYERES LOL");
                // keyboardGiven is true only while the three clones are created and the roster is
                // filled.
                team.keyboardGiven = true;
                player1.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0.5f, 0.5f, 1);
                player1.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0.5f, 0.5f, 1);
                player2 = Instantiate(player1);
                player2.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player2.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player3 = Instantiate(player1);
                player3.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0, 0.5f, 0.5f);
                player3.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0, 0.5f, 0.5f);
                player4 = Instantiate(player1);
                player4.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                player4.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                PlayerManager.instance = new GameObject[4];
                PlayerManager.instance[0] = player1;
                PlayerManager.instance[1] = player2;
                PlayerManager.instance[2] = player3;
                PlayerManager.instance[3] = player4;
                // After this, any later read of detectedKeyboard counts no keyboard unless
                // something sets it again.
                team.detectedKeyboard = null;
                team.keyboardGiven = false;
                print("playrs!" + player1 + " " + player2+ " " + player3 + " " + player4);
                // Writes into the existing array, so it must already exist with at least four
                // elements; slot i holds the main camera of roster slot i.
                player5.cameras[0] = player1.GetComponent<WeaponManager>().mainCam;
                player5.cameras[1] = player2.GetComponent<WeaponManager>().mainCam;
                player5.cameras[2] = player3.GetComponent<WeaponManager>().mainCam;
                player5.cameras[3] = player4.GetComponent<WeaponManager>().mainCam;
            }
        }
    }
   }
