/*
 * Arena that, once anything enters its trigger, holds its door shut and spawns three waves of six
 * enemies, one per true beat. waves starts out holding prefab references. spawnWave replaces each
 * slot with the spawned instance. FixedUpdate counts slots that compare equal to null, as Unity's
 * destroyed objects do. When all six are gone, j moves to the next wave and i restarts at 0. After
 * the third wave, YouWon loads the menu scene two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LockedRoom : MonoBehaviour
{
	/// <summary>
	/// Indexed [wave][enemy]: j picks the wave (0 to 2) and i the enemy within it (0 to 5).
	/// </summary>
	EnemyController[][] waves = new EnemyController[3][];
	private bool activated;
	public GameObject[] spawnPoints;
    [SerializeField]
    EnemyController virus,
    cellDrone,
	flyingDrone,
	metaphase;
	[SerializeField]
	Teleport_Comfort[] comfortZones;

	[SerializeField]
	Door door;

	int i, j;

	void FixedUpdate()
    {
		if (activated)
        {
            door.status = false;
			//starts the next room count/moves the wave on
			if (i < 6 && j < 3 && MusicManager.getTrueBeat())
			{
				// One enemy per true beat; the i < 6 and j < 3 test above keeps both indices
				// inside the array.
				spawnWave(i,j);
				i++;
				print(i + " is i. J is " + j);
			}
		}
		//checks to see if we've won
		float count = 0;
		// Each step rechecks all six slots of wave j, so count is rebuilt from zero every time.
		for (int iter = 0; iter < 6  && activated ; iter++)
		{
			// After the last wave, pushing iter past 6 and clearing activated ends the loop after
			// this pass, and the else branch below starts YouWon once.
			if(j >= 3) { iter+= 6; activated = false; }
			print(activated);
			print("j is " + j + "b is " + iter);
			if (j < 3 && iter < 6)
			{
				if (waves[j][iter] == null)
				{
					count++;
				}
			}
			else
			{
				StartCoroutine(YouWon());
			}
		}
		if (count == 6)
		{
			// j stops at 3, the finished state that the loop above detects.
			if (j <= 2) { j++; }
			i = 0;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
		for (int iter = 0; iter < 3; iter++)
		{
			waves[iter] = new EnemyController[6];
		}
		waves[0][0] = cellDrone;
		waves[0][1] = cellDrone;
		waves[0][2] = cellDrone;
		waves[0][3] = cellDrone;
		waves[0][4] = virus;
		waves[0][5] = virus;

		waves[1][0] = cellDrone;
		waves[1][1] = cellDrone;
		waves[1][2] = virus;
		waves[1][3] = virus;
		waves[1][4] = metaphase;
		waves[1][5] = metaphase;

		waves[2][0] = cellDrone;
		waves[2][1] = cellDrone;
		waves[2][2] = virus;
		waves[2][3] = virus;
		waves[2][4] = flyingDrone;
		waves[2][5] = flyingDrone;

	}

	IEnumerator YouWon()
    {
		yield return new WaitForSeconds(2);
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		SceneManager.LoadScene("menu");
	}


	void OnTriggerEnter(Collider other)
    {
		print("hey!");
		activated = true;
    }

	



	void spawnWave(int i, int j)
    {
		print("hey!");
		// The two flying drones in wave 2 use spawn points 6 and 7 and get their own comfort
		// zones. Every other entry uses spawn point i, so spawnPoints needs at least eight
		// elements.
		if(j == 2 && i == 4)
        {
			waves[j][i].transform.position = spawnPoints[6].transform.position;
			((FlyingDroneController)waves[j][i]).comfortzone = comfortZones[0];
		} else if (j == 2 && i == 5)
        {
			waves[j][i].transform.position = spawnPoints[7].transform.position;
			((FlyingDroneController)waves[j][i]).comfortzone = comfortZones[1];
		} else
        {
			waves[j][i].transform.position = spawnPoints[i].transform.position;
		}		
		// The prefab is placed first so the copy appears there. The slot then holds the live
		// instance, whose destruction the win check waits for.
		waves[j][i] = Instantiate(waves[j][i]);
	}
}
