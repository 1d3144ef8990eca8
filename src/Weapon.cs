using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// Base class for all weapons. It holds ammo, the shot timing fields, on-beat muzzle flashes,
/// hitscan damage and versus scoring.
/// </summary>
public class Weapon : MonoBehaviour {
 
    protected Animator anim;
    public bool singleShot = true; 
    public bool shooting;
    
    //A bunch of GameObjects that make everything work
    [SerializeField]
    protected GameObject meleeAttack;
    [SerializeField]
    protected GameObject muzzleFlash;
    [SerializeField]
    protected GameObject muzzleFlashBeat;
    [SerializeField]
    protected AudioSource shootSound; 
    [SerializeField]
    protected AudioSource reloadSound;
    
    //these are the magazine sizes
    [SerializeField]
    public int ammoMax;
    public int ammo;
    public int clip;
    [SerializeField]
    public int clipMax;
   
    //this is for sniper rifle scoped
    public bool zoomed = false;

    

    //These are how the Player knows how well its doing
    protected PlayerStats playerStats;
    
    
    [SerializeField]
    private Sprite weaponCrosshair;

    public float fireRate = 0f;
    public float nextTimeToFire = 0f;
    public float damage = 0;
    [SerializeField]
    protected Image crosshair;

    /// <summary>
    /// Subclasses use maxBonus to count on-beat shots. Most cap it at 4.
    /// </summary>
    protected int maxBonus; //For the on-beat damage combo

    private void FixedUpdate(){
        playerStats.DisplayHealthStats(ammo + clip, ammoMax + clipMax, 0);
        playerStats.DisplayHealthStats(clip, clipMax, 1);
        playerStats.DisplayHealthStats(ammo, ammoMax, 2);
    }

    public virtual void Reload(){
        // Refills the clip from reserve. With clipMax 6, clip 2 and ammo 3, you get clip 5 and
        // ammo 0. With ammo 10, you get clip 6 and ammo 6.
        if(clip != clipMax && ammo > 0){
            anim.SetTrigger("Reload");
            reloadSound.Play();
            if(clipMax - clip > ammo){
                clip += ammo;
                ammo -= ammo;
            }else{
                int diff = clipMax - clip;
                ammo -= diff;
                clip += diff;
            }
        }
    }

    protected virtual void BulletFired(Camera mainCam){
        Debug.DrawRay(mainCam.transform.position, mainCam.transform.forward, Color.red, 999f, true);
 
        RaycastHit hit;
        if(Physics.Raycast(mainCam.transform.position, mainCam.transform.forward, out hit)) {
            print(hit.transform.name);
            // Players count as targets only in versus matches.
            if(hit.transform.tag=="Enemy" || (Controller_Count.instance.gametype == GameType.VERSUS && hit.transform.tag=="Player")){ //when you're fighting someone else
                // Targets already at 0 health or below are skipped, so a kill is scored only once.
                if(!(hit.transform.GetComponent<HealthScript>().health <= 0)){
                    // The kill is found before the damage is applied, because the score depends on
                    // whether this hit finishes the target.
                    if(hit.transform.GetComponent<HealthScript>().health - damage <= 0){ //calculate who dies here for your score
                        // Scores are indexed by the controller slot of the ControlsManager that
                        // owns this weapon.
                        Controller_Count.instance.Scorekeeper[GetComponentInParent<ControlsManager>().controller_slot]++;
                        if(Controller_Count.instance.Scorekeeper[GetComponentInParent<ControlsManager>().controller_slot] >= Controller_Count.instance.winningScore){
                            print("You win!");
                            // Invoke finds win by its name, so renaming win breaks the return to
                            // the menu.
                            Invoke("win", 3); //should wait three seconds before returning us to the main menu.
                        }
                        
                    }
                    hit.transform.GetComponent<HealthScript>().ApplyDamage(damage);
                }
            }
        } //rays the bullets out
    }

    /// <summary>
    /// Unlocks the cursor and stops the music before loading the menu, so the menu can be used.
    /// </summary>
    void win(){
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        MusicManager.theMusic.Stop();
        UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
    }

    public virtual void PrimaryFire(Camera mainCam){
        print("Primary Fire not yet enabled");
    } //normal shooting

    public virtual void multishot(Camera mainCam){
        print("Multishot not yet enabled");
    } //Shooting multiple bullets at once

    public virtual void SecondaryFire(Camera mainCam){
        if(Input.GetKeyDown("Secondary Fire")){
            print("Secondary Fire not yet enabled");
        }
    }

    public virtual void Melee(){
        anim.SetTrigger("Melee");//how the animations work, trigger the animation for the weapon's Melee
        meleeAttack.SetActive(true);    
    }

    /// <summary>
    /// playerStats and anim come from this same GameObject. FixedUpdate and the fire methods rely
    /// on both.
    /// </summary>
    private void Awake() {
        playerStats = GetComponent<PlayerStats>();
        nextTimeToFire = 0; //it ends up shooting right away when you start playing otherwise.
        anim = GetComponent<Animator>();
        setCursor();
    }
    public void ShootAnimation(){
        anim.SetTrigger("Shoot");
    }

    public void Aim(bool canAim){
        anim.SetBool("Aim", canAim);
    }

    /// <summary>
    /// On the beat the alternate flash object is shown instead of the normal one.
    /// </summary>
    public virtual void TurnOnMuzzleflash(){
        if(MusicManager.getBeat()){
            muzzleFlashBeat.SetActive(true);
        }
        else{
            muzzleFlash.SetActive(true);
        }
    }

    void TurnOffMuzzleflash(){//turn the muzzleflash off, done via an animation.
        muzzleFlashBeat.SetActive(false);
        muzzleFlash.SetActive(false);
    }

    public void PlayShootSound(){
        shootSound.Play();
    }

    protected void PlayReloadSound(){
        reloadSound.Play(); 
    }

    /// <summary>
    /// The base weapon only clears the flag. Sniper also restores the camera and sensitivity.
    /// </summary>
    public virtual void unzoom(){
        if(zoomed){
            zoomed = false;
            
        }
    }

    public virtual void playAnimation(string input){ //Used to play animations without assigning many scripts together
        print( name + " gets animation " + input);
        anim.SetTrigger(input);
    }

    public void setCursor(){
        crosshair.sprite = weaponCrosshair;
    }
}
