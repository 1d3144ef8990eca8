/*
 * Marks a teleport centre; comfortZone is the drones' teleport radius.
 */
using UnityEngine;

public class Teleport_Comfort : MonoBehaviour
{
    public float comfortZone;
}
