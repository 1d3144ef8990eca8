/*
 * Enemy projectile that hits once: entering any trigger plays its sound and hides its mesh and
 * collider. A Player-tagged target then takes damage, or damage minus 2 if the hit lands on a true
 * beat, e.g. damage 5 becomes 3.
 */
using UnityEngine;

public class Cellblast : MonoBehaviour 
{

	[SerializeField]
	private float damage;
	void OnTriggerEnter(Collider hit)
	{		
		AudioSource audio = this.GetComponent<AudioSource>();
		audio.Play();
		this.GetComponent<MeshRenderer>().enabled = false;
		this.GetComponent<Collider>().enabled = false;
		GameObject playerHit = hit.gameObject;
		if (hit.gameObject.tag == "Player" &&MusicManager.getTrueBeat())
		{
			playerHit.GetComponent<HealthScript>().ApplyDamage(damage-2.0f);
		}else if (hit.gameObject.tag == "Player")
        {
			playerHit.GetComponent<HealthScript>().ApplyDamage(damage);
		}
		if (!audio.isPlaying)
		{
			Destroy(this.gameObject);
		}
	}
}
