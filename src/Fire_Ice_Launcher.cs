/*
 * Launches a copy of the ice prefab (primary) or the fireball prefab (secondary) from the spawn
 * point at 30 units per second along its forward axis, spending one clip round each.
 */
using UnityEngine;

public class Fire_Ice_Launcher : Weapon {
    [SerializeField]
    GameObject ice;
    GameObject first_ice;
    [SerializeField]
    GameObject fireball;
    GameObject first_fireball;
    [SerializeField]
    GameObject spawnPoint; //the spawn point of the bullet
    
    void Start() {
        first_ice = ice;
        first_fireball = fireball;
    }
    public override void PrimaryFire(Camera mainCam){
        clip--;
        ice = Instantiate(ice);
        ice.transform.position = spawnPoint.transform.position;
        ice.GetComponent<Rigidbody>().velocity = spawnPoint.transform.forward * 30f;
        // Restores the prefab reference saved in Start, so the next shot clones the prefab and not
        // this clone.
        ice = first_ice;
    }

    public override void SecondaryFire(Camera mainCam){
        if(clip <= 0){return;}
        ShootAnimation(); //trigger shooting animation
        PlayShootSound();
        clip--;
        fireball = Instantiate(fireball);
        fireball.transform.position = spawnPoint.transform.position;
        fireball.GetComponent<Rigidbody>().velocity = spawnPoint.transform.forward * 30f;
        fireball = first_fireball;
    }
    
    
}
