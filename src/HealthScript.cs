/*
 * Tracks health for a player or an enemy, chosen by the isPlayer and isEnemy flags. ApplyDamage
 * subtracts from health and then updates the player's bar, or makes an enemy play its sound and
 * widen its chase radius. At zero or below it runs the death path once. For players, FixedUpdate
 * redraws the bar each physics step and regenerate heals on true beats after a wait. A dead player
 * then reloads the scene, or in versus mode respawns three seconds later at a random spawn point.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HealthScript : MonoBehaviour
{
    Animator enemyAnim;
	UnityEngine.AI.NavMeshAgent navAgent;
    EnemyController enemyController;

	public float health;
	private float maxHealth;
	private int healthCount;
	public bool isPlayer;
    public bool isEnemy;

    private bool isDead;

    EnemyAudio enemyAudio;
	PlayerStats playerStats;
	float despawnTime = .5f;
	[SerializeField]
	int healthRegen;
	[SerializeField]
	Transform[] spawnLocations;

	private void FixedUpdate()
	{
		if (isPlayer)
		{
			// Pressing X deals 10 damage to the player through the normal damage path.
			if (Input.GetKeyDown(KeyCode.X))
			{
				ApplyDamage(10.0f);
			}
			playerStats.DisplayHealthStats(health, maxHealth, 0);
			regenerate();
		}
	}

	void Awake ()
    {
		// The starting health becomes the maximum, which the bar ratio, the regeneration cap and
		// Respawn all use.
		maxHealth = health;
        if (isEnemy)
        {
            enemyAnim = GetComponent<Animator>();
            enemyController = GetComponent<EnemyController>();
            navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            enemyAudio = GetComponentInChildren<EnemyAudio>();
        }

        if(isPlayer)
        {
			playerStats = GetComponent<PlayerStats>();
        }
    }

	public void ApplyDamage (float damage)
	{
		print(name + ": " + health + "/" + 50);
		// Once dead, further hits are ignored until Respawn clears isDead.
		if (isDead)
			return;

		health -= damage;

		if (isPlayer) {
			// A hit resets the regeneration wait, so healing starts over from zero beats.
			healthCount = 0;
			playerStats.DisplayHealthStats(health, maxHealth, 0);
		}

        if(isEnemy)
        {
			enemyAudio.PlayDeadSound();
			print(enemyController.name);
            // An enemy hit while chasing gets a look radius of 50.
            if (enemyController.enemyState == EnemyState.CHASE)
            {
                enemyController.lookRadius = 50.0f;
            }
        }
        if (health <= 0)
        {
            PlayerDied();
            isDead = true;
		}

        // Local function run when health first reaches zero or below. An enemy is freed to fall
        // and is tipped with a torque, and its controller and nav agent are switched off. It is
        // then destroyed after despawnTime.
        void PlayerDied()
        {
            if (isEnemy)
            {
                // falling
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().useGravity = true;
                GetComponent<Collider>().isTrigger = false;
                GetComponent<Rigidbody>().AddTorque(-transform.forward * 5000.0f);

                enemyController.enabled = false;
                if (navAgent != null)
                {
                    navAgent.enabled = false;
                }
                StartCoroutine(DeSpawn());
                enemyAudio.PlayDeadSound();
            }

            if (isPlayer)
            {
                GetComponent<PlayerMovement>().enabled = false;
            }
            // This branch is chosen by tag, not by isPlayer. A Player-tagged object restarts or
            // respawns after 3 s, while any other object is deactivated after 3 s.
            if (tag == Tags.PLAYER_TAG)
            {
				if (Controller_Count.instance.gametype != GameType.VERSUS)
				{
					Invoke("RestartGame", 3f);
				} else
				{
					Invoke("Respawn", 3f);
				}
			}
            else
            {
                Invoke("TurnOffGameObject", 3f);
            }
		}
	}

    void RestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
	void Respawn()
	{
		isDead = false;
		health = maxHealth;
		GetComponent<PlayerMovement>().enabled = true;
		// Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
		// be picked.
		gameObject.transform.position = spawnLocations[Random.Range(0, spawnLocations.Length)].position;
	}

    void TurnOffGameObject()
    {
        gameObject.SetActive(false);
    }

    IEnumerator DeadSound()
    {
        yield return new WaitForSeconds(despawnTime);
        Destroy(this.gameObject);
    }

    IEnumerator DeSpawn()
    {
        yield return new WaitForSeconds(despawnTime);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Runs once per player physics step and acts only on true beats. Below max, the first four
    /// beats after a hit only count up healthCount. From the fifth on, each beat adds healthRegen,
    /// capped at maxHealth; e.g. max 100, health 95 and regen 10 gives 100.
    /// </summary>
    void regenerate()
	{
		if (MusicManager.getTrueBeat())
		{
			if (isPlayer && health < maxHealth)
			{
				if (healthCount < 4)
				{
					healthCount++;
				}
				else if (health + healthRegen < maxHealth)
				{
					health += healthRegen;
				}
				else
				{
					health = maxHealth;
				}
			}
			else if (isPlayer && health >= maxHealth)
			{
				healthCount = 0;
			}

		}
	}

}
