using System.Collections;
using UnityEngine;

public class MeleeStrike : MonoBehaviour{
    /// <summary>
    /// Holds the colliders already struck during this swing.
    /// </summary>
    ArrayList thoseWhoHurt = new ArrayList(); //these are the guys we hit during melee
    ArrayList thoseWhoHaveBeenHurt = new ArrayList(); //these are the booleans to see if someone has been hurt or not
    [SerializeField]
    public float damage;
    float defaultDamage;
    float lifeSpan = 0; //the amount of time this melee hitbox has existed for

    /// <summary>
    /// The starting damage is captured once so the on-beat doubling can be undone when the hitbox
    /// resets.
    /// </summary>
    public void Awake(){
        lifeSpan = 0;
        defaultDamage = damage;

    }

    public void Update() {
        lifeSpan += Time.deltaTime;
        // After more than one second active, the hit lists and damage reset and the hitbox
        // disables itself, so the next Melee() starts fresh.
        if(lifeSpan > 1){ //deactivate this script after a bit
            lifeSpan = 0;
            thoseWhoHurt = new ArrayList();
            thoseWhoHaveBeenHurt = new ArrayList();
            damage = defaultDamage;
            gameObject.SetActive(false);
        }
    }

    private void OnriggerStay(Collider hit){ //makes sure that the melee strike hits the enemy until he passes through
        if(MusicManager.getBeat()){
            damage = damage * 2;
        }
        if(hit.gameObject.tag == "Enemy"){
            thoseWhoHurt.Add(hit.gameObject);
            thoseWhoHaveBeenHurt.Add(true);
            hit.transform.GetComponent<HealthScript>().ApplyDamage(damage);
        }
    }

    private void OnTriggerEnter(Collider hit){
        if(hit.transform == transform.root){ return; } //Melee strikes won't hit their own player
        // Other players are valid targets only in versus matches.
        if(hit.transform.tag == "Enemy" || (Controller_Count.instance.gametype == GameType.VERSUS && hit.transform.tag == "Player")){
            // Each collider takes damage at most once per swing.
            if(!thoseWhoHurt.Contains(hit)){
                hit.transform.GetComponent<HealthScript>().ApplyDamage(damage);
                thoseWhoHurt.Add(hit);
            }
        } //if it hits an enemy or a player
    }
}
