using UnityEngine;

/// <summary>
/// Holds no logic. The menu is driven by MainMenu.
/// </summary>
public class MenuNavigation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
