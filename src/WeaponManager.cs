using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives each player a set of weapons by class, switches them with number keys 1 to 6, and sends
/// input on to the active weapon.
/// </summary>
public class WeaponManager : MonoBehaviour
{
    [HideInInspector]
    public Mercenary myClass = Mercenary.Null; //This determines which weapons are seen by a player;

    public Weapon[] weapons; //the weapons that are available to this controlsmanager
    /// <summary>
    /// count, not the array length, limits which slots can be selected.
    /// </summary>
    public int count; //The number of weapons - I didn't use .Length cause it didn't seem to work and is iffy.
    public int currentWeaponIndex;
    int lastWeaponIndex;
    
    public bool gunPickup;

    public Camera fp_cam;
    [HideInInspector]
    public Camera mainCam;

    //this really depends on what we alter but it is currently in here so I have to touch it
    [SerializeField]
    private GameObject crosshair;

    [SerializeField]
    private Text weaponSelect; //Tells you what weapons you're using.
    [SerializeField]
    private Text ammo; //This is the text box for our ammunition. I'm aware that magic numbers are bad practice.

    protected Weapon[] allWeapons; //For the sake of track keeping, the full list.

    private void Awake() {
        // allWeapons is the same array as weapons, not a copy, so Start reads each source slot
        // before anything overwrites it.
        allWeapons = weapons;
        currentWeaponIndex = 0;
        lastWeaponIndex = 0;
        fp_cam = this.transform.Find("View Root").transform.Find("FP Camera").GetComponent<Camera>(); //my puppet from left 4 dead uses a different camera
        mainCam = this.transform.Find("View Root").transform.Find("Main Camera").GetComponent<Camera>(); //get the main camera
        crosshair = GameObject.FindWithTag("Crosshair"); 
    }
    /// <summary>
    /// Each class copies its weapons into the first slots and sets count. Slots past count can't be
    /// reached with number keys.
    /// </summary>
    private void Start() {
        if(myClass == Mercenary.twoPlayer_Sniper){ //player with a class!
            weapons[0] = allWeapons[0];
            weapons[1] = allWeapons[1];
            weapons[2] = allWeapons[2];
            weapons[3] = allWeapons[3];//assign four weapons
            count = 4;
        }
        else if(myClass == Mercenary.twoPlayer_Metronome){
            // Every read index here is 0, 1, 4 or 5, and those are read before their own slots are
            // written, so the shared array still holds the right entries.
            weapons[0] = allWeapons[0]; //pistol
            weapons[1] = allWeapons[1]; //shotgun
            weapons[2] = allWeapons[4]; //grenade launcher
            weapons[3] = allWeapons[5]; //metronome
            count = 4;
        }
        else if(myClass == Mercenary.threePlayer_Sniper){
            weapons[0] = allWeapons[0]; //pistol
            weapons[1] = allWeapons[1]; //shotgun
            weapons[2] = allWeapons[2]; //sniper
            count = 3;
        }
        else if(myClass == Mercenary.threePlayer_Grenade){
            weapons[0] = allWeapons[0]; //pistol
            weapons[1] = allWeapons[3]; //fire/ice launcher
            weapons[2] = allWeapons[4]; //grenade launcher
            count = 3;
        }
        else if(myClass == Mercenary.threePlayer_Metronome){
            weapons[0] = allWeapons[0]; //pistol
            weapons[1] = allWeapons[5]; //metronome
            count = 2;
        }
        else if(myClass == Mercenary.fourPlayer_Sniper){
            weapons[0] = allWeapons[1]; //shotgun
            weapons[1] = allWeapons[2]; //sniper
            count = 2;
        }
        else if(myClass == Mercenary.fourPlayer_Grenade){
            weapons[0] = allWeapons[0]; //pistol
            count = 2;
        }
        else if(myClass == Mercenary.fourPlayer_Raptor){
            weapons[0] = allWeapons[0]; //pistol
            count = 2;
        }
        else if(myClass == Mercenary.fourPlayer_Metronome){
            weapons[0] = allWeapons[0]; //pistol
            count = 2;
        }
        if(count > 0){
            weapons[currentWeaponIndex].gameObject.SetActive(true); //exists only if there's more than one weapon
            weaponSelect.text = weapons[currentWeaponIndex].name + "\n" + weapons[currentWeaponIndex].damage; //see what weapon we have as well as its damage
        }
    } //It's kind of tacky, but I assigned a lot of data retrieval to the level managers. it doesn't seem to retrieve the data until after assignment
    public void PrimaryShoot(){ //Triggers the weapon's main function
        // A shot needs a weapon, a loaded clip, the cooldown passed and the game unpaused.
        if(count  > 0 && weapons[currentWeaponIndex].clip > 0 && Time.time > weapons[currentWeaponIndex].nextTimeToFire && !PauseMenu.paused){ //can't shoot with 0 ammo and when the pause menu is active.
            {
                GetCurrentSelectedWeapon().playAnimation("Shoot"); //Use the shoot animation
                // The next shot waits 1 / fireRate seconds. At fireRate 5 that is 0.2 s.
                weapons[currentWeaponIndex].nextTimeToFire = Time.time + 1f / weapons[currentWeaponIndex].fireRate; //Timing for when shooting is allowed again
                GetCurrentSelectedWeapon().PrimaryFire(mainCam);
                weapons[currentWeaponIndex].ShootAnimation();
                weapons[currentWeaponIndex].PlayShootSound();
                GetCurrentSelectedWeapon().TurnOnMuzzleflash(); //shoot bullets
            }
        }
    }
    public bool multishot(){
        // Returns false when there are no weapons, so the player can always call it.
        return (count > 0 && !GetCurrentSelectedWeapon().singleShot);
    }//Check if the current weapon is a shotgun type, have the bullets spread instead
    public void isShooting(bool shootingState){ //Used for the Pistol, figuring out which levels of bonus to apply
        if(count > 0){
            GetCurrentSelectedWeapon().shooting = shootingState;
        }
    }
    public void SecondaryShoot(){ //Triggers the weapon's secondary function
       if(!PauseMenu.paused){
            if(count > 0){
                weapons[currentWeaponIndex].SecondaryFire(mainCam);
            }
        }
    }

