/*
 * Defines the gesture kinds an enemy can receive, with UNKNOWN as the fallback, and the calls
 * every enemy must answer.
 */
using UnityEngine;

public enum GestureEnum
{
    HORIZONTAL,
    VERTICAL,
    WEDGE,
    LESS_THAN,
    GREATER_THAN,
    U,
    Z,
    UNKNOWN
}

public interface IEnemy
{
    void OnGestureEvent(GestureEnum eGesture);
    void InitHitList(int nDifficulty);
    void NotifyOnDeath();
    void NotifyOnKill();
    void SetPauseEnabled(bool bPaused);
    void OnHeal();
    void KillEnemy();
}
