/*
 * Runs one piece of food that carries a row of gesture symbols above it. InitHitList builds the
 * row, OnGestureEvent removes the rightmost symbol when the gesture matches, and OnHeal appends a
 * new one, with the row re-centered after each change. Emptying the row calls KillEnemy, which
 * spawns smoke and spirit effects and destroys the food. Separately, the DragonEnemy given through
 * SetDragonInstance is told when the food's move finishes; the FoodEaten animation then runs and
 * OnEatComplete destroys the object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

// Script that controls dragon food
public class DragonFood : MonoBehaviour, IEnemy {
    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;

    // Dragon that this food belongs to
    DragonEnemy m_Dragon;
    // Animator for the food
    Animator m_Animator;

    /// <summary>
    /// Symbols ordered left to right; the last entry is the rightmost and is the only one a gesture
    /// is checked against.
    /// </summary>
    List<GameObject> m_HitList = new List<GameObject>();

    bool m_bPaused;

    System.Random m_Random = new System.Random();
    int m_iHitLength = 3;
    /// <summary>
    /// Replaced by InitHitList; PickRandomHit draws from the first min(difficulty, 7) entries of
    /// m_GestureList, so 2 gives only HORIZONTAL or VERTICAL.
    /// </summary>
    int m_iDifficulty = 2;

    //GestureEnum
    List<GestureEnum> m_GestureList = new List<GestureEnum>
    {
        GestureEnum.HORIZONTAL,
        GestureEnum.VERTICAL,
        GestureEnum.WEDGE,
        GestureEnum.LESS_THAN,
        GestureEnum.GREATER_THAN,
        GestureEnum.U,
        GestureEnum.Z
    };

    void Start() {
        m_Animator = GetComponent<Animator>();

        // paused off at start
        m_bPaused = false;
    }

    // Update is called once per frame
    void Update() {

    }

    public void OnGestureEvent(GestureEnum eGesture) {
        // Check last hit symbol against the given gesture
        int last = m_HitList.Count - 1;
        // A gesture that does not match leaves the row untouched.
        GestureEnum hitType = m_HitList[last].GetComponent<HitSymbol>().GetHitType();
        if (eGesture == hitType) {
            Destroy(m_HitList[last]);
            m_HitList.RemoveAt(last);

            // Done?
            if (m_HitList.Count != 0) {
                // Spacing uses the first symbol's sprite width; with a width of 1 and two symbols
                // left, they move to x -0.5 and 0.5.
                var width_of_interval = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
                var length = m_HitList.Count;
                for (int i = 0; i < m_HitList.Count; i++) {
                    var hitobject = m_HitList[i];
                    hitobject.transform.localPosition = new Vector3(i * width_of_interval - (length - 1) * width_of_interval / 2.0f, 1.5f, 0.0f);
                }
            } else {
                KillEnemy();
            }
        }
    }

    /// <summary>
    /// Each symbol is placed for the full row length: three symbols of width 1 go to x -1, 0 and 1,
    /// all 1.5 units above the food.
    /// </summary>
    public void InitHitList(int nDifficulty) {
        m_iDifficulty = nDifficulty;
        for (int i = 0; i < m_iHitLength; i++) {
            GameObject hit_object = Instantiate(m_HitSymbolPrefab);
            hit_object.transform.parent = gameObject.transform;

            HitSymbol hitSymbol = hit_object.GetComponent<HitSymbol>();
            hitSymbol.SetHitType(PickRandomHit());

            var width_of_interval = hit_object.GetComponent<SpriteRenderer>().bounds.size.x;
            hit_object.transform.localPosition = new Vector3(i * width_of_interval - (m_iHitLength - 1) * width_of_interval / 2.0f, 1.5f, 0.0f);

            m_HitList.Add(hit_object);
        }
    }

    public void NotifyOnDeath() {

    }

    public void NotifyOnKill() {

    }

    public void SetPauseEnabled(bool bPaused) {
        m_bPaused = bPaused;
    }

    public void OnHeal() {
        GameObject hit_object = Instantiate(m_HitSymbolPrefab);
        hit_object.transform.parent = gameObject.transform;

        HitSymbol hitSymbol = hit_object.GetComponent<HitSymbol>();
        hitSymbol.SetHitType(PickRandomHit());

        // The new symbol is the rightmost, so it becomes the next one a gesture must match; the
        // whole row is then re-centered for the new count.
        m_HitList.Add(hit_object);

        var width_of_interval = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
        for (int i = 0; i < m_HitList.Count; i++) {
            var hitobject = m_HitList[i];
            hitobject.transform.localPosition = new Vector3(i * width_of_interval - (m_HitList.Count - 1) * width_of_interval / 2.0f, 1.5f, 0.0f);
        }
    }

    public void KillEnemy() {
        // NotifyOnDeath is empty in this class, so killing food reports nothing to other objects.
        NotifyOnDeath();
        Instantiate(m_SmokePrefab, transform.position, Quaternion.identity);
        Instantiate(m_SpiritPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    GestureEnum PickRandomHit() {
        // Our random number
        int randomNumber = m_Random.Next(Math.Min(m_iDifficulty, m_GestureList.Count));

        // Return this specific hit type
        return m_GestureList[randomNumber];
    }

    public int GetHitListCount() {
        return m_HitList.Count;
    }

    public void SetDragonInstance(DragonEnemy dragon) {
        m_Dragon = dragon;
    }

    /// <summary>
    /// Needs SetDragonInstance to have been called and Start to have fetched the animator; the
    /// dragon is notified before the FoodEaten trigger is set.
    /// </summary>
    public void OnMoveComplete() {
        m_Dragon.OnNotifyEat(this);
        m_Animator.SetTrigger("FoodEaten");
    }

    public void OnEatComplete() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Destroys every symbol and leaves the list empty; walking backwards keeps the remaining
    /// indices valid while entries are removed.
    /// </summary>
    public void ClearHitList() {
        // Remove in reverse
        for (int i = m_HitList.Count - 1; i >= 0; i--) {
            // Destroy food symbols
            Destroy(m_HitList[i]);
            m_HitList.RemoveAt(i);
        }
    }
}
