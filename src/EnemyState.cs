/*
 * Four enemy behaviour states, from patrolling through to being frozen.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UIElements;

public enum EnemyState
{
    PATROL,
    CHASE,
    ATTACK,
    FROZEN
}
