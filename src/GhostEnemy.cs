/*
 * Moves a ghost in a straight line from x -15 to x 6 at a random height over m_dTimeToEnd seconds
 * and reports to the GameController when it arrives. While it moves, the body sprite and its row
 * of gesture symbols fade in and out together. A gesture that matches the rightmost symbol removes
 * it and re-centers the row; clearing the row reports a death, spawns smoke and spirit effects and
 * destroys the ghost. Higher difficulty widens the set of gestures drawn and, past seven, shortens
 * the crossing time. Pausing freezes the movement by shifting the start time when play resumes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class GhostEnemy : MonoBehaviour, IEnemy {
    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;

    List<GameObject> m_HitList = new List<GameObject>();

    Vector3 m_v3InitialPos;
    Vector3 m_v3EndPos;
    /// <summary>
    /// Seconds to cross; InitHitList may lower it but not below m_dMinTime.
    /// </summary>
    float m_dTimeToEnd = 12.0f;
    float m_dMinTime = 9.0f;
    float m_dStartTime;
    Color m_Transparency;
    GameObject m_GhostBody;

    bool m_bPaused;
    /// <summary>
    /// Time.time when the current pause began, used to push m_dStartTime forward on resume.
    /// </summary>
    float m_dPauseStartTime;

    System.Random m_Random = new System.Random();
    int m_iHitLength = 3;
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
        // The int overload excludes the upper bound, so y is -2, -1 or 0.
        float y = (float)UnityEngine.Random.Range(-2, 1);
        m_v3InitialPos = new Vector3(-15.0f, y, 0.0f);
        m_v3EndPos = new Vector3(6.0f, y, 0.0f);

        gameObject.transform.position = m_v3InitialPos;

        m_Transparency = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // Relies on the ghost body being the first child of the prefab.
        m_GhostBody = gameObject.transform.GetChild(0).gameObject;

        // Initialize timer
        m_dStartTime = Time.time;
    }

    // Update is called once per frame
    void Update() {
        if (!m_bPaused) {
            // Calc time elapsed
            float timeDiff = Time.time - m_dStartTime;
            // Fraction of the trip done; Vector3.Lerp clamps it, so the ghost stays at the end
            // position while timer keeps growing.
            float timer = timeDiff / m_dTimeToEnd;

            // Set position
            transform.position = Vector3.Lerp(m_v3InitialPos, m_v3EndPos, timer);

            // Exit
            if (timer >= 1) {
                // Arrival is reported through onKillEvent, while a cleared row goes through
                // onDeathEvent.
                NotifyOnKill();
            }
        }

        // Runs even while paused; alpha rises linearly from -1 to 1 and back over a 4-second
        // cycle, and the same color goes to the body and every symbol.
        m_Transparency.a = Mathf.PingPong(Time.time, 2) - 1;
        m_GhostBody.GetComponent<SpriteRenderer>().material.color = m_Transparency;

        foreach (GameObject symbol in m_HitList) {
            symbol.GetComponent<SpriteRenderer>().material.color = m_Transparency;
        }
    }

    public void OnGestureEvent(GestureEnum eGesture) {
        // Check last hit symbol against the given gesture
        int last = m_HitList.Count - 1;
        GestureEnum hitType = m_HitList[last].GetComponent<HitSymbol>().GetHitType();
        if (eGesture == hitType) {
            Destroy(m_HitList[last]);
            m_HitList.RemoveAt(last);

            // Done?
            if (m_HitList.Count != 0) {
                // Re-centers the remaining symbols using the first one's width; two symbols of
                // width 1 go to x -0.5 and 0.5.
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

        // If difficulty exceeds the max number of gestures, lower the time to end
        if (m_iDifficulty > m_GestureList.Count) {
            // Each level above the seven gestures cuts half a second: difficulty 9 gives 12 - 1 =
            // 11 seconds, while difficulty 20 would give 5.5 and is held at 9.
            m_dTimeToEnd = Mathf.Max(m_dMinTime, m_dTimeToEnd - ((m_iDifficulty - m_GestureList.Count) * 0.5f));
        }
    }

    public void NotifyOnDeath() {
        GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onDeathEvent(this);
    }

    public void NotifyOnKill() {
        GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onKillEvent(this);
    }

    public void SetPauseEnabled(bool bEnabled) {
        m_bPaused = bEnabled;

        // Example: paused at 5 s and resumed at 8 s moves the start time 3 s later, so the ghost
        // continues from where it stopped.
        if (bEnabled) {
            m_dPauseStartTime = Time.time;
        } else {
            // Accound for time paused
            m_dStartTime += Time.time - m_dPauseStartTime;
        }
    }

    public void OnHeal() {
        GameObject hit_object = Instantiate(m_HitSymbolPrefab);
        hit_object.transform.parent = gameObject.transform;

        HitSymbol hitSymbol = hit_object.GetComponent<HitSymbol>();
        hitSymbol.SetHitType(PickRandomHit());

        // The new symbol becomes the rightmost, so it is the next one a gesture must match.
        m_HitList.Add(hit_object);

        var width_of_interval = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
        for (int i = 0; i < m_HitList.Count; i++) {
            var hitobject = m_HitList[i];
            hitobject.transform.localPosition = new Vector3(i * width_of_interval - (m_HitList.Count - 1) * width_of_interval / 2.0f, 1.5f, 0.0f);
        }
    }

    public void KillEnemy() {
        NotifyOnDeath();
        Instantiate(m_SmokePrefab, transform.position, Quaternion.identity);
        Instantiate(m_SpiritPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns one of the first min(difficulty, 7) gestures; difficulty 2 gives only HORIZONTAL or
    /// VERTICAL.
    /// </summary>
    GestureEnum PickRandomHit() {
        // Our random number
        int randomNumber = m_Random.Next(Math.Min(m_iDifficulty, m_GestureList.Count));

        // Return this specific hit type
        return m_GestureList[randomNumber];
    }
}
