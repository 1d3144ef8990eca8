using UnityEngine;

public class FlyingDrone_Spawner : MonoBehaviour
{
    [SerializeField] private FlyingDroneController myEnemy;
    private FlyingDroneController currentEnemy;
    // Start is called before the first frame update
    void Start()
    {
        // The prefab itself gets this spawner's comfort zone and position before cloning, so every
        // copy starts here and teleports around this zone.
        myEnemy.comfortzone = this.GetComponent<Teleport_Comfort>();
        myEnemy.transform.position = this.transform.position;
        // spawn very first enemy
        currentEnemy = Instantiate(myEnemy);
    }

    // Update is called once per frame
    void Update()
    {
        // A replacement appears only on a beat, and only after the previous drone has been
        // destroyed.
        if (currentEnemy == null && MusicManager.getTrueBeat())
        {
            // Spawners may share the prefab, so it gets this spawner's zone and position again.
            myEnemy.comfortzone = this.GetComponent<Teleport_Comfort>();
            myEnemy.transform.position = this.transform.position;
            currentEnemy = Instantiate(myEnemy);
        }
    }
}
