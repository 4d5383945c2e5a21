/*
 * Runs a boss whose attack fires one laser per hit symbol. StartAttack deals five distinct
 * gestures and turns every laser on, each matching gesture clears its symbol and laser, and
 * OnAttack kills the player if the laser for that arm is still on. Clearing all five costs one of
 * four health and shows the next crack, until the death trigger plays and OnDeathComplete removes
 * the enemy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class KingStarEnemy : MonoBehaviour, IEnemy {

    public List<SpriteRenderer> m_LaserList;
    public List<HitSymbol> m_HitList;
    public List<SpriteRenderer> m_CrackList;

    public ParticleSystem m_DeathExplosion;

    private Animator m_Animator;
    private bool m_bPaused;
    private int m_nDifficulty = 7;
    private int m_nHealth = 4;
    private int m_nHitLength = 5;
    private int m_nHitsRemaining = 5;
    private System.Random m_Random = new System.Random();
    private List<GestureEnum> m_GestureList = new List<GestureEnum> {
        GestureEnum.HORIZONTAL, GestureEnum.VERTICAL,
        GestureEnum.WEDGE, GestureEnum.LESS_THAN,
        GestureEnum.GREATER_THAN, GestureEnum.U,
        GestureEnum.Z
    };
    // Use this for initialization
    void Start() {
        m_Animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {
        // transform.rotation is world rotation, so this keeps every symbol upright however the
        // parent turns.
        foreach (HitSymbol symbol in m_HitList) {
            symbol.transform.rotation = Quaternion.identity;
        }
    }

    public void InitHitList(int nDifficulty) {
        // Shuffles indexes 0 to 5 of the gesture list and takes the first five, so symbols never
        // repeat; m_HitList must hold at least five entries.
        var randomNumbers = Enumerable.Range(0, 6).OrderBy(r => m_Random.Next());

        int[] arrNums = randomNumbers.ToArray();
        for (int i = 0; i < m_nHitLength; ++i) {
            m_HitList[i].SetHitType(m_GestureList[arrNums[i]]);
        }
        m_nHitsRemaining = m_nHitLength;
    }

    public void KillEnemy() {
        NotifyOnDeath();
        Destroy(this.gameObject);
    }

    public void NotifyOnDeath() {
        GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onDeathEvent(this);
    }

    public void NotifyOnKill() {
        GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onKillEvent(this);
    }

    public void OnGestureEvent(GestureEnum eGesture) {
        // Because symbols are distinct, at most one index matches; a gesture that matches none
        // does nothing.
        if (m_nHitsRemaining > 0) {
            for (int i = 0; i < m_nHitLength; ++i) {
                if (eGesture == m_HitList[i].GetHitType()) {
                    m_HitList[i].SetHitType(GestureEnum.UNKNOWN);
                    m_LaserList[i].enabled = false;
                    --m_nHitsRemaining;
                }
            }
            if (m_nHitsRemaining <= 0) {
                m_nHealth--;
                if (m_nHealth > 0) {
                    MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
                    if(musicManager != null) {
                        musicManager.PlayEnemyDeath();
                    }
                    // 3 minus health picks the crack: health 3 shows crack 0, 2 shows 1 and 1
                    // shows 2, so m_CrackList needs three entries.
                    m_CrackList[3 - m_nHealth].enabled = true;
                    m_Animator.SetTrigger("KingStarHurt");
                } else {
                    m_Animator.SetTrigger("KingStarDeath");
                }
            }
        }
    }

    public void OnHeal() {

    }

    public void SetPauseEnabled(bool bPaused) {
        m_bPaused = bPaused;
    }

    public void StartAttack() {
        InitHitList(m_nDifficulty);
        foreach (SpriteRenderer spriteRenderer in m_LaserList) {
            spriteRenderer.enabled = true;
        }

        // Lower health attacks faster: health 4 gives 1.5, 3 gives 2.0, 2 gives 2.5 and 1 gives
        // 3.0; the 2f keeps the division in floats.
        m_Animator.SetFloat("AttackSpeed", 3.5f - m_nHealth / 2f);
        m_Animator.SetTrigger("KingStarAttack");
    }

    public void OnAttack(int armIndex) {
        // A laser is disabled when its symbol is cleared, so only arms whose symbol is still
        // showing can kill.
        if (m_LaserList[armIndex].enabled) {
            NotifyOnKill();
        }
    }

    public void StartExplosion() {
        m_DeathExplosion.Play();
    }

    public void OnDeathComplete() {
        KillEnemy();
    }

    private GestureEnum PickRandomHit() {
        int nRand = m_Random.Next(Mathf.Min(m_nDifficulty, m_GestureList.Count));

        return m_GestureList[nRand];
    }
}