    public void Reload(){
        if(count > 0){
            // Reload is skipped when the clip is already full.
            if(weapons[currentWeaponIndex].clip != weapons[currentWeaponIndex].clipMax){
                weapons[currentWeaponIndex].Reload();
            }
        }
    }

    public void Melee(){
        if(count > 0){
            weapons[currentWeaponIndex].Melee();
        }
    }

    void Update(){ //Switch between multiple weapons
        if(!PauseMenu.paused){
            if(count > 0){
                ammo.text = "" + GetCurrentSelectedWeapon().clip + "\n" + GetCurrentSelectedWeapon().ammo; //show the current ammo
                // Number keys map to slots 0 to 5, each allowed only if count covers it.
                if(count >= 1 && Input.GetKeyDown(KeyCode.Alpha1)){
                    TurnOnSelectedWeapon(0);
                }
                if(count >= 2 && Input.GetKeyDown(KeyCode.Alpha2)){
                    TurnOnSelectedWeapon(1);
                }
                if(count >= 3 && Input.GetKeyDown(KeyCode.Alpha3)){
                    TurnOnSelectedWeapon(2);
                }
                if(count >= 4 && Input.GetKeyDown(KeyCode.Alpha4)){
                    TurnOnSelectedWeapon(3);
                }
                if(count >= 5 && Input.GetKeyDown(KeyCode.Alpha5)){
                    TurnOnSelectedWeapon(4);
                }
                if(count >= 6 && Input.GetKeyDown(KeyCode.Alpha6)){
                    TurnOnSelectedWeapon(5);
                }
            }
        }
    }
    
    public void TurnOnSelectedWeapon(int weaponIndex)
    {
        if(!PauseMenu.paused){
            if(count > 0){
                // Picking the weapon already held does nothing. With a single weapon it is
                // re-activated instead.
                if(count > 1 && currentWeaponIndex == weaponIndex){ //if there's more than one weapon, and you're equipping the same weapon, don't
                    return;
                }
                print("interesting");
                // The old weapon is unzoomed before it is disabled, so sniper sensitivity and
                // field of view are restored.
                weapons[currentWeaponIndex].unzoom(); //used for zoom much like the cod sniper shorter, scoping in.
                weapons[currentWeaponIndex].gameObject.SetActive(false); //swap weapons
                lastWeaponIndex = currentWeaponIndex; //unnecessary, but attempted to swap from last weapon
                weapons[weaponIndex].gameObject.SetActive(true);
                weaponSelect.text = weapons[weaponIndex].name + "\n" + weapons[weaponIndex].damage; //display name and damage
                currentWeaponIndex = weaponIndex;
                // Each weapon sets its own crosshair sprite when it becomes active.
                GetCurrentSelectedWeapon().setCursor(); //change the crosshair if need be.
            }
        }
    }
    public void unzoom(){
        weapons[currentWeaponIndex].unzoom();
    }
    
    public Weapon GetCurrentSelectedWeapon()
    {
        // Returns null when there are no weapons. Callers check count first.
        if(count > 0){
            return weapons[currentWeaponIndex];
        }
        return null;
    }
    
    public int GetLastWeaponIndex()
    {
        return lastWeaponIndex;
    }
}
