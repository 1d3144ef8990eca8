/*
 * Builds the local split-screen roster once, when the component wakes. It adds one for a detected
 * keyboard to the number of detected controllers, and that sum picks a branch. The branch clones
 * player1 into two, three or four players and gives each player's fp_cam and mainCam a viewport
 * rect; in CLASSES games each player also takes a class from Controller_Count.instance.classes by
 * position. The branch then replaces the static PlayerManager.instance array with those players in
 * order. At five or more, a clone of player5 is also enabled and handed the four main cameras.
 */
using UnityEngine;

/// <summary>
/// Sets up local split-screen in Awake: counts inputs, clones player1 per participant, assigns
/// camera viewport rects and replaces PlayerManager.instance with the resulting players. Nothing
/// happens in single player, the one mode with nothing to split.
/// </summary>
public class MultiplayerManager : MonoBehaviour
{
    /// <summary>
    /// Scene player that every other player is cloned from; every branch keeps it in slot 0 of the
    /// roster.
    /// </summary>
    [SerializeField]
    GameObject player1;
    GameObject player2;
    GameObject player3;
    GameObject player4;
    /// <summary>
    /// One when Controller_Count reports a keyboard, zero otherwise; it is added to the controller
    /// count so a keyboard counts as a participant.
    /// </summary>
    int keyboardState;

    /// <summary>
    /// Must be assigned before Awake, since its cameras field is written on the first line there.
    /// </summary>
    public Player5 player5;

    void Awake()
    {
   
        // Runs in every mode, single player included, so PlayerManager.instance must already hold
        // an array here; the size comes from the roster as it was before any branch replaces it.
        player5.cameras = new Camera[PlayerManager.instance.Length];

        var team = Controller_Count.instance;
        keyboardState = 0;
        // Example: two controllers plus a keyboard gives 2 + 1 = 3 and takes the three-way branch;
        // a sum of 0 or 1 matches no branch.
        if (team.detectedKeyboard != null)
        {
            keyboardState++;
        }
        
        if (team.gametype != GameType.SINGLEPLAYER)
        {
            team = Controller_Count.instance;
            // Each branch tests the sum again, and for a given count only one of the tests holds.
            // Here player1 takes the left half of the screen and its clone starts at x = 0.5.
            if ((team.detectedControllers.Count + keyboardState) == 2)
            {
                // The clone is made before any rect is set, so it starts with player1's current
                // rects and then has both overwritten.
                player2 = Instantiate(player1);
                player1.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0, 0.5f, 1);
                player1.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0, 0.5f, 1);
                player2.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0, 1, 1);
                player2.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0, 1, 1);
                   // Players take classes by position, so classes needs at least as many entries
                   // as there are players or the indexing throws.
                   if (team.gametype == GameType.CLASSES)
                {
                    player1.GetComponent<WeaponManager>().myClass = team.classes[0];
                    player2.GetComponent<WeaponManager>().myClass = team.classes[1];
                }
                    // The roster is replaced, not extended, so its length becomes exactly the
                    // number of players built here.
                    PlayerManager.instance = new GameObject[2];
                    PlayerManager.instance[0] = player1;
                    PlayerManager.instance[1] = player2;
            }
            if ((team.detectedControllers.Count + keyboardState) == 3)
            {
                player2 = Instantiate(player1);
                player3 = Instantiate(player1);
                // Viewport coordinates start at the bottom left, so y = 0.5 puts player1 in the
                // upper part of the screen, with player2 at the lower right and player3 at the
                // lower left.
                player1.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0.5f, 1, 1);
                player1.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0.5f, 1, 1);
                player2.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player2.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player3.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0, 0.5f, 0.5f);
                player3.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0, 0.5f, 0.5f);
                if (team.gametype == GameType.CLASSES)
                {
                    player1.GetComponent<WeaponManager>().myClass = team.classes[0];
                    player2.GetComponent<WeaponManager>().myClass = team.classes[1];
                    player3.GetComponent<WeaponManager>().myClass = team.classes[2];
                }
                PlayerManager.instance = new GameObject[3];
                PlayerManager.instance[0] = player1;
                PlayerManager.instance[1] = player2;
                PlayerManager.instance[2] = player3;
            }
            if ((team.detectedControllers.Count + keyboardState) == 4)
            {

                // player1's rects are set before the clones are made, so each clone first copies
                // the upper-left rect and then gets its own: player2 lower right, player3 lower
                // left, player4 upper right.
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
                if (team.gametype == GameType.CLASSES)
                {
                    player1.GetComponent<WeaponManager>().myClass = team.classes[0];
                    player2.GetComponent<WeaponManager>().myClass = team.classes[1];
                    player3.GetComponent<WeaponManager>().myClass = team.classes[2];
                    player4.GetComponent<WeaponManager>().myClass = team.classes[3];
                }
                // Resets player5's camera array to three empty slots; nothing in this branch fills
                // them.
                player5.cameras = new Camera[3];
                PlayerManager.instance = new GameObject[4];
                PlayerManager.instance[0] = player1;
                PlayerManager.instance[1] = player2;
                PlayerManager.instance[2] = player3;
                PlayerManager.instance[3] = player4;
            }
           // Every count from five up is handled the same way: four split-screen players, with the
           // extra participant handled through player5.
           if ((team.detectedControllers.Count + keyboardState) >= 5)
            {
              
                // From here the field points at the new clone, and that clone, not the scene
                // object, is the one enabled and given cameras below.
                player5= Instantiate(player5);
                // keyboardGiven stays true while the player5 clone and the three player1 clones
                // are created, and it is cleared only after the roster is built.
                team.keyboardGiven = true;
                player2 = Instantiate(player1);
                player3 = Instantiate(player1);
                player4 = Instantiate(player1);
                player1.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0.5f, 0.5f, 1);
                player1.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0.5f, 0.5f, 1);
                player2.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player2.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0, 1, 0.5f);
                player3.GetComponent<WeaponManager>().mainCam.rect = new Rect(0, 0, 0.5f, 0.5f);
                player3.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0, 0, 0.5f, 0.5f);
                player4.GetComponent<WeaponManager>().mainCam.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                player4.GetComponent<WeaponManager>().fp_cam.rect = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                if (team.gametype == GameType.CLASSES)
                {
                    player1.GetComponent<WeaponManager>().myClass = team.classes[0];
                    player2.GetComponent<WeaponManager>().myClass = team.classes[1];
                    player3.GetComponent<WeaponManager>().myClass = team.classes[2];
                    player4.GetComponent<WeaponManager>().myClass = team.classes[3];
                }
                PlayerManager.instance = new GameObject[4];
                PlayerManager.instance[0] = player1;
                PlayerManager.instance[1] = player2;
                PlayerManager.instance[2] = player3;
                PlayerManager.instance[3] = player4;
                team.keyboardGiven = false;
                player5.enabled = true;
                    // Camera order matches roster order, so cameras[i] is the main camera of
                    // PlayerManager.instance[i].
                    player5.cameras = new Camera[4];
                    player5.cameras[0] = player1.GetComponent<WeaponManager>().mainCam;
                    player5.cameras[1] = player2.GetComponent<WeaponManager>().mainCam;
                    player5.cameras[2] = player3.GetComponent<WeaponManager>().mainCam;
                    player5.cameras[3] = player4.GetComponent<WeaponManager>().mainCam;
            }
        }
    }
}
