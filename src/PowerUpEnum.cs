/*
 * Lists the four power-up kinds: shield, bomb, time and rage.
 */
using UnityEngine;

public enum PowerUpEnum
{
    SHIELD,
    BOMB,
    TIME,
    RAGE
}
