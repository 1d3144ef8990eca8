using UnityEngine;

/// <summary>
/// Holds a single slot; each PlayerManager's Start writes it, so the last one started is what
/// instance[0] holds.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public static GameObject[] instance = new GameObject[1];

    // Use this for initialization
    void Start()
    {
        instance[0] = gameObject;
    }
}
