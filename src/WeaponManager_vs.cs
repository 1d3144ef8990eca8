using UnityEngine;

/// <summary>
/// Adds two floor slots on top of WeaponManager; drops and allWeapons are indexed by the same slot
/// number, so both arrays must line up.
/// </summary>
public class WeaponManager_vs : WeaponManager
{
    [SerializeField]
    private GameObject[] drops;
    /// <summary>
    /// Index into drops of the weapon held in slot 1, kept so it can be put back on the floor when
    /// swapped.
    /// </summary>
    private int weaponSlot1;
    private int weaponSlot2;

    /*************************************************************************
     *                            CUSTOM METHODS                             *
     *************************************************************************/


    // Start is called before the first frame update
    void Start()
    {
        //initializes array size to 2 (2 weapon slots)
        weapons = new Weapon[2];
        
        //clears the array
        weapons[0] = null;
        weapons[1] = null;
    }

    /// <summary>
    /// Slot is an index into both drops and allWeapons; the first two calls fill slots 0 and 1,
    /// later calls only act as a swap.
    /// </summary>
    public void pickup(int slot)
    {
        // Count drives which slot fills next, so it must only rise here and stay in step with the
        // weapons array.
        if (count == 0)
        {
            //sets the drop object in the slot to inactive, which makes it look like it "disappeared" for pickup
            weaponSlot1 = slot;
            drops[weaponSlot1].SetActive(false);
            
            //assigns weapon to slot 1
            weapons[0] = allWeapons[slot];
            
            //increments the weapon count
            count++;
            
            //turns on the selected weapon and turns off all the other ones
            TurnOnSelectedWeapon(0);
            return;
        }

        else if (count == 1)
        {
            //sets the drop object in the slot to inactive, which makes it look like it "disappeared" for pickup
            weaponSlot2 = slot;
            drops[weaponSlot2].SetActive(false);

            //assigns weapon to slot 2
            weapons[1] = allWeapons[slot];
            
            //increments the weapon count
            count++;
            
            //turns on the selected weapon and turns off all the other ones
            TurnOnSelectedWeapon(1);
            return;
        }

        // With both slots full, nothing happens unless gunPickup was set beforehand; it is cleared
        // after one swap.
        if (gunPickup) //true when User selects a gun and a gun is placed in the slot
        {
            //sets the current drop in the slot back to being active in the scene
            if (currentWeaponIndex == 0)
            {
                // The old drop reappears at the player's position before weaponSlot1 is
                // overwritten, otherwise its index would be lost.
                drops[weaponSlot1].transform.position = gameObject.transform.position;
                drops[weaponSlot1].SetActive(true);
                weaponSlot1 = slot;
                
                //sets the next weapon to be picked up to inactive
                drops[weaponSlot1].SetActive(false);
            }

            if (currentWeaponIndex == 1)
            {
                drops[weaponSlot2].transform.position = gameObject.transform.position;
                drops[weaponSlot2].SetActive(true);
                weaponSlot2 = slot;

                //sets the next weapon to be picked up to inactive
                drops[weaponSlot2].SetActive(false);
            }

            //turns off the weapon model that is alreay in the slot
            weapons[currentWeaponIndex].gameObject.SetActive(false);

            //assigns the weapon to a slot in the array
            weapons[currentWeaponIndex] = allWeapons[slot];

            //turns on the weapon in the slot
            weapons[currentWeaponIndex].gameObject.SetActive(true);

            //sets swap to false
            gunPickup = false;
        }
    }
}
