/*
 * Drives a small homing enemy spawned by MetaphaseController. Every physics step it slides
 * straight toward the target handed to it, regardless of state or sight. Touching a player damages
 * the player, then hides the child and disables its collider. Freeze and burn work as in the other
 * enemies: freezing sets speed to 0 and unFreeze restores speedPriorFreeze.
 */
using UnityEngine;

public class Metaphase_Child : EnemyController
{
    // Start is called before the first frame update
    private float damage = 40f;
    /// <summary>
    /// Distance moved per physics step, not per second: at a 0.02 s step, 0.05 gives 2.5 units per
    /// second.
    /// </summary>
    private float speed = 0.05f;
    void Start()
    {
        print(target);
        speedPriorFreeze = speed;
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
        patrolTimer = Random.Range(0, 3);
        print("starting with "+patrolTimer);
        enemyState = EnemyState.PATROL;
        enemyAudio = GetComponent<EnemyAudio>();
    }

    /// <summary>
    /// MetaphaseController calls this right after Instantiate, before any FixedUpdate, so the first
    /// Chase already has a target.
    /// </summary>
    public void giveTarget(Transform newTarget){
        this.target = newTarget;
    }

    /// <summary>
    /// Hiding the meshes and turning off the collider makes the hit land once. Damage is 40, or 50
    /// when MusicManager.getBeat() is true at impact. The object is destroyed here only if its
    /// AudioSource is not playing at that moment.
    /// </summary>
    void OnCollisionEnter(Collision hit)
    {
        GameObject hitObj = hit.gameObject;
        if(hit.gameObject.tag == "Player")
        {
            enemyAudio.PlayScreamSound();
            foreach (MeshRenderer m in GetComponentsInChildren<MeshRenderer> ())
            {
                m.enabled = false;
            }
            GetComponent<Collider>().enabled = false;
            if (MusicManager.getBeat())
            {
                hitObj.transform.GetComponent<HealthScript>().ApplyDamage(damage + 10);
            }
            else
            {
                hitObj.transform.GetComponent<HealthScript>().ApplyDamage(damage);
            }
            if (!GetComponent<AudioSource>().isPlaying)
            {
                Destroy(gameObject);
            }
        }
    }

    private void FixedUpdate()
    {
        Chase(distance);
        // At zero health the child is only hidden here; MetaphaseController drops it from its
        // children list.
        if (GetComponent<HealthScript>().health <= 0)
        {
            GetComponent<MeshRenderer>().enabled = false;
        }

        if(coldVar != 1 && MusicManager.getTrueBeat()){
            Freeze(0);
        }

        //freeze
        if(frozen)
        {
            print("frozen! " + countDown + " tempState: " +  tempState + " speedPriorSpeed: " + speedPriorFreeze);
            enemyState = EnemyState.FROZEN;
            speed = 0;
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
    protected override void FaceTarget(Vector3 target)
    {
        //find direction of target coming from enemy
        Vector3 direction = (target - this.transform.position).normalized;
        //get look rotation towards the target
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, direction.y, direction.z));
        //lerp the enemies rotation towards the target's
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
    }

    public override void unFreeze(){
        frozen = false;
        enemyState = tempState;
        speed = speedPriorFreeze;
        countDown = 0;
    }

    /// <summary>
    /// distance is ignored. coldVar scales the step, and a frozen child has speed 0.
    /// </summary>
    public override void Chase(float distance)
    {
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * coldVar);
    }

    public void Burn(int burnAttack){
        this.burnAttack = burnAttack;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, lookRadius);
    }
}
