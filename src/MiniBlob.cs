/*
 * Drives a small enemy that is launched by a random impulse at Start and carries three gesture
 * symbols as children. Gestures clear symbols from the right end only, and the remaining ones are
 * recentred. Emptying the list does not destroy the blob here; GetHitListCount exposes the count,
 * and KillEnemy leaves smoke and a spirit without notifying the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniBlob : MonoBehaviour, IEnemy {

    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;

    private List<GameObject> m_HitList = new List<GameObject>();
    private int m_nDifficulty = 7;
    private int m_nHitLength = 3;
    private float m_dTimeToEnd = 1.0f;
    private float m_dStartTime;
    private System.Random m_Random = new System.Random();
    private bool m_bPaused;
    private float m_dPauseStartTime;
    private bool m_bIsDeploying;
    private bool m_bIsRegrouping;

    private List<GestureEnum> m_GestureList = new List<GestureEnum> {
        GestureEnum.HORIZONTAL, GestureEnum.VERTICAL,
        GestureEnum.WEDGE, GestureEnum.LESS_THAN,
        GestureEnum.GREATER_THAN, GestureEnum.U,
        GestureEnum.Z
    };

    // Use this for initialization
    void Start() {
        // The integer overload of Random.Range excludes its maximum, so the upward impulse is 8 to
        // 19 and the sideways one is -10 to 9.
        float fForceUp = UnityEngine.Random.Range(8, 20);
        float fForceLeftRight = UnityEngine.Random.Range(-10, 10);

        Vector2 force = new Vector2(fForceLeftRight, fForceUp);
        this.GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
    }

    // Update is called once per frame
    void Update() {
        if (m_HitList.Count > 0) {
            for (int i = 0; i < m_HitList.Count; i++) {
                // Resetting world rotation keeps the symbols upright however the blob rotates.
                m_HitList[i].gameObject.transform.rotation = Quaternion.identity;
            }
        }
    }

    public void InitHitList(int nDifficulty) {
        m_nDifficulty = nDifficulty;
        for (int i = 0; i < m_nHitLength; i++) {
            GameObject obj = Instantiate(m_HitSymbolPrefab);
            obj.transform.parent = this.gameObject.transform;
            HitSymbol hitSymbol = obj.GetComponent<HitSymbol>();
            hitSymbol.SetHitType(PickRandomHit());
            SpriteRenderer child = obj.GetComponent<SpriteRenderer>();
            float hitWidth = child.bounds.size.x;
            // Centres the row on the blob, then shifts it 0.3 left: three symbols of width 1 sit
            // at x = -1.3, -0.3 and 0.7, at height 1.
            obj.transform.localPosition = new Vector3((float)i * hitWidth - ((float)(m_nHitLength - 1) * hitWidth / 2.0f) - .3f, 1.0f, 0.0f);
            m_HitList.Add(obj);
        }
    }

    public void OnGestureEvent(GestureEnum eGesture) {
        if (m_HitList.Count > 0) {
            // Only the last, rightmost symbol can be matched, so the row must be cleared from
            // right to left.
            int iLast = m_HitList.Count - 1;

            GestureEnum eLast = m_HitList[iLast].GetComponent<HitSymbol>().GetHitType();

            if (eGesture == eLast) {
                Destroy(m_HitList[iLast]);
                m_HitList.RemoveAt(iLast);

                if (m_HitList.Count > 0) {
                    SpriteRenderer child = m_HitList[0].GetComponent<SpriteRenderer>();
                    float hitWidth = child.bounds.size.x;

                    int listLength = m_HitList.Count;
                    for (int i = 0; i < m_HitList.Count; i++) {
                        GameObject hit = m_HitList[i];
                        // Same centring as InitHitList with the new count: two symbols of width 1
                        // go to -0.8 and 0.2.
                        hit.transform.localPosition = new Vector3((float)i * hitWidth - ((float)(listLength - 1) * hitWidth / 2.0f) - .3f, 1.0f, 0.0f);
                    }
                }
            }
        }
    }

    public int GetHitListCount() {
        return m_HitList.Count;
    }

    public void NotifyOnDeath() {
    }

    public void NotifyOnKill() {
    }

    public void SetPauseEnabled(bool bPaused) {
        m_bPaused = bPaused;
    }

    public void OnHeal() {

    }

    public void KillEnemy() {
        Instantiate(m_SmokePrefab, transform.position, Quaternion.identity);
        Instantiate(m_SpiritPrefab, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }

    public void ClearHitList() {
        // Walking backwards means each RemoveAt leaves the indexes still to visit unchanged.
        for (int i = m_HitList.Count - 1; i >= 0; --i) {
            Destroy(m_HitList[i]);
            m_HitList.RemoveAt(i);
        }
    }

    private GestureEnum PickRandomHit() {
        // Difficulty caps the choice to the first entries of the list: difficulty 2 gives
        // HORIZONTAL or VERTICAL, and 7 or more allows all seven.
        int index = m_Random.Next(Mathf.Min(m_nDifficulty, m_GestureList.Count));

        return m_GestureList[index];
    }
}
