/*
 * Drives an enemy that crosses the screen from right to left in a straight line over six seconds
 * of unpaused time. Gestures clear its symbols from the right end, and clearing them all kills it
 * and drops a power-up of random type. Reaching the left edge reports the death and removes it
 * with no drop. Pausing freezes the crossing by stopping Update and shifting the start time on
 * resume, and OnHeal grows the row by one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SackEnemy : MonoBehaviour, IEnemy {

    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;
    public GameObject m_PowerUpPrefab;

    private List<GameObject> m_HitList = new List<GameObject>();

    /// <summary>
    /// Start and end share one y, so the path is horizontal.
    /// </summary>
    private Vector3 m_v3InitialPos;
    private Vector3 m_v3EndPos;
    private float m_dTimeToEnd = 6.0f;
    private float m_dStartTime;
    private bool m_bPaused;
    private float m_dPauseStartTime;
    private System.Random m_Random = new System.Random();
    private int m_iHitLength = 3;
    private int m_iDifficulty = 2;
    private List<GestureEnum> m_GestureList = new List<GestureEnum> {
        GestureEnum.HORIZONTAL, GestureEnum.VERTICAL,
        GestureEnum.WEDGE, GestureEnum.LESS_THAN,
        GestureEnum.GREATER_THAN, GestureEnum.U,
        GestureEnum.Z
    };
    private List<PowerUpEnum> m_PowerList = new List<PowerUpEnum> {
        PowerUpEnum.SHIELD, PowerUpEnum.TIME, PowerUpEnum.BOMB, PowerUpEnum.RAGE
    };

    // Use this for initialization
    void Start() {
        // Integer Range excludes the maximum, so the height is 1 or 2.
        float randomHeight = UnityEngine.Random.Range(1, 3);
        m_v3InitialPos = new Vector3(15f, randomHeight, 0);
        m_v3EndPos = new Vector3(-15f, randomHeight, 0);
        gameObject.transform.position = m_v3InitialPos;
        m_dStartTime = Time.time;
    }

    // Update is called once per frame
    void Update() {
        if (!m_bPaused) {
            float diff = Time.time - m_dStartTime;
            // Fraction of the journey: 3 s after start gives 0.5, so x is 0; Lerp clamps at 1, and
            // the first frame at or past 6 s ends the crossing.
            float percent = diff / m_dTimeToEnd;
            transform.position = Vector3.Lerp(m_v3InitialPos, m_v3EndPos, percent);
            if (percent >= 1.0f) {
                // An escaped sack reports its death like a killed one but leaves no smoke or
                // power-up.
                NotifyOnDeath();
                Destroy(this.gameObject);
            }
        }
    }

    public void InitHitList(int nDifficulty) {
        m_iDifficulty = nDifficulty;
        for (int i = 0; i < m_iHitLength; i++) {
            GameObject obj = Instantiate(m_HitSymbolPrefab);
            obj.transform.parent = this.gameObject.transform;
            HitSymbol hitSymbol = obj.GetComponent<HitSymbol>();
            hitSymbol.SetHitType(PickRandomHit());
            SpriteRenderer child = obj.GetComponent<SpriteRenderer>();
            float hitWidth = child.bounds.size.x;
            // Symbols are centred on the sack at height 1.5: three symbols of width 1 sit at -1, 0
            // and 1.
            obj.transform.localPosition = new Vector3((float)i * hitWidth - ((float)(m_iHitLength - 1) * hitWidth / 2.0f), 1.5f, 0.0f);
            m_HitList.Add(obj);
        }
    }

    public void NotifyOnDeath() {
        GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onDeathEvent(this);
    }

    public void NotifyOnKill() {
    }

    public void OnGestureEvent(GestureEnum eGesture) {
        // Only the last, rightmost symbol can be matched; the list must be non-empty here, as
        // InitHitList fills it and the sack dies once it empties.
        int iLast = m_HitList.Count - 1;

        GestureEnum eLast = m_HitList[iLast].GetComponent<HitSymbol>().GetHitType();

        if (eGesture == eLast) {
            Destroy(m_HitList[iLast]);
            m_HitList.RemoveAt(iLast);

            if (m_HitList.Count != 0) {
                SpriteRenderer child = m_HitList[0].GetComponent<SpriteRenderer>();
                float hitWidth = child.bounds.size.x;

                int listLength = m_HitList.Count;
                for (int i = 0; i < m_HitList.Count; i++) {
                    GameObject obj = m_HitList[i];
                    obj.transform.localPosition = new Vector3((float)i * hitWidth - ((float)(listLength - 1) * hitWidth / 2.0f),
                                                                1.5f,
                                                                0.0f);
                }
            } else {
                KillEnemy();
            }
        }
    }

    public void OnHeal() {
        GameObject obj = Instantiate(m_HitSymbolPrefab);
        obj.transform.parent = this.gameObject.transform;
        HitSymbol hitSymbol = obj.GetComponent<HitSymbol>();
        // Uses the difficulty stored by InitHitList; before that, the default of 2 limits picks to
        // HORIZONTAL or VERTICAL.
        hitSymbol.SetHitType(PickRandomHit());
        m_HitList.Add(obj);

        SpriteRenderer child = m_HitList[0].GetComponent<SpriteRenderer>();
        float hitWidth = child.bounds.size.x;

        for (int i = 0; i < m_HitList.Count; i++) {
            GameObject hit = m_HitList[i];
            hit.transform.localPosition = new Vector3((float)i * hitWidth - ((float)(m_HitList.Count - 1) * hitWidth / 2.0f), 1.5f, 0.0f);
        }

    }

    public void SetPauseEnabled(bool bPaused) {
        m_bPaused = bPaused;

        // Example: paused at 4 s and resumed at 7 s from a start of 0, the start moves to 3, so at
        // 7 s the fraction is still 4/6.
        if (bPaused) {
            m_dPauseStartTime = Time.time;
        } else {
            // Time spent paused does not count as travel
            m_dStartTime += Time.time - m_dPauseStartTime;
        }
    }

    public void KillEnemy() {
        NotifyOnDeath();
        Instantiate(m_SmokePrefab, transform.position, Quaternion.identity);
        // The power-up appears at the sack's last position, and its type is set right after
        // creation, before its Start runs.
        PowerUpEnum ePower = PickRandomPowerUp();
        GameObject powerUp = Instantiate(m_PowerUpPrefab, transform.position, Quaternion.identity);
        powerUp.GetComponent<PowerUp>().SetPowerUpType(ePower);
        Destroy(this.gameObject);
    }

    private GestureEnum PickRandomHit() {
        int index = m_Random.Next(Mathf.Min(m_iDifficulty, m_GestureList.Count));

        return m_GestureList[index];
    }

    private PowerUpEnum PickRandomPowerUp() {
        // Each of the four power-ups is equally likely.
        int randomIndex = m_Random.Next(m_PowerList.Count);

        return m_PowerList[randomIndex];
    }
}
