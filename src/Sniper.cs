/*
 * Scoped rifle: SecondaryFire toggles zoom and halves look sensitivity on zoom-in, Update narrows
 * the field of view 5 degrees per frame down to 20, and unzoom doubles sensitivity back and resets
 * the view to 60.
 */
using UnityEngine;

public class Sniper : Weapon{

    float mainCamDefault = 60;

    [SerializeField]
    Camera mainCam;
    [SerializeField]
    ControlsManager viewRoot;

    public override void PrimaryFire(Camera mainCam){
        clip--;
        anim.SetTrigger("Shoot");
        // On the beat a shot fires only while the streak is below four; off the beat it fires,
        // then resets damage to 6 and the streak.
        if(MusicManager.getBeat()){
            if(maxBonus < 4){
                BulletFired(mainCam);
                maxBonus ++;
            }
        }else{
            BulletFired(mainCam);
            damage = 6;
            maxBonus = 0;
        }
        
    }

    private void Update(){
        if(zoomed && mainCam.fieldOfView != 20){
            mainCam.fieldOfView -= 5;
        }
    }

    public override void SecondaryFire(Camera mainCam){
        if(!zoomed){
            viewRoot.Sensitivity = viewRoot.Sensitivity / 2;
            zoomed = true;
        }
        else{
            unzoom(); 
        }
    }

    public override void Melee(){
        anim.SetTrigger("Melee");//how the animations work, trigger the animation for the weapon's Melee
        unzoom();
        meleeAttack.SetActive(true);    
    }

    public override void unzoom(){
        if(zoomed){
            zoomed = false;
            viewRoot.Sensitivity = viewRoot.Sensitivity * 2;
            mainCam.fieldOfView = mainCamDefault;
        }
    }
}
