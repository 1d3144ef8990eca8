using UnityEngine;

//This is the enum for the Mercenary name
//so that when we are trying to keep track of the mercenaries and adding 
//them to the Unity list for the arena, we can derive the perfab from the enum set name


public enum Mercenary
{
    /// <summary>
    /// Names encode the player count the mercenary belongs to, then its type.
    /// </summary>
    twoPlayer_Sniper,
    twoPlayer_Metronome,
    threePlayer_Sniper,
    threePlayer_Grenade,
    threePlayer_Metronome,
    fourPlayer_Sniper,
    fourPlayer_Grenade,
    fourPlayer_Raptor,
    fourPlayer_Metronome,
    /// <summary>
    /// Marks no mercenary chosen.
    /// </summary>
    Null
}
