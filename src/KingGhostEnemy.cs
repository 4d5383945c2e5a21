/*
 * Runs a shell-game boss. Three ghost sprites are shuffled by a random series of swaps, then three
 * distinct gestures appear over the slots, and the player must draw the one above the slot now
 * holding the sprite named "KingGhost". OnEntranceComplete and OnHurtComplete set the reveal
 * trigger. OnRevealComplete builds the swap list, each DoNextSwap call performs one swap, and the
 * call that finds the list empty shows the choices. m_nHealth carries across rounds, and lower
 * health makes each new swap list longer and faster.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class KingGhostEnemy : MonoBehaviour, IEnemy {

    public enum SwapEnum {
        LEFT,
        RIGHT,
        OUTER,
    }

    public SpriteRenderer m_GhostLeft;
    public SpriteRenderer m_GhostCenter;
    public SpriteRenderer m_GhostRight;

    public HitSymbol m_HitLeft;
    public HitSymbol m_HitCenter;
    public HitSymbol m_HitRight;

    private int m_nDifficulty = 7;
    private int m_nHealth = 3;
    private int m_nHitLength = 5;
    private bool m_bPaused;
    private bool m_bChoicePhase;

    private Animator m_Animator;
    private System.Random m_Random = new System.Random();

    private List<GestureEnum> m_GestureList = new List<GestureEnum> {
        GestureEnum.HORIZONTAL, GestureEnum.VERTICAL,
        GestureEnum.WEDGE, GestureEnum.LESS_THAN,
        GestureEnum.GREATER_THAN, GestureEnum.U,
        GestureEnum.Z
    };
    private List<SwapEnum> m_SwapList = new List<SwapEnum>();

    // Use this for initialization
    void Start() {
        m_Animator = GetComponent<Animator>();
        m_Animator.SetFloat("SwapSpeed", 2f);
        m_bChoicePhase = false;
    }

    // Update is called once per frame
    void Update() {

    }

    private void CreateSwapList() {
        // Lower health means more swaps: 3 health gives 7 swaps, 2 gives 8 and 1 gives 9.
        int nSwapLength = 10 - m_nHealth;
        // SwapSpeed is 4 divided by health, so 3 gives about 1.33, 2 gives 2 and 1 gives 4; the
        // guard skips the division once health reaches zero.
        if (m_nHealth != 0) {
            m_Animator.SetFloat("SwapSpeed", 4f / (1f * m_nHealth));
        }
        m_SwapList.Clear();
        for (int i = 0; i < nSwapLength; ++i) {
            // Next(3) yields 0, 1 or 2, one of the three swap kinds with equal chance, and repeats
            // are allowed.
            SwapEnum eRandomSwap = (SwapEnum)m_Random.Next(3);

            m_SwapList.Add(eRandomSwap);
        }
    }

    private void ShowHitChoices() {
        // Shuffles 0 to 5 and takes the first three, so the three slots always get different
        // gesture values and any gesture matches at most one slot in OnGestureEvent.
        var randomNumbers = Enumerable.Range(0, 6).OrderBy(r => m_Random.Next());

        int[] arrNums = randomNumbers.ToArray();

        m_HitLeft.SetHitType((GestureEnum) arrNums[0]);
        m_HitCenter.SetHitType((GestureEnum) arrNums[1]);
        m_HitRight.SetHitType((GestureEnum) arrNums[2]);

        m_bChoicePhase = true;
    }

    public void InitHitList(int nDifficulty) {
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
        if (m_bChoicePhase) {

            // The correct slot is found by sprite name because DoNextSwap moves sprites between
            // fixed renderers rather than moving the renderers; a gesture that matches no slot
            // changes nothing.
            if (m_HitLeft.GetHitType() == eGesture) {
                if (m_GhostLeft.sprite.name == "KingGhost") {
                    OnCorrectChoice();
                } else {
                    OnWrongChoice();
                }
            } else if (m_HitCenter.GetHitType() == eGesture) {
                if (m_GhostCenter.sprite.name == "KingGhost") {
                    OnCorrectChoice();
                } else {
                    OnWrongChoice();
                }
            } else if (m_HitRight.GetHitType() == eGesture) {
                if (m_GhostRight.sprite.name == "KingGhost") {
                    OnCorrectChoice();
                } else {
                    OnWrongChoice();
                }
            }
        }
    }

    public void OnHeal() {

    }

    public void SetPauseEnabled(bool bPaused) {
        m_bPaused = bPaused;
    }

    public void OnEntranceComplete() {
        m_Animator.SetTrigger("KingGhostReveal");
    }

    public void OnRevealComplete() {
        CreateSwapList();

        DoNextSwap();
    }

    public void OnHurtComplete() {
        m_Animator.SetTrigger("KingGhostReveal");
    }

    public void OnCorrectChoice() {
        m_bChoicePhase = false;
        // Health falls before the trigger is chosen, so the third correct pick from full health (3
        // to 0) plays the death trigger instead of the hurt one.
        m_nHealth--;
        m_HitLeft.SetHitType(GestureEnum.UNKNOWN);
        m_HitCenter.SetHitType(GestureEnum.UNKNOWN);
        m_HitRight.SetHitType(GestureEnum.UNKNOWN);
        // The music manager is optional: with no object tagged "Music" the sound is simply
        // skipped.
        MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if(musicManager != null) {
            musicManager.PlayEnemyDeath();
        }
        if (m_nHealth <= 0) {
            m_Animator.SetTrigger("KingGhostDeath");
        } else {
            
            m_Animator.SetTrigger("KingGhostHurt");
        }
    }

    public void OnWrongChoice() {
        m_bChoicePhase = false;
        m_HitLeft.SetHitType(GestureEnum.UNKNOWN);
        m_HitCenter.SetHitType(GestureEnum.UNKNOWN);
        m_HitRight.SetHitType(GestureEnum.UNKNOWN);
        m_Animator.SetTrigger("KingGhostAttack");
    }

    public void DoNextSwap() {
        // Each call consumes the front entry, sets that swap's animator trigger and at once
        // exchanges the two sprites, so the sprite data already shows the final layout while the
        // animation plays.
        if (m_SwapList.Count > 0) {
            Sprite tempSprite;
            switch (m_SwapList[0]) {
                case SwapEnum.LEFT:
                    m_Animator.SetTrigger("KingGhostLeftSwap");
                    tempSprite = m_GhostLeft.sprite;
                    m_GhostLeft.sprite = m_GhostCenter.sprite;
                    m_GhostCenter.sprite = tempSprite;
                    break;
                case SwapEnum.RIGHT:
                    m_Animator.SetTrigger("KingGhostRightSwap");
                    tempSprite = m_GhostRight.sprite;
                    m_GhostRight.sprite = m_GhostCenter.sprite;
                    m_GhostCenter.sprite = tempSprite;
                    break;
                case SwapEnum.OUTER:
                    m_Animator.SetTrigger("KingGhostOuterSwap");
                    tempSprite = m_GhostRight.sprite;
                    m_GhostRight.sprite = m_GhostLeft.sprite;
                    m_GhostLeft.sprite = tempSprite;
                    break;
            }
            m_SwapList.RemoveAt(0);
        } else {
            ShowHitChoices();
        }
    }
}
