/*
 * Runs a boss fight driven by gestures: a row of hit symbols is spawned above the dragon, each
 * matching gesture removes the rightmost symbol, and clearing the row costs one health and plays a
 * hurt or death animation. The public On...Complete callbacks then rebuild the row and choose the
 * next attack, or report a kill or death to the GameController found by tag. After the hurt at
 * health 4 and at health 2, a healing phase spawns three food objects. While any food remains,
 * gestures go to the food instead of the row, and food that calls OnNotifyEat restores one health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class DragonEnemy : MonoBehaviour, IEnemy {
    // prefabs
    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;
    public DragonFood m_FoodPrefab;

    // references
    private List<GameObject> m_HitList;
    private List<DragonFood> m_FoodList;
    private Animator m_Animator;

    // private properties
    private int m_nHealth;
    private int m_nDifficulty;
    private int m_nHitLength;
    /// <summary>
    /// Count of living food; any positive value routes every gesture to the food list instead of
    /// the hit row.
    /// </summary>
    private int m_nNumFood;
    private System.Random m_Random;

    // gesture mapping
    private List<GestureEnum> m_GestureList;

    /// <summary>
    /// Default fight: six health and rows of ten symbols. Difficulty 7 with seven gestures in the
    /// list lets PickRandomHit choose any gesture.
    /// </summary>
    public DragonEnemy() {
        // init member variables
        m_HitList = new List<GameObject>();
        m_FoodList = new List<DragonFood>();
        m_nHealth = 6;
        m_nDifficulty = 7;
        m_nHitLength = 10;
        m_Random = new System.Random();

        // init the gesture list
        List<GestureEnum> gestures = new List<GestureEnum>();
        gestures.Add(GestureEnum.HORIZONTAL);
        gestures.Add(GestureEnum.VERTICAL);
        gestures.Add(GestureEnum.WEDGE);
        gestures.Add(GestureEnum.LESS_THAN);
        gestures.Add(GestureEnum.GREATER_THAN);
        gestures.Add(GestureEnum.U);
        gestures.Add(GestureEnum.Z);
        m_GestureList = gestures;
    }

    // Use this for initialization
    void Start() {
        m_Animator = this.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {

    }

    /*
     *  Init enemy hit list
     */
    public void InitHitList(int nDifficulty) {
        // Row length comes from m_nHitLength, and each symbol is parented to the dragon so its
        // position is local.
        for (int i = 0; i < m_nHitLength; ++i) {
            GameObject hitSymbol = Instantiate(m_HitSymbolPrefab);
            hitSymbol.transform.parent = this.gameObject.transform;
            HitSymbol hit = hitSymbol.GetComponent<HitSymbol>();
            hit.SetHitType(PickRandomHit());
            float width = hitSymbol.GetComponent<SpriteRenderer>().bounds.size.x;
            // Centers the row on local x = -4 at height 4. With width 1 and ten symbols, i = 0
            // gives 0 - 4.5 - 4 = -8.5 and i = 9 gives 0.5.
            hitSymbol.transform.localPosition = new Vector3(i * width - (m_nHitLength - 1) * width / 2 - 4, 4, 0);

            m_HitList.Add(hitSymbol);
        }

    }

    /*
     * NotifyOnDeath
     */
    public void NotifyOnDeath() {
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameController.onDeathEvent(this);
    }

    /*
     *  NotifyOnKill
     */
    public void NotifyOnKill() {
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameController.onKillEvent(this);
    }

    /*
     *  OnGestureEvent(GestureEnum eGesture)
     *
     *  handle gesture events from the GameController
     */
    public void OnGestureEvent(GestureEnum eGesture) {
        if (m_nNumFood > 0) {
            // Walks backwards so RemoveAt does not shift an unvisited element into the current
            // index.
            for (int i = m_FoodList.Count - 1; i >= 0; --i) {
                m_FoodList[i].OnGestureEvent(eGesture);

                if (m_FoodList[i].GetHitListCount() == 0) {
                    m_FoodList[i].KillEnemy();
                    m_FoodList.RemoveAt(i);
                    m_nNumFood--;
                    MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
                    if (musicManager != null) {
                        musicManager.PlayEnemyDeath();
                    }
                }
            }

            // When the last food dies, the fight resumes with a fresh row and an attack.
            if (m_nNumFood <= 0) {
                InitHitList(7);
                StartNextAttack();
            }

            return;
        }

        // remove the last element of the hitlist if it matches the gesture
        // otherwise, don't remove the element
        if (m_HitList.Count > 0) {
            // The highest index holds the largest x, so the rightmost symbol must be matched
            // first. A wrong gesture changes nothing.
            int nIndex = m_HitList.Count - 1;
            GestureEnum hitGesture = m_HitList[nIndex].GetComponent<HitSymbol>().GetHitType();

            if (eGesture == hitGesture) {
                Destroy(m_HitList[nIndex]);
                m_HitList.RemoveAt(nIndex);

                if (m_HitList.Count > 0) {
                    // Re-centers the shorter row with the same formula as InitHitList, using the
                    // first symbol's width for all of them.
                    float width = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
                    int length = m_HitList.Count;
                    for (int i = 0; i < m_HitList.Count; ++i) {
                        GameObject hit = m_HitList[i];
                        hit.transform.localPosition = new Vector3(i * width - (length - 1) * width / 2 - 4, 4, 0);
                    }
                }
                else {
                    // Only a fully cleared row costs health. The hurt or death animation then
                    // calls back through OnHurtComplete or OnDeathComplete.
                    m_nHealth--;

                    if (m_nHealth > 0) {
                        MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
                        if (musicManager != null) {
                            musicManager.PlayEnemyDeath();
                        }
                        m_Animator.SetTrigger("DragonHurt");
                    }
                    else {
                        for (int i = 0; i < 10; ++i) {
                            // Offsets fall in x from -6 to -1 and y from -2.5 to 2.5 around the
                            // dragon, giving ten smoke and spirit pairs.
                            float dx = (float)m_Random.NextDouble() * 5 - 6;
                            float dy = (float)m_Random.NextDouble() * 5 - 2.5f;
                            Vector3 vOffset = this.transform.position;
                            vOffset.x += dx;
                            vOffset.y += dy;

                            Instantiate(m_SmokePrefab, vOffset, Quaternion.identity);
                            Instantiate(m_SpiritPrefab, vOffset, Quaternion.identity);
                        }

                        MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
                        if (musicManager != null) {
                            musicManager.PlayEnemyDeath();
                        }
                        m_Animator.SetTrigger("DragonDeath");
                    }
                }
            }
        }
    }

    /*
     *  Dragons do not heal through this call
     */
    public void OnHeal() {

    }

    /*
     *  SetPauseEnabled(bool bPaused)
     *
     *  Sets whether the enemy animator runs
     */
    public void SetPauseEnabled(bool bPaused) {
        // Only the animator is frozen; hit list, health and food state are untouched.
        m_Animator.enabled = !bPaused;
    }

    /*
     *  KillEnemy
     */
    public void KillEnemy() {
    }

    /*
     *  StartNextAttack
     */
    private void StartNextAttack() {
        // Above health 2 the dragon picks a left or right punch at random, since Next(0, 2)
        // returns 0 or 1.
        if (m_nHealth > 2) {
            int rand = m_Random.Next(0, 2);
            if (rand == 0) {
                m_Animator.SetTrigger("LeftPunch");
            }
            else {
                m_Animator.SetTrigger("RightPunch");
            }
        }
        else {
            // Blast speed grows as health falls: health 2 gives 3.0 and health 1 gives 3.5.
            m_Animator.SetFloat("BlastSpeed", 4.0f - m_nHealth / 2.0f);
            m_Animator.SetTrigger("DragonBlast");
        }
    }

    /*
     *  OnEntranceComplete()
     * 
     *  Called when the Enemy has entered the stage and is ready to fight
     */
    public void OnEntranceComplete() {
        this.InitHitList(7);
        StartNextAttack();
    }

    /*
     *  OnAttackComplete
     * 
     *  Called when the Enemy is finished attacking
     */
    public void OnAttackComplete() {
        NotifyOnKill();
    }

    /*
     *  OnHurtComplete
     */
    public void OnHurtComplete() {
        // These two values are the hurts that start a healing phase instead of a new row. The row
        // is rebuilt later, when the food runs out.
        if (m_nHealth == 2 || m_nHealth == 4) {
            StartCoroutine(StartHealingPhase());
        }
        else {
            InitHitList(15);
            StartNextAttack();
        }
    }

    /*
     *  OnDeathComplete
     */
    public void OnDeathComplete() {
        NotifyOnDeath();
        // Notifying before Destroy gives the controller a reference that is still live.
        Destroy(this.gameObject);
    }

    /*
     *  OnNotifyEat
     */
    public void OnNotifyEat(DragonFood food) {
        m_Animator.SetTrigger("DragonEat");
        // Eating undoes one point of damage, so the player must clear more rows.
        m_nHealth++;

        // Clears the food's symbols and drops it from tracking so later gestures skip it. The
        // count check below resumes the fight if this was the last food.
        food.ClearHitList();
        m_FoodList.Remove(food);
        m_nNumFood--;

        if (m_nNumFood <= 0) {
            InitHitList(7);
            StartNextAttack();
        }
    }

    /*
     *  PickRandomHit()
     *
     *  Pick a Gesture based on the current difficulty
     */
    private GestureEnum PickRandomHit() {
        // Next(n) returns 0 to n - 1. The Min keeps the index inside the list even if difficulty
        // exceeds its seven entries.
        int rand = m_Random.Next(Mathf.Min(m_nDifficulty, m_GestureList.Count));
        return m_GestureList[rand];
    }

    private IEnumerator StartHealingPhase() {
        m_FoodList.Clear();
        // The count is set to three before any spawn. If the first food dies during the two-second
        // gap, the count stays positive and the row does not restart while more food is still
        // coming.
        m_nNumFood = 3;

        for (int i = 0; i < 3; ++i) {
            DragonFood food = Instantiate(m_FoodPrefab);
            food.SetDragonInstance(this);
            food.InitHitList(7);
            m_FoodList.Add(food);
            // Staggers the three spawns two seconds apart.
            yield return new WaitForSeconds(2.0f);
        }
    }
}
