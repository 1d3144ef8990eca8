/*
 * Drives a walking cell enemy on a NavMesh that splits off homing Metaphase_Child copies while
 * chasing. Each physics step it prunes dead children, sights a player, runs Patrol or Chase, then
 * advances freeze and burn. Both modes use a three-beat cycle on patrolTimer: walk to a random
 * point for one beat, then stand still. The children list caps live children at four, and pruning
 * keeps dead ones from holding slots.
 */
using System.Collections;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine;

public class MetaphaseController : EnemyController
{
    [SerializeField] GameObject bloatedCell;
    [SerializeField] GameObject bloatedNucleus;
    [SerializeField] Metaphase_Child child1;
    public ArrayList children = new ArrayList();
    Metaphase_Child child2;
    /// <summary>
    /// Prefab reference. child1 and child2 are overwritten with spawned copies, so Chase resets
    /// them to this before each spawn.
    /// </summary>
    Metaphase_Child first_child;
    [SerializeField] GameObject spawnPoint1;
    [SerializeField] GameObject spawnPoint2;
    // Start is called before the first frame update
    void Start()
    {
        first_child = child1;
        child2 = child1;
        attackDistance = 2.5f;
        walkSpeed = 1f;
        runSpeed = 4f;
        patrolRadiusMin = 20f;
        patrolRadiusMax = 60f;
        patrolTimer = 0;
        burning = 0;
        burnAttack = 0;
        countDown = 0;
        freeze_length = 5;
        frozen = false;
        // Random.Range on ints excludes 3, so the cycle starts at 0, 1 or 2, putting enemies out
        // of step with each other.
        patrolTimer = Random.Range(0, 3);
        enemyState = EnemyState.PATROL;
        enemyAudio = GetComponent<EnemyAudio>();
        navAgent = GetComponent<NavMeshAgent>();
        navAgent.speed = walkSpeed  * coldVar;
        targets = PlayerManager.instance;
    }

    void FixedUpdate()
    {
        // Removes destroyed or dead children. The i-- rechecks the slot RemoveAt shifted down:
        // with [A, B] and A dead, B moves to 0 and is checked next.
        for(int i = 0; i < children.Count; i++){
            Metaphase_Child child = children[i] as Metaphase_Child;
            if(child == null || child.GetComponent<HealthScript>().health <= 0){
                children.RemoveAt(i);
                i--;
            }
        }
        // One player is sighted; the rest runs once a physics step, and Chase goes by the distance
        // to the target.
        int j = Sighting();
            // A frozen enemy has state FROZEN, so neither branch runs until it thaws.
            if (enemyState == EnemyState.PATROL)
            {
                Patrol(j);
            }

            if (enemyState == EnemyState.CHASE)
            {
                Chase(Vector3.Distance(target.position, transform.position));
            }

            if(coldVar != 1 && MusicManager.getTrueBeat()){
            Freeze(0);
            }

        //freeze
            if(frozen)
            {
                print("frozen! " + countDown + " tempState: " +  tempState + " speedPriorSpeed: " + speedPriorFreeze);
                enemyState = EnemyState.FROZEN;
                // Holds the agent still for freeze_length (5) true beats.
                navAgent.speed = 0;
                coldVar = 1f;

                if(MusicManager.getTrueBeat()){
                    countDown++;
                }
                if(countDown >= freeze_length){
                    unFreeze();
                }
            }

            if(burnAttack != 0){
            BurnDamage();
            }
    }

     /// <summary>
     /// On beat 1, spawns a child at each spawn point while fewer than four are alive, checking the
     /// count again between the two. With 2 alive it spawns two, with 3 it spawns one, and with 4
     /// none. Each child gets the current target. From beat 2 the cell halts and shows its bloated
     /// look; beat 3 resets the counter to 0.
     /// </summary>
     public override void Chase(float distance)
    {
        if(MusicManager.getTrueBeat()){
            patrolTimer++;
        }

        if(patrolTimer == 1 && MusicManager.getTrueBeat()){
            child1 = first_child;
            child2 = first_child;
            FaceTarget(this.transform.position);
            // The bloated look set from beat 2 is cleared here, but only when a spawn happens.
            if(children.Count < 4){
                bloatedCell.SetActive(false);
                bloatedNucleus.SetActive(false);
                cell.SetActive(true);
                child1 = Instantiate(child1);
                child1.giveTarget(target);
                children.Add(child1);
                child1.transform.position = spawnPoint1.transform.position;
            }
            if(children.Count < 4){
                child2 = Instantiate(child2);
                child2.giveTarget(target);
                children.Add(child2);
                child2.transform.position = spawnPoint2.transform.position;
            }
            SetNewRandomDestination();
        }
        if(patrolTimer >= 2){
            navAgent.SetDestination(transform.position);
            bloatedCell.SetActive(true);
            bloatedNucleus.SetActive(true);
            cell.SetActive(false);
        }
        if(patrolTimer >= 3){
            patrolTimer = 0;
        }

        // While its target is within lookRadius the cell screams and keeps chasing.
        if (distance <= lookRadius)
        {
            enemyAudio.PlayScreamSound();
            enemyState = EnemyState.CHASE;
        }
    }
    

     /// <summary>
     /// Beat 1 sends the agent to a random point, beats 2 and 3 halt it, and 3 resets the counter.
     /// Within lookRadius, the player at index i becomes the target and the cell starts chasing.
     /// </summary>
     protected override void Patrol(int i)
    {
        if(MusicManager.getTrueBeat()){
            patrolTimer++;
        }
        if(patrolTimer == 1 && MusicManager.getTrueBeat()){
            SetNewRandomDestination();
            FaceTarget(this.transform.position);
        }
        if(patrolTimer >= 2){
            navAgent.SetDestination(transform.position);
        }
        if(patrolTimer >= 3){
            patrolTimer = 0;
        }

        if (distance <= lookRadius)
        {
            target = targets[i].transform;
            enemyAudio.PlayScreamSound();
            enemyState = EnemyState.CHASE;
        }
    }

    public void Burn(int burnAttack){
        this.burnAttack = burnAttack;
    }
    /// <summary>
    /// Picks a radius from 20 to 60, takes a random point within it around the cell, and snaps it
    /// to the nearest NavMesh point within that radius on any area (mask -1).
    /// </summary>
    protected override void SetNewRandomDestination()
    {
        // generate a random point in a radius for the nav mesh agent to go to

        float patrolRadius = Random.Range(patrolRadiusMin, patrolRadiusMax);
        NavMeshHit hit;
        NavMesh.SamplePosition(Random.insideUnitSphere * patrolRadius + transform.position, out hit, patrolRadius, -1);
        navAgent.SetDestination(hit.position);
    }


    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, lookRadius);
    }
}
