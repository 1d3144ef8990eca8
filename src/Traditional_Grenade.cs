using UnityEngine;

public class Traditional_Grenade : MonoBehaviour, Grenade{
    
    public float health = 1f;
    int countDown = 0;

    [SerializeField]
    private Rigidbody rb;
    [SerializeField]
    private AudioSource explosionSound;
    
    private void FixedUpdate(){
        // The fuse counts true-beat frames, so it always goes off on the fourth beat after
        // spawning.
        if(MusicManager.getTrueBeat()){
            countDown += 1;
            print("" + countDown);
        }
        if(countDown >= 4){
            Explode();
        }
    }

    public void Explode(){
        explosionSound.Play();
        rb.AddExplosionForce(20.0f, rb.worldCenterOfMass, 14.0f); //makes the object fly
        Vector3 explosionPos = this.transform.position;
        // Every enemy within 20 units takes 12 damage and is pushed if it has a Rigidbody.
        Collider[] colliders = Physics.OverlapSphere(explosionPos, 20); //applies the force to all colliders within the blast radius
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if(hit.transform.tag == "Enemy"){
                hit.transform.GetComponent<HealthScript>().ApplyDamage(12);
                if (rb != null){
                    rb.AddExplosionForce(12.0f, explosionPos, 20f, 3.0f);
                }
            }
        }
        enabled = false; //no second explosion in the physics steps before the Destroy
        Destroy(gameObject);
    }
}
