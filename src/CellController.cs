/*
 * Drives a cell enemy once per physics step. Start sets its speeds, ranges and melee child.
 * FixedUpdate then picks a player with the inherited Sighting, patrols or chases according to
 * enemyState, and applies the freeze and burn effects held in EnemyController's fields. Movement
 * and attacks are paced by MusicManager's beat flags rather than by timers.
 */
using UnityEngine;
using UnityEngine.AI;

public class CellController : EnemyController
{
    void Start()
    {
        meleeSlot = 3;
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

        // Random.Range with ints excludes the upper bound, so the timer starts at 0, 1 or 2 and
        // nearby cells patrol out of phase.
        patrolTimer = UnityEngine.Random.Range(0,3);
        enemyState = EnemyState.PATROL;
        enemyAudio = GetComponent<EnemyAudio>();
        navAgent = GetComponent<NavMeshAgent>();
        navAgent.speed = walkSpeed * coldVar;

        cellDefault = cell.transform.GetComponent<Renderer>().material.color;

        melee = transform.GetChild(meleeSlot).gameObject;
        targets = PlayerManager.instance;

    }

    void FixedUpdate()
    {
        // One player is sighted; the rest runs once a physics step, and Chase goes by the distance
        // to the target.
        int i = Sighting();

            if(enemyState == EnemyState.PATROL) {
                Patrol(i);
            }
            if (enemyState == EnemyState.CHASE)
            {
                Chase(Vector3.Distance(target.position, transform.position));
            }
            // A coldVar other than 1 freezes the cell on the next true beat. The frozen block
            // below then resets coldVar to 1, so this fires once unless coldVar is changed again,
            // which would call Freeze(0) again and restart the countdown.
            if (coldVar != 1 && MusicManager.getTrueBeat())
            {
                Freeze(0);
            }
            if (frozen){
                print("frozen! " + countDown + " tempState: " + tempState + " speedPriorSpeed: " + speedPriorFreeze);
                enemyState = EnemyState.FROZEN;
                navAgent.speed = 0f;
                coldVar = 1;
                // The freezing beat already counts as 1 here, so with freeze_length 5 the cell
                // thaws on the fourth true beat after it.
                if (MusicManager.getTrueBeat()){
                        countDown++;
                }
                if (countDown >= freeze_length){
                        unFreeze();
                }
            }
            if (burnAttack != 0){
                BurnDamage();
            }
    }
    public override void Chase(float distance){
            navAgent.SetDestination(target.position);

            // Example: runSpeed 4 and coldVar 0.5 give speed 1 on a beat and 2 between beats.
            if (MusicManager.getBeat())
            {
                navAgent.speed = ((runSpeed - 2) * coldVar);
            }
            else
            {
                navAgent.speed = runSpeed * coldVar;
            }

            // The melee child is enabled only on half-beat steps inside attackDistance. On every
            // other step it is switched off and the body colour is reset, so the hitbox pulses
            // rather than staying on.
            if (distance <= attackDistance && !frozen)
            {

                    if (MusicManager.getHalfBeat())
                    {
                        FaceTarget(target.position);
                        melee.SetActive(true);
                        cell.transform.GetComponent<Renderer>().material.color = new Color(255, 0, 0);

                    }
                    else{
                        melee.SetActive(false);
                        cell.transform.GetComponent<Renderer>().material.color = cellDefault;
                        }
                }
            else
            {
                melee.SetActive(false);
                cell.transform.GetComponent<Renderer>().material.color = cellDefault;
            }

    }

    protected override void Patrol(int i){
            if(MusicManager.getTrueBeat()) {
                patrolTimer += 1;
            }

            // The cycle here is three beats: at 1 a new destination is set, at 2 the agent is
            // stopped at its own position, and at 3 it stays stopped and the timer wraps to 0.
            if(patrolTimer == 1 && MusicManager.getTrueBeat()) {
                    SetNewRandomDestination();
                    FaceTarget(transform.position);

                }
                if(patrolTimer >= 2) {
                    navAgent.SetDestination(transform.position);
                }
                if(patrolTimer >= 3) {
                    patrolTimer = 0;
                }

            // distance is the value Sighting left for player i, so that player becomes the target
            // Chase follows.
            if(distance <= lookRadius) {
                target = targets[i].transform;
                enemyAudio.PlayScreamSound();
                enemyState = EnemyState.CHASE;
            }
    }

    public void Burn(int burnAttack){
        this.burnAttack = burnAttack;
    }

    protected override void SetNewRandomDestination() {

        float randomRadius = UnityEngine.Random.Range(patrolRadiusMin, patrolRadiusMax);
        NavMeshHit navHit;
        NavMesh.SamplePosition(UnityEngine.Random.insideUnitSphere * randomRadius + transform.position, out navHit, randomRadius, -1);
        navAgent.SetDestination(navHit.position);

    }

    void OnDrawGizmos () {
        Gizmos.color = UnityEngine.Color.red;
        Gizmos.DrawWireSphere(transform.position, lookRadius);
    }

}
