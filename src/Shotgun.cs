/*
 * Fires a cone of raycasts from the camera that damage each enemy they strike, with more rays
 * after on-beat shots. Both fire modes update the bulletRate multiplier and the maxBonus streak,
 * then call BulletFired, which casts 6 × bulletRate rays.
 */
using UnityEngine;

public class Shotgun : Weapon
{
    private int bulletRate = 1; //for preventing melee beat bullet spamming
    private Vector3 knockback; //how far back the knockback is
    private bool launch; //whether or not to launch the player back or not
    
    void Start(){
        nextTimeToFire = 0;
        fireRate = MusicManager.getbpmInSeconds();
        maxBonus = 0;
    }
    public override void PrimaryFire(Camera mainCam){
        clip--;
        anim.SetTrigger("Shoot");

        // WeaponManager.PrimaryShoot sets nextTimeToFire from 1 / fireRate just before calling
        // this, so this line overrides it with fireRate seconds from now.
        nextTimeToFire = Time.time + fireRate;
        if(MusicManager.getBeat()){
            // Up to four on-beat shots in a row raise bulletRate 1, 3, 5, 7, 9, so the rays go
            // from 6 to 54; an off-beat shot resets it to 6.
            if(maxBonus < 4){
                bulletRate += 2;
                maxBonus++;
            }
        }else{
            maxBonus = 0;
            bulletRate = 1;
        }
        BulletFired(mainCam);
    }

    public override void SecondaryFire(Camera mainCam){
        if(clip >= 3){
            clip -= 3;
            anim.SetTrigger("Shoot");
            if(MusicManager.getBeat()){
                if(maxBonus < 4){
                    bulletRate += 3;
                    maxBonus++;
                }
            }else{
                maxBonus = 0;
                bulletRate = 1;
            }
            ShootAnimation();
            PlayShootSound();
            launch = true;
            // Two casts double the rays: with bulletRate 4, that is 2 × 6 × 4 = 48.
            BulletFired(mainCam);
            BulletFired(mainCam);
        }
    }

    protected override void BulletFired(Camera mainCam)
    {
        //For some reason shooting 3 bullets slows the fps, so limited to 2 bullets for now
        for (int i = 0; i < 6 * bulletRate; i++) {
            float randAngle = Random.Range(-20f, 20f);
            Vector3 axis = new Vector3(Random.Range(-20f, 20f), Random.Range(-20f, 20f), 0);
            Quaternion rot = Quaternion.AngleAxis(randAngle, axis);
    
            Debug.DrawRay(mainCam.transform.position, rot * mainCam.transform.forward, Color.red, 999f, true);
    
            RaycastHit hit;
            if(Physics.Raycast(mainCam.transform.position, rot * mainCam.transform.forward, out hit)) {
                if(hit.transform.tag == "Enemy") {
                    hit.transform.GetComponent<HealthScript>().ApplyDamage(damage);
                }
            }
        }  
    }
    
}
