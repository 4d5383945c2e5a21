/*
 * Drives an enemy that drifts across the screen carrying a row of gesture symbols the player must
 * match from right to left. Update moves it from a random height on the left toward a lower point
 * on the right over m_dTimeToEnd seconds and reports NotifyOnKill on arrival. InitHitList must
 * fill m_HitList before gestures arrive. OnGestureEvent removes the rightmost symbol on a match
 * and OnHeal appends one. Clearing the last symbol calls KillEnemy, which reports to the
 * GameController and destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StarEnemy : MonoBehaviour, IEnemy
{
    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;

    /// <summary>
    /// Symbol objects in left-to-right order; the last entry is the one the next gesture must
    /// match.
    /// </summary>
    private List<GameObject> m_HitList;

    private Vector3 m_v3InitialPos;
    private Vector3 m_v3EndPos;

    // Timing variables
    private float m_dTimeToEnd = 7.5f;
    /// <summary>
    /// Floor for m_dTimeToEnd when InitHitList shortens it for high difficulty.
    /// </summary>
    private float m_dMinTime = 5.5f;
    private float m_dStartTime;
    private bool m_bPaused;
    private float m_dPauseStartTime;

    private System.Random m_Random = new System.Random();

    private int m_iHitLength = 3;
    private int m_iDifficulty = 2;

    private List<GestureEnum> m_GestureList;

    public StarEnemy()
    {
        m_HitList = new List<GameObject>();
        // Order matters: PickRandomHit draws only from the first entries, so raising the
        // difficulty unlocks gestures further down this list.
        m_GestureList = new List<GestureEnum>(new GestureEnum[] {
            GestureEnum.HORIZONTAL,
            GestureEnum.VERTICAL,
            GestureEnum.WEDGE,
            GestureEnum.LESS_THAN,
            GestureEnum.GREATER_THAN,
            GestureEnum.U,
            GestureEnum.Z
        });
    }

    // Use this for initialization
    void Start()
    {
        // The integer overload of Random.Range excludes its maximum, so start heights are whole
        // numbers 2 to 7 and end heights are -4 to -2.
        float dInitialY = UnityEngine.Random.Range(2, 8);
        float dEndY = UnityEngine.Random.Range(-4, -1);

        m_v3InitialPos = new Vector3(-15.0f, dInitialY, 0.0f);
        m_v3EndPos = new Vector3(6.0f, dEndY, 0.0f);
        gameObject.transform.position = m_v3InitialPos;

        m_dStartTime = Time.time;
    }

    // Update is called every frame, if the MonoBehaviour is enabled.
    void Update()
    {
        if (!m_bPaused)
        {
            // Get percentage
            float dTime = Time.time - m_dStartTime;
            // Vector3.Lerp clamps this to 1, so the enemy stays at the end point once its time
            // runs out.
            float dPercentage = dTime / m_dTimeToEnd;

            // Interpolate between begin and end positions
            transform.position = Vector3.Lerp(m_v3InitialPos, m_v3EndPos, dPercentage);

            // Destroy once interpolation has finished
            if (dPercentage >= 1.0f)
            {
                NotifyOnKill();
            }
        }
    }

    /////////////////////////////////////////////////////
    /// IEnemy implementation methods

    // IEnemy::OnGestureEvent
    public void OnGestureEvent(GestureEnum eGesture)
    {
        int iLastHit = m_HitList.Count - 1;

        GestureEnum eCurrHit = m_HitList[iLastHit].GetComponent<HitSymbol>().GetHitType();
        
        if (eGesture == eCurrHit)
        {
            Destroy(m_HitList[iLastHit]);
            m_HitList.RemoveAt(iLastHit);

            // Reposition hit list
            if (m_HitList.Count != 0)
            {
                float dHitSymbolWidth = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
                int iHits = m_HitList.Count;

                for (int i = 0; i < m_HitList.Count; i++)
                {
                    GameObject hit = m_HitList[i];
                    // Centres the row on the enemy, 1.5 units above it: with two symbols of width
                    // w they sit at -w/2 and w/2.
                    hit.transform.localPosition = new Vector3(i * dHitSymbolWidth - (iHits - 1) * dHitSymbolWidth / 2, 1.5f, 0.0f);
                }
            }
            else
            {
                KillEnemy();
            }
        }
    }

    // IEnemy::InitHitList
    public void InitHitList(int nDifficulty)
    {
        // Kept for PickRandomHit, which limits the gesture pool to this many entries.
        m_iDifficulty = nDifficulty;

        for (int i = 0; i < m_iHitLength; i++)
        {
            GameObject hitObject = Instantiate(m_HitSymbolPrefab);
            hitObject.transform.parent = gameObject.transform;

            HitSymbol hitSymbol = hitObject.GetComponent<HitSymbol>();
            hitSymbol.SetHitType(PickRandomHit());

            float dHitSymbolWidth = hitObject.GetComponent<SpriteRenderer>().bounds.size.x;
            hitObject.transform.localPosition = new Vector3(i * dHitSymbolWidth - (m_iHitLength - 1) * dHitSymbolWidth / 2, 1.5f, 0.0f);

            m_HitList.Add(hitObject);
        }

        // Reduce time for more difficult levels once more pool has been exhausted
        if (m_iDifficulty > m_GestureList.Count)
        {
            // Each difficulty step past the pool size takes off half a second. For example,
            // difficulty 9 gives 7.5 - 2 * 0.5 = 6.5 seconds, and difficulty 11 or higher reaches
            // the 5.5 floor.
            m_dTimeToEnd = Mathf.Max(m_dMinTime, m_dTimeToEnd - (m_iDifficulty - m_GestureList.Count) * 0.5f);
        }
    }

    // IEnemy::NotifyOnDeath
    public void NotifyOnDeath()
    {
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameController.onDeathEvent(this);
    }

    // IEnemy::NotifyOnKill
    public void NotifyOnKill()
    {
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameController.onKillEvent(this);
    }

    // IEnemy::SetPauseEnabled
    public void SetPauseEnabled(bool bEnabled)
    {
        m_bPaused = bEnabled;

        if (bEnabled)
        {
            m_dPauseStartTime = Time.time;
        }
        else
        {
            // Shifts the start by the paused span so elapsed time leaves it out. For example, a
            // start of 10, paused at 12 and resumed at 15, becomes a start of 13 with 2 seconds
            // elapsed.
            m_dStartTime += Time.time - m_dPauseStartTime;
        }
    }

    // IEnemy::OnHeal
    public void OnHeal()
    {
        GameObject hitObject = Instantiate(m_HitSymbolPrefab);
        hitObject.transform.parent = gameObject.transform;

        HitSymbol hitSymbol = hitObject.GetComponent<HitSymbol>();
        hitSymbol.SetHitType(PickRandomHit());

        // Appended at the end, so the new symbol becomes the next one the player must match.
        m_HitList.Add(hitObject);

        // Reposition hit list
        float dHitSymbolWidth = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;

        for (int i = 0; i < m_HitList.Count; i++)
        {
            GameObject hit = m_HitList[i];
            hit.transform.localPosition = new Vector3(i * dHitSymbolWidth - (m_HitList.Count - 1) * dHitSymbolWidth / 2, 1.5f, 0.0f);
        }
    }

    // IEnemy::KillEnemy
    public void KillEnemy()
    {
        // The controller is told before Destroy runs, and the smoke and spirit spawn at the
        // enemy's final position.
        NotifyOnDeath();
        Instantiate(m_SmokePrefab, transform.position, Quaternion.identity);
        Instantiate(m_SpiritPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    /////////////////////////////////////////////////////
    /// Helper methods

    GestureEnum PickRandomHit()
    {
        // Next excludes its bound, so difficulty 2 yields only HORIZONTAL or VERTICAL, and any
        // difficulty of 7 or more can pick all seven gestures.
        int iHitIndex = m_Random.Next(Math.Min(m_iDifficulty, m_GestureList.Count));
        return m_GestureList[iHitIndex];
    }
}
