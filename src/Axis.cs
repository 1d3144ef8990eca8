/*
 * Names of the horizontal and vertical input axes used with Unity's input manager.
 */
using UnityEngine;

public class Axis
{
    public const string HORIZONTAL = "Horizontal";
    public const string VERTICAL = "Vertical";
}
