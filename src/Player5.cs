/*
 * Split-screen aiming and firing, active outside single player. Each frame it finds every camera
 * whose screen rectangle holds the mouse. It places a helper target object at the cursor on that
 * camera's near plane and turns it to face the camera. A left click fires the blast prefab as a
 * gravity-free trigger, a right click as a falling solid. Both spawn at the target and fly away
 * from the camera at 30 units per second.
 */
using UnityEngine;

public class Player5 : MonoBehaviour
{
	[SerializeField]
	GameObject blast;
	GameObject first_blast;
	GameObject target;

	[HideInInspector]
	public Camera[] cameras = new Camera[0];
	// Start is called before the first frame update
	void Start()
	{
		target = new GameObject();
		first_blast = blast;
	}



	private void OnGUI()
	{
	}

    // Update is called once per frame
    void Update()
	{
		if (Controller_Count.instance.gametype != GameType.SINGLEPLAYER)
        {
			for (int i = 0; i < cameras.Length; i++)
			{
				print(i);
				if (cameras[i].pixelRect.Contains(Input.mousePosition))
				{
					turnWeapon(i);
					if (Input.GetMouseButtonDown(0))
					{
						// These flags are set on the prefab itself, so the copy made in
						// primaryFire inherits them.
						blast.GetComponent<Rigidbody>().useGravity = false;
						blast.GetComponent<Collider>().isTrigger = true;
						primaryFire(target.transform.position);
					}if (Input.GetMouseButtonDown(1))
					{
						blast.GetComponent<Rigidbody>().useGravity = true;
						blast.GetComponent<Collider>().isTrigger = false;
						primaryFire(target.transform.position);
					}
				}
			}
		}
	}
	void turnWeapon(int i)
	{
		// Depth uses the main camera's near plane even when cameras[i] is another camera.
		target.transform.position = cameras[i].ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
			Input.mousePosition.y, Camera.main.nearClipPlane));
		Vector3 heading = cameras[i].transform.position - target.transform.position;
		heading = heading.normalized;
		Quaternion lookRot = Quaternion.LookRotation(new Vector3(heading.x, heading.y, heading.z));
		// Slerp with t = 1 returns lookRot itself, so the target faces straight back toward the
		// camera.
		target.transform.rotation = Quaternion.Slerp(cameras[i].transform.rotation, lookRot, 1);
	}

	void primaryFire(Vector3 source)
	{
		blast = Instantiate(blast);
		blast.transform.position = source;
		// Minus the target's forward points away from the camera, into the scene. Afterwards blast
		// is set back to the prefab, so the next shot copies the prefab and not this instance.
		blast.GetComponent<Rigidbody>().velocity = -target.transform.forward * 30.0f;
		//secondary guns projectile speed
		blast = first_blast;

	}




}
