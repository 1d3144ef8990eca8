/*
 * Shared strings for tags and named objects; PLAYER_TAG and ENEMY_TAG must match the tags defined
 * in the Unity project.
 */
using UnityEngine;

public class Tags {
    public const string LOOK_ROOT = "Look Root";
    public const string ZOOM_CAMERA = "FP Camera";
    public const string CROSSHAIR = "Crosshair";
    public const string PLAYER_TAG = "Player";
    public const string ENEMY_TAG = "Enemy";
}
