using UnityEngine;

//This is for the fire component of the Gunner's fire/ice launcher.
public class Fireball : MonoBehaviour{
    /// <summary>
    /// Any trigger contact hides the mesh and collider at once, so the fireball can't hit twice
    /// while its sound plays.
    /// </summary>
    private void OnTriggerEnter(Collider hit){
        AudioSource explosion = GetComponent<AudioSource>();
        explosion.Play(); //makes an explosion sound
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Collider>().enabled = false;
        GameObject victim = hit.gameObject;
        // An enemy hit on the beat burns for 8, one hit off the beat for 6.
        if(hit.gameObject.tag == "Enemy" && MusicManager.getBeat()){
            victim.GetComponent<EnemyController>().Burn(8);
        }
        else if(hit.gameObject.tag == "Enemy"){
            victim.GetComponent<EnemyController>().Burn(6);
        }
        if(!explosion.isPlaying){
            Destroy(gameObject); //this destroys the game object this script is attached to
        }else{
            Destroy(gameObject, explosion.clip.length); //once the explosion sound has played
        }
    }
}
