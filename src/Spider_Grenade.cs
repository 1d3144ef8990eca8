using UnityEngine;

public class Spider_Grenade : MonoBehaviour{
    int countDown = 0;
    public float health = 1f;

    [SerializeField]
    private Rigidbody rb;
    [SerializeField]
    private AudioSource explosionSound;

    bool stuck;
    
    private GameObject victim;

    private void FixedUpdate(){
        // Counts frames that land on the true beat and explodes on the fourth.
        if(MusicManager.getTrueBeat()){
            countDown += 1;
            print("" + countDown);
        }
        if(countDown >= 4){
            Explode();
        }
    }
    /// <summary>
    /// Touching an enemy parents the grenade to it so it rides along.
    /// </summary>
    private void OnCollisionEnter(Collision hit){
        victim = hit.gameObject; //getting the gameObject that this grenades is hitting
        //if it's a player, do nothing
        if(victim.tag != "Player"){
            if(victim.tag == "Enemy"){ //sticks to enemy if it collides with it.
                this.transform.parent = victim.transform;
            }
            rb.isKinematic = true; //makes sure this doesn't move
            // Collisions are turned off so nothing later knocks it loose.
            rb.detectCollisions = false;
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
        // The grenade is destroyed in the same frame it explodes, and explodes no more before that.
        enabled = false;
        Destroy(gameObject);
    }
}
