/*
 * Drives an enemy placed at a random spot at Start that carries a row of gesture symbols. Matching
 * the rightmost symbol removes it and recentres the rest, and clearing the last one kills the
 * enemy. OnHeal adds a random symbol at the right end, so the row can grow past three.
 * NotifyOnHeal asks the controller for a heal unless paused. KillEnemy reports the death, then
 * leaves smoke and a spirit where it stood.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeachEnemy : MonoBehaviour, IEnemy {

    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;

    private List<GameObject> m_HitList = new List<GameObject>();
    private bool m_bPaused;
    private System.Random m_Random = new System.Random();
    private int m_iHitLength = 3;
    private int m_iDifficulty = 2;

    private List<GestureEnum> m_GestureList = new List<GestureEnum> {
        GestureEnum.HORIZONTAL, GestureEnum.VERTICAL,
        GestureEnum.WEDGE, GestureEnum.LESS_THAN,
        GestureEnum.GREATER_THAN, GestureEnum.U,
        GestureEnum.Z
    };

    // Use this for initialization
    void Start() {
        float randomYCoord = UnityEngine.Random.Range(-1, -4);
        // The integer Range excludes the maximum, so x is a whole number from -6 to 3.
        float randomXCoord = UnityEngine.Random.Range(-6, 4);

        Vector3 RandomSpawn = new Vector3(randomXCoord, randomYCoord, 0);

        gameObject.transform.position = RandomSpawn;

        m_bPaused = false;
    }

    // Update is called once per frame
    void Update() {
    }

    public void OnGestureEvent(GestureEnum eGesture) {
        // The list must be non-empty here: InitHitList fills it, and the enemy is killed as soon
        // as it empties.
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
                    // Centres the remaining row with no offset at height 1.5: two symbols of width
                    // 1 go to -0.5 and 0.5.
                    obj.transform.localPosition = new Vector3((float)i * hitWidth - ((float)(listLength - 1) * hitWidth / 2.0f),
                                                                1.5f,
                                                                0.0f);
                }
            } else {
                KillEnemy();
            }
        }
    }

    public void NotifyOnHeal() {
        // While paused the heal request is dropped, not deferred.
        if (!m_bPaused) {
            GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            controller.OnHealEvent(this);
        }
    }

    public void InitHitList(int nDifficulty) {
        // Stored so later OnHeal calls draw from the same range of gestures.
        m_iDifficulty = nDifficulty;
        for (int i = 0; i < m_iHitLength; i++) {
            GameObject obj = Instantiate(m_HitSymbolPrefab);
            obj.transform.parent = this.gameObject.transform;
            HitSymbol hitSymbol = obj.GetComponent<HitSymbol>();
            hitSymbol.SetHitType(PickRandomHit());
            SpriteRenderer child = obj.GetComponent<SpriteRenderer>();
            float hitWidth = child.bounds.size.x;
            obj.transform.localPosition = new Vector3((float)i * hitWidth - ((float)(m_iHitLength-1) * hitWidth / 2.0f), 1.5f, 0.0f);
            m_HitList.Add(obj);
        }
    }

    public void NotifyOnDeath() {
        GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onDeathEvent(this);
    }

    public void NotifyOnKill() {
    }

    public void SetPauseEnabled(bool bPaused) {
        m_bPaused = bPaused;
    }

    public void OnHeal() {
        GameObject obj = Instantiate(m_HitSymbolPrefab);
        obj.transform.parent = this.gameObject.transform;
        HitSymbol hitSymbol = obj.GetComponent<HitSymbol>();
        hitSymbol.SetHitType(PickRandomHit());
        m_HitList.Add(obj);

        // Width is taken from the first symbol, so all symbols are treated as equal width; four
        // symbols of width 1 end at -1.5, -0.5, 0.5 and 1.5.
        SpriteRenderer child = m_HitList[0].GetComponent<SpriteRenderer>();
        float hitWidth = child.bounds.size.x;

        for (int i = 0; i < m_HitList.Count; i++) {
            GameObject hit = m_HitList[i];
            hit.transform.localPosition = new Vector3((float)i * hitWidth - ((float)(m_HitList.Count - 1) * hitWidth / 2.0f), 1.5f, 0.0f);
        }

    }

    public void KillEnemy() {
        NotifyOnDeath();
        // Smoke and spirit are spawned at the enemy's last position before it is removed.
        Instantiate(m_SmokePrefab, transform.position, Quaternion.identity);
        Instantiate(m_SpiritPrefab, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }

    private GestureEnum PickRandomHit() {
        // The default difficulty of 2 limits picks to HORIZONTAL or VERTICAL until InitHitList
        // sets another value.
        int index = m_Random.Next(Mathf.Min(m_iDifficulty, m_GestureList.Count));

        return m_GestureList[index];
    }
}
