/*
 * Door that, while status is true, rises and falls in time with the music, and that sinks back to
 * its starting height whenever status is false. Movement is 0.8 per physics step, between the
 * start height and 10 units above it.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
	int counter;
	Vector3 startingPoint;
	float rate = 0.8f;
	float height;

	public bool status = false;
	// Start is called before the first frame update
	void Start()
    {
		startingPoint = gameObject.transform.position;
		height = startingPoint.y + 10;
    }

    void FixedUpdate()
    {
        if(status)
        {
            if (MusicManager.getTrueBeat())
            {
				// A six-beat cycle: counter values 0 to 2 raise the door, and values 3 to 5 lower
				// it.
				counter = (counter + 1) % 6;
            }
            //rise
			if (counter >= 0 && counter < 3 && gameObject.transform.position.y < height)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x,
				gameObject.transform.position.y + rate,
				gameObject.transform.position.z);
			}
			//descend
			if (counter >= 3 && gameObject.transform.position.y > startingPoint.y)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x,
				gameObject.transform.position.y - rate,
				gameObject.transform.position.z);
			}
        } else
        {
			// A closed door drops 0.8 per step until it is no longer above its start, so it can
			// stop up to 0.8 below that point.
			if (gameObject.transform.position.y > startingPoint.y)
			{
				gameObject.transform.position = new Vector3(gameObject.transform.position.x,
				gameObject.transform.position.y - rate,
				gameObject.transform.position.z);
			}
		}
    }
}
