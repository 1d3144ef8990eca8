using UnityEngine;

public class Pistol : Weapon {
    [SerializeField]
    private AudioSource swapType;
    [SerializeField]
    private GameObject muzzle;

    /// <summary>
    /// Letting go of the trigger sets maxBonus to 0 in single mode, where a streak counts its
    /// bonuses from 0, and to -1 in auto mode, which keeps the bonus from starting until a shot
    /// lands on the beat.
    /// </summary>
    private void Update() {
        if(!shooting){
            maxBonus = singleShot ? 0 : -1;
        }
    }

    private void Start() {
        fireRate = 5f;
        nextTimeToFire = 0f;
        damage = 2;
        maxBonus = -1;
    }
    
    /// <summary>
    /// Toggles between single shot (2 damage, 5 shots a second) and auto (1 damage, 6 a second).
    /// </summary>
    public override void SecondaryFire(Camera mainCam){
        swapType.Play();
        print("Swap fire type!");
        singleShot = !singleShot;
        shooting = false; //single mode never lets go of the trigger, so the swap does
        if(!singleShot){
            muzzle.SetActive(true); //since there can only be two firing modes.
            damage = 1;
            fireRate = 6f;
            nextTimeToFire = 1f;
        }
        else{
            muzzle.SetActive(false);
            fireRate = 5f;
            nextTimeToFire = 1f;
            damage = 2;
        }
    }

    public override void PrimaryFire(Camera mainCam){
        shooting = true;
        if(singleShot){
            clip--;
            // Each on-beat single shot adds 2 damage, up to four times, so damage goes 2, 4, 6, 8,
            // 10. One off-beat shot resets it.
            if(MusicManager.getBeat()){
                if(maxBonus < 4){
                    damage += 2;
                    maxBonus ++;
                }
            }else{
                damage = 2; //reset the damage if you don't shoot on the beat
                maxBonus = 0;
            }
            BulletFired(mainCam);
        }
        else{
            shooting = true;
            clip--;
            // The auto bonus begins only on a beat and only if maxBonus isn't 0, which an off-beat
            // shot sets.
            if(MusicManager.getBeat() && maxBonus != 0) //makes sure bonus started on the beat
            {
                maxBonus = 1;
            }
            // While the bonus is active, auto fire runs at 10 shots a second and gains 2 damage
            // per shot landed on the true beat.
            if(maxBonus >= 1){
                fireRate = 10;
                if(MusicManager.getTrueBeat()){
                    damage += 2;
                }
            }else{
                fireRate = 6f; //align with the march of the music
                damage = 1;
                maxBonus = 0;
            }
            BulletFired(mainCam);
        }
    }
    public override void TurnOnMuzzleflash(){
        if(singleShot){
            if(MusicManager.getBeat()){
                muzzleFlashBeat.SetActive(true);
            }
            else{
                muzzleFlash.SetActive(true);
            }
        }else{
            // In auto mode the beat flash follows the bonus state, not the current beat.
            if(maxBonus == 1){
                muzzleFlashBeat.SetActive(true);
                print("Bonus!");
            }else{
                muzzleFlash.SetActive(true);
            }
        }
    }
}
