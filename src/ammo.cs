/*
 * Ammo pickup that reacts to Player-tagged colliders by reading their WeaponManager and topping up
 * one weapon slot, playing its sound whenever ammo is added.
 */
using UnityEngine;

/// <summary>
/// Refills playerSlot up to ammoMax, only for players that hold that slot's weapon (count &gt; playerSlot).
/// </summary>
public class ammo : MonoBehaviour
{
	public int bulletCount;

	WeaponManager myManager;
	public int playerSlot;
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
        {
			myManager = other.GetComponent<WeaponManager>();
			if (myManager.count > playerSlot)
			{
				print(playerSlot + " is playerslot");
				if (myManager.weapons[playerSlot].ammo < myManager.weapons[playerSlot].ammoMax)
				{
					GetComponent<AudioSource>().Play();
					// If the whole bulletCount would overflow, only the gap is given and the rest
					// stays in the pickup for a later touch. E.g. ammo 25, max 30 and bulletCount
					// 10 gives 5 and leaves 5.
					if ((myManager.weapons[playerSlot].ammo + bulletCount) > myManager.weapons[playerSlot].ammoMax)
					{
						int amtHold = (myManager.weapons[playerSlot].ammoMax - myManager.weapons[playerSlot].ammo);
						myManager.weapons[playerSlot].ammo += amtHold;
						bulletCount -= amtHold;
					}
					else
					{
						myManager.weapons[playerSlot].ammo += bulletCount;
						// Everything fit, so the pickup is deactivated and cannot trigger again.
						gameObject.SetActive(false);
						if (!GetComponent<AudioSource>().isPlaying)
						{
							Destroy(gameObject);
						}
					}
				}
			}
		}		
	}
}
