/*
 * Three named states, idle, move and attack, for AI behaviour to switch between.
 */
using UnityEngine;

internal enum AIState
{
    IDLE,
    MOVE,
    ATTACK
}
