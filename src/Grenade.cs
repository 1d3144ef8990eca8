using UnityEngine;

//This is an interface that has one method "Explode()"
//in all of our prefab grenades, we must have an "Explode" method
//this is so that when the Enemy is trying to "run away", they can
//just call a grenades "Explode" method whereve it is in the scene.
//this disables the need for searching for specific colors
public interface Grenade
{
    /// <summary>
    /// Lets an enemy set off any grenade in the scene through one call, whatever prefab it came
    /// from.
    /// </summary>
    void Explode();
}
