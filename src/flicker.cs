/*
 * Makes an Image flicker. Once the accumulated time passes a fresh random threshold under one
 * second, the alpha jumps to a random value up to 0.1 below its starting alpha.
 */
using UnityEngine;
using UnityEngine.UI;
 
/*
 * Adds random flickering to the select button of the menu.
*/
public class flicker : MonoBehaviour
{
    private Image note;
    private float curAlpha;
    private float time;

    void Start() {
        note = GetComponent<Image>();
        curAlpha = note.color.a;
    }

    void FixedUpdate()
    {
        time += Time.deltaTime;
        if (time > UnityEngine.Random.Range(0f,1f)) {
            note.color = new Color (note.color.r, note.color.g, note.color.b, Random.Range(curAlpha-0.1f, curAlpha));
            time = 0;
        }
    }
}
