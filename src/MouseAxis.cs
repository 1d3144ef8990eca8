/*
 * Names of the mouse X and Y input axes.
 */
using UnityEngine;

public class MouseAxis
{
    public const string MOUSE_X = "Mouse X";
    public const string MOUSE_Y = "Mouse Y";
}
