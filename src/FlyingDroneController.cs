/*
 * Drives a flying enemy that teleports instead of walking and acts on music beats. Each physics
 * step it sights a player, runs Patrol or Chase unless frozen, then advances freeze and burn. Both
 * modes share patrolTimer, which rises once per true beat. One beat picks a spot around the
 * assigned Teleport_Comfort, and a later beat jumps there. FaceTarget refreshes aim, which fire
 * then uses as the shot direction.
 */
using UnityEngine;

public class FlyingDroneController : EnemyController
{
    
    Vector3 teleportSpot;
    public Teleport_Comfort comfortzone;
    Quaternion defaultRotation;
    [SerializeField] GameObject cellBlast;
    GameObject first_Blast;
    [SerializeField] GameObject spawnPoint;
    Vector3 aim;
    // Start is called before the first frame update
    void Start()
    {
        // Keeps the prefab, because fire overwrites cellBlast with each spawned copy and then
        // restores it from here.
        first_Blast = cellBlast;
        defaultRotation = this.transform.rotation;
        // A negative radius only mirrors the unit-sphere point, so with comfortZone 10 every
        // teleport spot lies within 10 units of the zone's centre.
        patrolRadiusMin = -(comfortzone.comfortZone);
        patrolRadiusMax = (comfortzone.comfortZone);
        lookRadius = 25f;
        enemyState = EnemyState.PATROL;
        enemyAudio = GetComponent<EnemyAudio>();
        cellDefault = cell.transform.GetComponent<Renderer>().material.color;
        targets = PlayerManager.instance;
    }
    void FixedUpdate()
    {
        // One player is sighted; the rest runs once a physics step, and Chase goes by the distance
        // to the target.
        int j = Sighting();
        if(!frozen){
            if (enemyState == EnemyState.PATROL)
            {
                Patrol(j);
            }

            if (enemyState == EnemyState.CHASE)
            {
                Chase(Vector3.Distance(target.position, transform.position));
            }
        }
        // Any coldVar other than 1 starts a freeze on a true beat. The frozen branch resets
        // coldVar to 1, so this triggers once per chill.
        if(coldVar != 1 && MusicManager.getTrueBeat()){
            Freeze(0);
        }

        //freeze
        if(frozen)
        {
            print("frozen! " + countDown + " tempState: " +  tempState + " speedPriorSpeed: " + speedPriorFreeze);
            enemyState = EnemyState.FROZEN;
            coldVar = 1f;

            if(MusicManager.getTrueBeat()){
                countDown++;
            }
            // Thaws after freeze_length true beats, not physics steps, and returns to the state
            // Freeze saved.
            if(countDown >= freeze_length){
                frozen = false;
                enemyState = tempState;
                countDown = 0;
            }
        }

        if(burnAttack != 0){
            BurnDamage();
        }
    }

    /// <summary>
    /// Cancels any burn before freezing. count is how many beats already count as served, and
    /// FixedUpdate passes 0 for a full freeze.
    /// </summary>
    public override void Freeze(int count){
        if(burning!=0){
            burning = 0;
        }
        burnAttack = 0;
        coldVar = 1f;
        // A freeze on a frozen drone keeps the state the first one stored.
        tempState = frozen ? tempState : enemyState;
        print(countDown + "is countdown");
        countDown = count;
        frozen = true;
    }
    public override void unFreeze(){
        frozen = false;
        enemyState = tempState;
        countDown = 0;
    }

    /// <summary>
    /// Four-beat cycle: beat 1 picks a spot, beat 2 fires and beat 3 teleports. When the counter
    /// reaches 4 it drops to 0 in that same step, so the next beat is 1 again. FaceTarget runs
    /// every step, so aim follows the target.
    /// </summary>
    public void Chase(float distance)
    {
        FaceTarget(target.position);

        if(MusicManager.getTrueBeat()){
        patrolTimer++;
        }
        if(patrolTimer == 1 && MusicManager.getTrueBeat()){
            SetNewRandomDestination();
        }
        if(patrolTimer == 2 && MusicManager.getTrueBeat()){
            fire();
        }
        if(patrolTimer == 3 && MusicManager.getTrueBeat()){
            transform.position = teleportSpot;
            transform.rotation = defaultRotation;
        }
        if(patrolTimer >= 4){
            patrolTimer = 0;
        }
    }

    /// <summary>
    /// Launches a copy at spawnPoint along aim at 20 units per second, then puts the prefab back so
    /// the next shot clones the prefab, not this copy.
    /// </summary>
    public void fire(){
        cellBlast = Instantiate(cellBlast);
        cellBlast.transform.position = spawnPoint.transform.position;
        cellBlast.GetComponent<Rigidbody>().velocity = (aim * 20f);
        cellBlast = first_Blast;
    }

    /// <summary>
    /// Same teleport cycle without firing, turning toward the next spot while the counter is 2.
    /// Within lookRadius (25), the player at index i from Sighting becomes the target and the drone
    /// switches to CHASE.
    /// </summary>
    void Patrol(int i)
    {
        if(MusicManager.getTrueBeat()){
        patrolTimer++;
        }
        if(patrolTimer == 1 && MusicManager.getTrueBeat()){
        SetNewRandomDestination();
        }
        if(patrolTimer > 1 && patrolTimer < 3){
            FaceTarget(teleportSpot);
        }
        if(patrolTimer == 3 && MusicManager.getTrueBeat()){
            transform.position = teleportSpot;
            transform.rotation = defaultRotation;
        }
        if(patrolTimer >= 4){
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

    public void teleportTest(){
        SetNewRandomDestination();
        FaceTarget(teleportSpot);
        transform.position = teleportSpot;
    }
    protected override void SetNewRandomDestination()
    {
        // generate a random point in a radius around the comfort zone to teleport to

        float patrolRadius = Random.Range(patrolRadiusMin, patrolRadiusMax);
        Vector3 newPlace = Random.insideUnitSphere * patrolRadius;

        newPlace += comfortzone.transform.position;
        teleportSpot = newPlace;
            }
    /// <summary>
    /// Also stores in aim the unit direction from spawnPoint to the point. Inside FixedUpdate
    /// Time.deltaTime is the physics step, so at 0.02 s each call turns the body 10% of the
    /// remaining angle.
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

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, lookRadius);
    }
}
