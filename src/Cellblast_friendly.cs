/*
 * Player projectile that damages enemies by either trigger overlap or solid collision, and expires
 * after five true beats. A hit on anything not tagged Player plays the sound and hides the mesh
 * and collider. An Enemy-tagged target takes damage, plus 2 when MusicManager.getBeat() is true at
 * that moment, e.g. 5 becomes 7.
 */
using UnityEngine;

public class Cellblast_friendly : MonoBehaviour
{

	[SerializeField]
	private float damage;
	int Lifecounter;
	void Update()
	{
		if (MusicManager.getTrueBeat())
		{
			Lifecounter++;
		}
		// Lifecounter only grows on true beats, so this runs on the fifth one and hides the shot
		// even if it never hit anything.
		if (Lifecounter > 4)
		{
			AudioSource audio = this.GetComponent<AudioSource>();
			this.GetComponent<MeshRenderer>().enabled = false;
			this.GetComponent<Collider>().enabled = false;
			if (!audio.isPlaying)
			{
				Destroy(this.gameObject);
			}
			Lifecounter = 0;
		} 
	}

	void OnTriggerEnter(Collider hit)
	{
		if (hit.gameObject.tag != "Player")
		{
			AudioSource audio = this.GetComponent<AudioSource>();
			audio.Play();
			this.GetComponent<MeshRenderer>().enabled = false;
			this.GetComponent<Collider>().enabled = false;
			GameObject enemyHit = hit.gameObject;
			// This uses getBeat, not getTrueBeat, so the bonus window may differ from the enemy
			// shot's.
			if (hit.gameObject.tag == "Enemy" && MusicManager.getBeat())
			{
				enemyHit.GetComponent<HealthScript>().ApplyDamage(damage + 2.0f);
			}
            else if(hit.gameObject.tag == "Enemy")
            {
				enemyHit.GetComponent<HealthScript>().ApplyDamage(damage);
			}
			if (!audio.isPlaying)
			{
				Destroy(this.gameObject);
			}
		}
	}
	void OnCollisionEnter(Collision hit)
	{
		// The Enemy test alone decides this branch, because an Enemy-tagged object cannot also be
		// tagged Player.
		if (hit.gameObject.tag != "Player" && hit.gameObject.tag == "Enemy")
		{
			AudioSource audio = this.GetComponent<AudioSource>();
			audio.Play();
			this.GetComponent<MeshRenderer>().enabled = false;
			this.GetComponent<Collider>().enabled = false;
			GameObject enemyHit = hit.gameObject;
			if (MusicManager.getBeat())
			{
				enemyHit.GetComponent<HealthScript>().ApplyDamage(damage + 2.0f);
			}
            else
            {
				enemyHit.GetComponent<HealthScript>().ApplyDamage(damage);
			}
			if (!audio.isPlaying)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
