/*
 * Gun pickup that unlocks weapon slot for players. Without vsTest, co-op unlocks it for every
 * Player-tagged object and single player for the toucher alone, and the pickup is then destroyed.
 * With vsTest, WeaponManager_vs.pickup is called on entry and on every physics step the player
 * stays inside, and the pickup remains.
 */
using UnityEngine;

public class gunPickup : MonoBehaviour
{
	public int slot;
	public bool vsTest;

    private void OnTriggerEnter(Collider other)
    {
		if (other.gameObject.tag == "Player")
        {
			Controller_Count count = Controller_Count.instance;
			if (!vsTest)
			{
				if (count.gametype == GameType.CO_OP)
				{
					GameObject[] gt = GameObject.FindGameObjectsWithTag("Player");
					foreach (GameObject obj in gt)
					{
						// Raising count also widens which slots ammo pickups will refill, since
						// they require count > slot.
						obj.GetComponent<WeaponManager>().count++;
						obj.GetComponent<WeaponManager>().TurnOnSelectedWeapon(slot);
					}
				} else if(count.gametype == GameType.SINGLEPLAYER)
				{
					other.gameObject.GetComponent<WeaponManager>().count++;
					other.gameObject.GetComponent<WeaponManager>().TurnOnSelectedWeapon(slot);

				}
				Destroy(gameObject);
			} else
			{
				other.gameObject.GetComponent<WeaponManager_vs>().pickup(slot);
			}
        }
    }
	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.tag == "Player" && vsTest)
		{
			other.gameObject.GetComponent<WeaponManager_vs>().pickup(slot);
		}
	}


}
