/*
 * Pulses a sprite's alpha with the music. Beat frames raise alpha by 0.1 (toward 1) until a true
 * beat sets postHalfBeat. Later beat frames that are not true beats lower it by 0.1 (toward 0.2).
 * The first frame without a beat clears the flag, so the next beat raises alpha again.
 */
using UnityEngine;

public class Rhythm_keeper : MonoBehaviour
{
	SpriteRenderer rhythmKeeper;
	float alpha;
	bool postHalfBeat;
	// Start is called before the first frame update
	void Start()
    {
		postHalfBeat = true;
		alpha = 0.1f;
		rhythmKeeper = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
		// Applies the alpha computed on the previous frame, so each change shows one frame late.
		rhythmKeeper.color = new Color(rhythmKeeper.color.r, rhythmKeeper.color.g, rhythmKeeper.color.b, alpha);
		if (MusicManager.getBeat() && postHalfBeat == false)
		{
			if (alpha < 1.0f)
			{
				alpha += 0.1f;
			}
		}
		if (MusicManager.getTrueBeat())
        {
			postHalfBeat = true;
		}
        else if (MusicManager.getBeat() && postHalfBeat == true)
        {
            if (alpha > 0.2f)
            {
				alpha -= 0.1f;
			}
		}
		else if (MusicManager.getBeat() == false)
        {
			postHalfBeat = false;
		}
    }
}
