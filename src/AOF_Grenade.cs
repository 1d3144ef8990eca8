/*
 * A grenade that, on touching anything not tagged Player, plays its explosion sound and freezes in
 * place as a kinematic body. It also turns its sphere collider into a trigger five times as wide,
 * e.g. radius 0.5 becomes 2.5. While that trigger overlaps, Enemy-tagged objects are listed and
 * dropped again on exit. On each true beat FixedUpdate deals 2 damage to every listed enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AOF_Grenade : MonoBehaviour
{
    ArrayList thoseWhoHurt = new ArrayList();
    int countDown;
    [SerializeField]
    Rigidbody rb;
    [SerializeField]
    AudioSource explosionSound;
    float timeInHurt;
	[SerializeField]
	bool hurting;
	void OnCollisionEnter(Collision hit)
	{

		if (hit.gameObject.tag != "Player")
		{
			explosionSound.Play();
			hurting = true;
			rb.velocity = Vector3.zero;
			rb.useGravity = false;
			rb.isKinematic = true;
			GetComponent<SphereCollider>().isTrigger = true;
			GetComponent<SphereCollider>().radius *= 5.0f;
			print("we're doing it!");
		}
	}

	void OnTriggerStay(Collider hit)
	{
		print(hit + " entered the AOF!");
        if(hit.transform.tag == "Enemy" && !thoseWhoHurt.Contains(hit.gameObject))
        {
			// This runs every physics step while an enemy overlaps, so an enemy is only added the
			// first time.
			thoseWhoHurt.Add(hit.gameObject);
			hurting = true;
		}
	}

	private void OnTriggerExit(Collider hit)
	{
		thoseWhoHurt.Remove(hit.gameObject);
	}

	private void FixedUpdate()
	{
		if (MusicManager.getTrueBeat())
		{
			if (hurting && MusicManager.getTrueBeat())
			{

				foreach (GameObject hit in thoseWhoHurt)
				{
					hit.transform.GetComponent<HealthScript>().ApplyDamage(2.0f);
					print("hurting " + hit);
				}

			}
			countDown++;
		}

        // countDown rises on every true beat from the first physics step, whether or not the
        // grenade has exploded, so the object lasts ten true beats in all.
        if(countDown >= 10)
        {
			thoseWhoHurt = new ArrayList();
			Destroy(this.gameObject);
			hurting = false;
        }

		}

}
