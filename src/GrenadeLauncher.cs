using UnityEngine;

public class GrenadeLauncher : Weapon {
    
    GameObject spawn_grenade;
    int curr=0;
    
    [SerializeField]
    private GameObject[] grenades;
    [SerializeField]
    GameObject spawnPoint;
    
    
    public void Start(){
        anim = GetComponent<Animator>();
        // Start reads grenades[0], so at least one grenade prefab must be assigned in the
        // inspector.
        spawn_grenade = grenades[curr];
    }
    
    public override void PrimaryFire(Camera mainCam){
        clip--;
        GameObject grenade = Instantiate(spawn_grenade);
        grenade.transform.position = spawnPoint.transform.position; //spawn it at the same position as the view direction
        // Grenades launch at 20 units per second, slower than the 30 of the fire/ice projectiles.
        grenade.GetComponent<Rigidbody>().velocity = spawnPoint.transform.forward * 20f; //shoot in the direction the camera is looking at
    }
    
    //make the grenade launcher shoot with the opposite type of grenades
    public override void SecondaryFire(Camera mainCam){
        anim.SetTrigger("Swap");
        print("Swapped grenade! Curr is " + grenades[curr]);
        // Cycles through the prefabs. With two assigned, curr goes 0, 1, 0 on each swap.
        curr = (curr+1) % (grenades.Length);
        spawn_grenade = grenades[curr];
    }
    
}
