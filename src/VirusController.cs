/*
 * Drives a walking enemy on a NavMesh that shoots blasts and swings a melee part, timed to music
 * beats. Each physics step it sights a player, runs Patrol or Chase, then advances freeze and
 * burn. patrolTimer counts true beats for both modes' cycles. FaceTarget refreshes aim, which fire
 * uses as the shot direction. Freezing stops the agent and holds state FROZEN, so neither mode
 * runs.
 */
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine;

public class VirusController : EnemyController
{
    
    [SerializeField] GameObject cellBlast;
    GameObject first_Blast;
    [SerializeField] GameObject spawnPoint;
    Vector3 aim;
    // Start is called before the first frame update
    void Start()
    {
        meleeSlot = 3;
        // The melee part is the child at index 3; Chase switches it on and off.
        melee = transform.GetChild(meleeSlot).gameObject;
        // Keeps the prefab, because fire overwrites cellBlast with each copy and then restores it
        // from here.
        first_Blast = cellBlast;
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
        // Random.Range on ints excludes 3, so the cycle starts at 0, 1 or 2, out of step with
        // other enemies.
        patrolTimer = Random.Range(0, 3);
        enemyState = EnemyState.PATROL;
        enemyAudio = GetComponent<EnemyAudio>();
        navAgent = GetComponent<NavMeshAgent>();
        navAgent.speed = walkSpeed  * coldVar;
        cellDefault = cell.transform.GetComponent<Renderer>().material.color;
        targets = PlayerManager.instance;
    }

    void FixedUpdate()
    {
        // One player is sighted; the rest runs once a physics step, and Chase goes by the distance
        // to the target.
        int j = Sighting();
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
                navAgent.speed = 0;
                coldVar = 1f;

                if(MusicManager.getTrueBeat()){
                    countDown++;
                }
                // Thaws after freeze_length (5) true beats.
                if(countDown >= freeze_length){
                    unFreeze();
                }
            }

            if(burnAttack != 0){
            BurnDamage();
            }
    }

    /// <summary>
    /// Four-beat cycle: beat 1 fires, beat 2 walks to a random point and beat 3 halts. Reaching 4
    /// drops the counter to 0 in the same step. Within attackDistance (2.5) and while unfrozen, the
    /// melee part and red colour show on half beats and clear otherwise.
    /// </summary>
    public void Chase(float distance)
    {
        FaceTarget(target.position);

        if(MusicManager.getTrueBeat()){
        patrolTimer++;
        }
        if(patrolTimer == 1 && MusicManager.getTrueBeat()){
            fire();
        }
        if(patrolTimer == 2 && MusicManager.getTrueBeat()){
            SetNewRandomDestination();
        }
        if(patrolTimer == 3 && MusicManager.getTrueBeat()){
            navAgent.SetDestination(transform.position);
        }
        if(patrolTimer >= 4){
            patrolTimer = 0;
        }

        if (distance <= attackDistance && !frozen)
        {
            if (MusicManager.getHalfBeat())
            {
                FaceTarget(target.position);
                melee.SetActive(true);
                cell.transform.GetComponent<Renderer>().material.color = new Color(255f, 0f, 0f);
            }
            else
            {
                melee.SetActive(false);
                cell.transform.GetComponent<Renderer>().material.color = cellDefault;
            }
        }
    }

    /// <summary>
    /// Three-beat cycle: beat 1 sends the agent to a random point, beats 2 and 3 halt it, and 3
    /// resets the counter. Within lookRadius, the player at index i becomes the target.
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
    /// Radius 20 to 60 around the enemy, snapped to the nearest NavMesh point within that radius on
    /// any area.
    /// </summary>
    protected override void SetNewRandomDestination()
    {
        // generate a random point in a radius for the nav mesh agent to go to

        float patrolRadius = Random.Range(patrolRadiusMin, patrolRadiusMax);
        NavMeshHit hit;
        NavMesh.SamplePosition(Random.insideUnitSphere * patrolRadius + transform.position, out hit, patrolRadius, -1);
        navAgent.SetDestination(hit.position);
    }
    /// <summary>
    /// Besides turning the body, stores in aim the unit direction from spawnPoint to the point, so
    /// shots leave the muzzle toward it.
    /// </summary>
    protected override void FaceTarget(Vector3 target)
    {
        //find direction of target coming from enemy
        Vector3 direction = (target - this.transform.position).normalized;
        Vector3 inFire = (target - spawnPoint.transform.position).normalized;
        //get look rotation towards the target
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, direction.y, direction.z));
        //lerp the enemies rotation towards the target's
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
        aim = inFire;
    }

    /// <summary>
    /// Launches a copy at spawnPoint along aim at 60 units per second, then puts the prefab back so
    /// the next shot clones the prefab.
    /// </summary>
    public void fire(){
        cellBlast = Instantiate(cellBlast);
        cellBlast.transform.position = spawnPoint.transform.position;
        cellBlast.GetComponent<Rigidbody>().velocity = (aim * 60f);
        cellBlast = first_Blast;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, lookRadius);
    }
}
