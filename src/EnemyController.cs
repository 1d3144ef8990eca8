/*
 * Holds the state and default behaviour shared by enemies. Start staggers the patrol timer and
 * sets up the navigation agent, Sighting measures players, and Patrol and Chase move the agent in
 * step with MusicManager's beat flags. Freeze, unFreeze, Burn and BurnDamage manage the status
 * effects; subclasses such as CellController call these from their own update loop, since this
 * class has none. A burn clears a freeze and a freeze clears a burn.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    public float lookRadius = 10f;
    protected float attackDistance = 2.5f;

    /// <summary>
    /// Multiplies walk and run speeds; 1 means unaffected, and Freeze resets it to 1.
    /// </summary>
    public float coldVar = 1f;
    protected float walkSpeed = 1f;
    protected float runSpeed = 4f;
    public float patrolRadiusMin = 20f;
    public float patrolRadiusMax = 60f;
    protected int freeze_length = 5;
    protected Transform target;
    protected NavMeshAgent navAgent;

    protected int meleeSlot;
    protected GameObject melee;

    [SerializeField]
    protected GameObject cell;

    protected EnemyAudio enemyAudio;

    /// <summary>
    /// Written by Sighting and read by Patrol, so Sighting must run first in each step.
    /// </summary>
    protected float distance;
    protected int patrolTimer;

    public EnemyState enemyState;
    /// <summary>
    /// State saved by Freeze and put back by unFreeze.
    /// </summary>
    public EnemyState tempState;

    /// <summary>
    /// burning counts true beats of the current burn; burnAttack is the count at which it ends, and
    /// 0 means no burn.
    /// </summary>
    public int burning;
    public int burnAttack;

    protected int countDown;
    protected float speedPriorFreeze;
    protected bool frozen;

    protected Color cellDefault;

    internal protected float chaseDistance;

    protected GameObject[] targets;

    // Start is called before the first frame update
    void Start()
    {
        patrolTimer = UnityEngine.Random.Range(0, 3);
        enemyState = EnemyState.PATROL;
        enemyAudio = GetComponent<EnemyAudio>();
        navAgent = GetComponent<NavMeshAgent>();
        navAgent.speed = walkSpeed * coldVar;
        cellDefault = cell.transform.GetComponent<Renderer>().material.color;
    }

    public virtual void Freeze(int count){
         if (burning != 0){
            burning = 0;
        }
        burnAttack = 0;
        coldVar = 1f;
        // A freeze on a frozen enemy keeps what the first one stored.
        tempState = frozen ? tempState : enemyState;
        // The speed has to be captured here, before the caller sets navAgent.speed to 0. Otherwise
        // unFreeze would restore 0. A metaphase child has no agent and keeps the speed its Start
        // saved.
        if (navAgent != null && !frozen){
            speedPriorFreeze = navAgent.speed;
        }
        countDown = count;
        frozen = true;
    }
    /// <summary>
    /// The loop over players is for sighting: it returns the first player within lookRadius, the
    /// one Patrol makes the target, or the last player when none is, and leaves distance at that
    /// player's.
    /// </summary>
    protected int Sighting(){
        for(int i = 0; i < targets.Length; i++){
            distance = Vector3.Distance(targets[i].transform.position, transform.position);
            // The i == last test makes the loop return on the last player whenever targets is
            // non-empty; the trailing return 0 is reached only for an empty array.
            if(distance <= lookRadius || i == targets.Length - 1){
                return i;
            }
        }
        return 0;
    }

    public virtual void Chase(float distance){
            navAgent.SetDestination(target.position);

            if (MusicManager.getBeat())
            {
                navAgent.speed = ((runSpeed - 2) * coldVar);
            }
            else
            {
                navAgent.speed = runSpeed * coldVar;
            }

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

    protected virtual void Patrol(int i){
            if(MusicManager.getTrueBeat()) {
                patrolTimer += 1;
            }

            // The base cycle is four beats: the destination is set at 1 and kept at 2, the agent
            // is stopped at 3, and at 4 it stays stopped and the timer wraps to 0.
            if(patrolTimer == 1 && MusicManager.getTrueBeat()) {
                    SetNewRandomDestination();

                }
                if(patrolTimer >= 3) {
                    navAgent.SetDestination(transform.position);
                }
                if(patrolTimer >= 4) {
                    patrolTimer = 0;
                }

            if(distance <= lookRadius) {

                enemyAudio.PlayScreamSound();
                enemyState = EnemyState.CHASE;

            }
    }

    public void Burn(int burnAttack){
        this.burnAttack = burnAttack;
    }

    public virtual void BurnDamage(){

        // A burn thaws a frozen enemy and is cancelled at the same time, so a frozen target takes
        // no burn damage from it.
        if (frozen){
            unFreeze();
            burnAttack = 0;
        }

        if (MusicManager.getTrueBeat()){
            print(burning + " compare to " + burnAttack);
            burning++;
            // Example: Burn(3) deals 4 damage on the first and second true beats, then resets both
            // counters on the third, so burnAttack n gives n - 1 hits.
            if (burning < burnAttack){
                GetComponent<HealthScript>().ApplyDamage(4);
            }
            else{
                burning = 0;
                burnAttack = 0;
            }
        }
    }

    public virtual void unFreeze(){
        frozen = false;
        enemyState = tempState;
        navAgent.speed = speedPriorFreeze;
        countDown = 0;
    }

    protected virtual void FaceTarget(Vector3 target) {

        Vector3 dest = (target - transform.position).normalized;
        Quaternion lookRot = Quaternion.LookRotation(new Vector3(dest.x, 0, dest.z));
        // Slerp by deltaTime * 5 turns a fraction of the remaining angle per call, with y zeroed
        // above so only yaw changes. Called from FixedUpdate, deltaTime is the fixed step, so 0.02
        // s turns a tenth of the way.
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * 5);

    }

    protected virtual void SetNewRandomDestination() {

        float randomRadius = UnityEngine.Random.Range(patrolRadiusMin, patrolRadiusMax);
        NavMeshHit navHit;
        // SamplePosition snaps the random point, up to randomRadius away in any direction
        // including vertically, to the nearest NavMesh point within that same radius; -1 allows
        // every area.
        NavMesh.SamplePosition(UnityEngine.Random.insideUnitSphere * randomRadius + transform.position, out navHit, randomRadius, -1);
        navAgent.SetDestination(navHit.position);

    }

    protected void OnDrawGizmos () {
        Gizmos.color = UnityEngine.Color.red;
        Gizmos.DrawWireSphere(transform.position, lookRadius);
    }

}
