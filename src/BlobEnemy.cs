/*
 * An enemy that walks left to right across a random row over a set time, carrying a centered row
 * of hit symbols above it. InitHitList must run after spawning to build that row and set the
 * difficulty. OnGestureEvent removes the rightmost symbol when the drawn gesture matches it, and
 * removing the last symbol kills the enemy through onDeathEvent. Reaching the end of the path
 * reports onKillEvent instead. Pausing shifts the start time so the walk resumes where it stopped,
 * and OnHeal appends a new symbol.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlobEnemy : MonoBehaviour, IEnemy
{
    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;

	private List<GameObject> m_HitList;
    private Vector3 m_v3InitialPos;
    private Vector3 m_v3EndPos;
    private float m_dTimeToEnd;
    private float m_dMinTime;
    private float m_dStartTime;
    private int m_iHitLength;
    private int m_iDifficulty;
    private bool m_bPaused;
    private float m_dPauseStartTime;
    private System.Random m_Random;
    private List<GestureEnum> m_GestureList;

    // Use this for initialization
    public BlobEnemy()
    {
        m_HitList = new List<GameObject>();
        // Walk duration in seconds, shortened by InitHitList for high difficulty but never below
        // m_dMinTime.
        m_dTimeToEnd = 9.0f;
        m_dMinTime = 6.0f;
        m_iHitLength = 3;
        m_iDifficulty = 2;
        m_Random = new System.Random();

        // Order matters: PickRandomHit only draws from the first m_iDifficulty entries, so
        // difficulty 2 yields only HORIZONTAL and VERTICAL.
        List<GestureEnum> lstGestures = new List<GestureEnum>();
        lstGestures.Add(GestureEnum.HORIZONTAL);
        lstGestures.Add(GestureEnum.VERTICAL);
        lstGestures.Add(GestureEnum.WEDGE);
        lstGestures.Add(GestureEnum.LESS_THAN);
        lstGestures.Add(GestureEnum.GREATER_THAN);
        lstGestures.Add(GestureEnum.U);
        lstGestures.Add(GestureEnum.Z);
        m_GestureList = lstGestures;
    }

    void Start()
    {
        // The int overload excludes the upper bound, so the row is -4, -3 or -2.
        float yPos = UnityEngine.Random.Range(-4, -1);
        m_v3InitialPos = new Vector3(-15.0f, yPos, 0.0f);
        m_v3EndPos = new Vector3(6.0f, yPos, 0.0f);

        this.gameObject.transform.position = m_v3InitialPos;

        m_dStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_bPaused)
        {
            float dElapsedTime = Time.time - m_dStartTime;
            // Example: 4.5 s elapsed of 9 s gives t = 0.5, placing the enemy at x = -4.5. Lerp
            // clamps t, so past 1 it stays at the end point.
            float t = dElapsedTime / m_dTimeToEnd;
            transform.position = Vector3.Lerp(m_v3InitialPos, m_v3EndPos, t);

            // Reached final position, kill enemy
            if (t >= 1.0f)
            {
                NotifyOnKill();
            }
        }
    }

    public void OnGestureEvent(GestureEnum eGesture)
    {
        // Always clear the "hit stack" from the right
        int nListIndex = m_HitList.Count - 1;

        // Only the rightmost symbol is compared; a gesture matching any other symbol is ignored.
        GestureEnum eHit = m_HitList[nListIndex].GetComponent<HitSymbol>().GetHitType();
        if (eGesture == eHit)
        {
            // Remove from the list
            GameObject hitObject = m_HitList[nListIndex];
            Destroy(hitObject);
            m_HitList.RemoveAt(nListIndex);

            // Realign the rest
            if (m_HitList.Count > 0)
            {
                // Every remaining symbol is assumed to share the first one's width.
                float dWidth = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
                int nLength = m_HitList.Count;
                for (int i = 0; i < m_HitList.Count; i++)
                {
                    GameObject hit = m_HitList[i];
                    // Centering example with width 1 and two symbols: i = 0 goes to x = -0.5 and i
                    // = 1 to x = 0.5, both 1.5 above the enemy.
                    hit.transform.localPosition = new Vector3(i * dWidth - ((nLength - 1) * dWidth / 2), 1.5f, 0.0f);
                }
            }
            else // Killed enemy
            {
                KillEnemy();
            }
        }
    }

    public void InitHitList(int nDifficulty)
    {
        m_iDifficulty = nDifficulty;
        for (int i = 0; i < m_iHitLength; i++)
        {
            GameObject hitObject = Instantiate(m_HitSymbolPrefab);
            hitObject.transform.parent = this.gameObject.transform;

            HitSymbol hitSymbol = hitObject.GetComponent<HitSymbol>();
            hitSymbol.SetHitType(PickRandomHit());

            float dWidth = hitObject.GetComponent<SpriteRenderer>().bounds.size.x;
            hitObject.transform.localPosition = new Vector3(i * dWidth - ((m_iHitLength - 1) * dWidth / 2), 1.5f, 0.0f);

            m_HitList.Add(hitObject);
        }

        // Only difficulty beyond the 7 gestures speeds the walk: difficulty 9 gives 9 - 2 * 0.5 =
        // 8 s, and difficulty 13 or more hits the 6 s floor.
        if (m_iDifficulty > m_GestureList.Count)
        {
            m_dTimeToEnd = Mathf.Max(m_dMinTime, m_dTimeToEnd - (m_iDifficulty - m_GestureList.Count) * 0.5f);
        }
    }

    public void NotifyOnDeath()
    {
        var controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onDeathEvent(this);
    }

    public void NotifyOnKill()
    {
        var controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onKillEvent(this);
    }

    public void SetPauseEnabled(bool bEnabled)
    {
        m_bPaused = bEnabled;
        if (bEnabled)
        {
            m_dPauseStartTime = Time.time;
        }
        else
        {
            // Moves the start forward by the paused span. Example: pausing at 3 s and resuming at
            // 8 s adds 5 s, so elapsed time continues from where it froze.
            m_dStartTime += (Time.time - m_dPauseStartTime);
        }
    }

    public void OnHeal()
    {
        GameObject hitObject = Instantiate(m_HitSymbolPrefab);
        hitObject.transform.parent = this.gameObject.transform;

        HitSymbol hitSymbol = hitObject.GetComponent<HitSymbol>();
        hitSymbol.SetHitType(PickRandomHit());

        // Appended at the right end, so the new symbol is the next one that must be cleared.
        m_HitList.Add(hitObject);

        // Center the rest
        float dWidth = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
        for (int i = 0; i < m_HitList.Count; i++)
        {
            GameObject hit = m_HitList[i];
            hit.transform.localPosition = new Vector3(i * dWidth - ((m_HitList.Count - 1) * dWidth / 2), 1.5f, 0.0f);
        }
    }

    public void KillEnemy()
    {
        // The controller is notified and the effects are spawned at the current position before
        // the object is destroyed.
        NotifyOnDeath();
        Instantiate(m_SmokePrefab, this.transform.position, Quaternion.identity);
        Instantiate(m_SpiritPrefab, this.transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }

    private GestureEnum PickRandomHit()
    {
        // Next(n) returns 0 to n-1. With difficulty 3, the pick is HORIZONTAL, VERTICAL or WEDGE.
        int nMaxHit = System.Math.Min(m_iDifficulty, m_GestureList.Count);
        int nIndex = m_Random.Next(nMaxHit);
        return m_GestureList[nIndex];
    }
}
