using UnityEngine;
using UnityEngine.UI;

public class Metronome : Weapon{
    /// <summary>
    /// countBoost stays between 0 and 4, and each step adds 25 damage, so damage runs from 1 up to
    /// 101.
    /// </summary>
    int countBoost; //this is for how many beats the gun has been continuously fired to the beat.
    bool beatEnd;
    bool clicked;
    [SerializeField]
    private Text countBoost_ui; //displays the chain count.
    [SerializeField]
    private AudioSource charge; //plays charge-up sound effect.

    public void Start(){
        anim = GetComponent<Animator>();
        damage = 1;

    }

    /// <summary>
    /// Firing spends the whole charge. Damage drops back to 1 and the chain to 0.
    /// </summary>
    public override void PrimaryFire(Camera mainCam){
        clicked = true;
        clip--;
        BulletFired(mainCam);

        countBoost = 0;
        damage = 1;
    }

    public override void SecondaryFire(Camera mainCam){
        muzzleFlash.SetActive(false);
        // clicked allows only one charge per beat.
        if(!clicked){
            if(MusicManager.getBeat()){
                anim.SetTrigger("Charge");
                clicked = true;
                charge.Play();
                if (countBoost < 4){
                    countBoost ++;
                    damage += 25;
                }
            }else if(countBoost > 0){
                countBoost --;
                damage -= 25;
            }
        }
    }
    private void FixedUpdate() {
        playerStats.DisplayHealthStats(ammo + clip, ammoMax + clipMax, 0);
        playerStats.DisplayHealthStats(clip, clipMax, 1);
        playerStats.DisplayHealthStats(ammo, ammoMax, 2); //see PlayerStats.cs 
        // When a beat ends after a charge, beatEnd is set so the decay below skips that beat.
        if(!MusicManager.getBeat()){ //after clicking on the beat, this prevents people from doing it on subsequent beats
            if(clicked){
                beatEnd = true;
            }
            clicked = false;
        }
        if(MusicManager.getBeat()){
            beatEnd = false;
        }
        // A beat that passes with no charge costs one chain step, 25 damage.
        if(!MusicManager.getBeat() && !beatEnd){ //makes sure you get to click on the beat again.
            if(countBoost > 0){
                countBoost --;
                damage -= 25;
            }
            beatEnd = true;
        }
        countBoost_ui.text = "" + damage + " " + countBoost + " " + clicked.ToString();
    }
}
