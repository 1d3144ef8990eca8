using UnityEngine;

public class Enemy_Spawner : MonoBehaviour
{
    [SerializeField]
    private EnemyController myEnemy;
    private EnemyController currentEnemy;

    // Start is called before the first frame update
    void Start()
    {
        // The prefab itself is moved, so every clone appears at the spawner.
        myEnemy.transform.position = transform.position;
        currentEnemy = Instantiate(myEnemy);
    }

    // Update is called once per frame
    void Update()
    {
        // A new enemy appears only on a true beat after the previous one is destroyed, so each
        // spawner keeps at most one alive.
        if (currentEnemy == null && MusicManager.getTrueBeat()){
            // Spawners may share the prefab, so it is moved here again.
            myEnemy.transform.position = transform.position;
            currentEnemy = Instantiate(myEnemy);
        }
    }
}
