using UnityEngine;

/// <summary>
/// The players enemies chase. MultiplayerManager lists every split-screen player before any Start;
/// a player missing from the list is a lone player and makes it a list of itself.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public static GameObject[] instance = new GameObject[1];

    // Use this for initialization
    void Start()
    {
        if (System.Array.IndexOf(instance, gameObject) < 0)
        {
            instance = new GameObject[] { gameObject };
        }
    }
}
