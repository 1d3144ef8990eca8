using UnityEngine;

public class Ice : MonoBehaviour{
    float rotX;
    float rotY;
    float rotZ;

    private void Start(){
        print("" + rotX + ", " + rotY + ", " + rotZ);
        // Each piece of ice gets its own random spin of up to 5 degrees per frame on each axis,
        // applied in Update.
        rotX = Random.Range(-5.0f, 5.0f);
        rotY = Random.Range(-5.0f, 5.0f);
        rotZ = Random.Range(-5.0f, 5.0f);
    }
    private void Update() {
        transform.Rotate(rotX, rotY, rotZ);
    }

    private void OnTriggerEnter(Collider hit){
        AudioSource explosion = GetComponent<AudioSource>();
        // The mesh and collider are disabled right after the sound starts, so one shard hits once.
        explosion.Play(); //makes an explosion sound
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Collider>().enabled = false;
        GameObject victim = hit.gameObject;
        // Enemies are only frozen on the true beat. Any other hit just sets coldVar to 0.5.
        if(hit.gameObject.tag == "Enemy" && MusicManager.getTrueBeat()){
            victim.GetComponent<HealthScript>().ApplyDamage(0);
            victim.GetComponent<EnemyController>().Freeze(-1);
        }
        else if(hit.gameObject.tag == "Enemy"){
            victim.GetComponent<HealthScript>().ApplyDamage(0); 
            victim.GetComponent<EnemyController>().coldVar = 0.5f; //doesn't have a coroutine but whatever
        }
        if(!explosion.isPlaying){
            Destroy(gameObject); //this destroys the game object this script is attached to
        }else{
            Destroy(gameObject, explosion.clip.length); //once the explosion sound has played
        }
    }
}
