/*
 * A scripted tutorial enemy. It shows a row of gesture symbols and removes the rightmost one each
 * time the player draws the matching gesture. At each step it advances the instruction text and
 * animator triggers. Clearing the last symbol hides the blob, spawns smoke and a spirit, and
 * starts the sack entrance, which ends by dropping a bomb power-up. Gestures do nothing until
 * OnEntranceComplete has built the symbol list. KillEnemy saves the tutorial-complete flag and
 * reports the death to the GameController.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialEnemy : MonoBehaviour, IEnemy {

    public GameObject m_HitSymbolPrefab;
    public GameObject m_SmokePrefab;
    public GameObject m_SpiritPrefab;
    public GameObject m_BlobBody;
    public GameObject m_BlobFace;
    public GameObject m_Sack;
    public PowerUp m_BombPrefab;
    public Text m_HowToPlayText;
    public Text m_InstructionText;

    private List<GameObject> m_HitList = new List<GameObject>();
    private float m_dStartTime;
    /// <summary>
    /// Sets how many symbols InitHitList builds; it indexes m_GestureList by position, so this
    /// cannot exceed that list's seven entries.
    /// </summary>
    private int m_iHitLength = 3;
    private Animator m_Animator;
    private bool m_bPaused;
    private float m_dPauseStartTime;
    private System.Random m_Random = new System.Random();

    private List<GestureEnum> m_GestureList;

    /// <summary>
    /// Fixes the symbol order; with a length of three, only HORIZONTAL, VERTICAL and WEDGE appear,
    /// from left to right.
    /// </summary>
    public TutorialEnemy()
    {
        List<GestureEnum> list = new List<GestureEnum>();
        list.Add(GestureEnum.HORIZONTAL);
        list.Add(GestureEnum.VERTICAL);
        list.Add(GestureEnum.WEDGE);
        list.Add(GestureEnum.LESS_THAN);
        list.Add(GestureEnum.GREATER_THAN);
        list.Add(GestureEnum.U);
        list.Add(GestureEnum.Z);
        m_GestureList = list;
    }

    // Use this for initialization
    void Start()
    {
        m_Animator = GetComponent<Animator>();
        m_dStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnGestureEvent(GestureEnum eGesture)
    {
        // Gestures arriving before the list is built, or after it empties, are ignored.
        if (m_HitList.Count > 0)
        {
            // The last entry is the rightmost symbol, so symbols must be matched from right to
            // left; a wrong gesture changes nothing.
            int index = m_HitList.Count - 1;
            GestureEnum eGestureOnSymbol = m_HitList[index].GetComponent<HitSymbol>().GetHitType();
            if (eGesture == eGestureOnSymbol)
            {
                Destroy(m_HitList[index]);
                m_HitList.RemoveAt(index);

                if (m_HitList.Count > 0)
                {
                    // Re-centres the remaining symbols using the first one's width. With two
                    // symbols of width 1, they land at x = -0.5 and 0.5.
                    float fWidth = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
                    int length = m_HitList.Count;
                    for (int i = 0; i < m_HitList.Count; ++i)
                    {
                        GameObject currentSymbol = m_HitList[i];
                        currentSymbol.transform.localPosition = new Vector3((i * fWidth) - (((length - 1) * fWidth) / 2), 1.5f, 0f);
                    }

                    // The remaining count selects the next tutorial step.
                    if (m_HitList.Count == 2)
                    {
                        m_InstructionText.text = "Keep drawing the next shape to vanquish the monster";
                        m_Animator.SetTrigger("Instruction2");
                    }
                    else if (m_HitList.Count == 1)
                    {
                        m_InstructionText.text = "Keep drawing the next shape to vanquish the monster";
                        m_Animator.SetTrigger("Instruction3");
                    }
                }
                else
                {
                    // The last symbol is gone, so the blob is replaced by effects and the sack
                    // sequence begins.
                    Instantiate(m_SmokePrefab, transform.position, Quaternion.identity);
                    Instantiate(m_SpiritPrefab, transform.position, Quaternion.identity);
                    m_BlobBody.SetActive(false);
                    m_BlobFace.SetActive(false);
                    m_InstructionText.text = string.Empty;
                    m_Animator.SetTrigger("SackEntrance");
                }
            }
        }
    }

    /// <summary>
    /// nDifficulty is not read; each call appends m_iHitLength more symbols to m_HitList.
    /// </summary>
    public void InitHitList(int nDifficulty)
    {
        for (int i = 0; i < m_iHitLength; ++i)
        {
            GameObject symbol = Instantiate(m_HitSymbolPrefab);
            symbol.transform.parent = gameObject.transform;
            HitSymbol hit = symbol.GetComponent<HitSymbol>();
            hit.SetHitType(m_GestureList[i]);

            float fWidth = symbol.GetComponent<SpriteRenderer>().bounds.size.x;
            // Spreads the symbols evenly around the parent. With width 1 and three symbols, they
            // sit at x = -1, 0 and 1, at height 1.5.
            symbol.transform.localPosition = new Vector3((i * fWidth) - (((m_iHitLength - 1) * fWidth) / 2), 1.5f, 0f);
            m_HitList.Add(symbol);
        }
    }

    public void NotifyOnDeath()
    {
        // Looks the controller up by tag on every call; if no object has that tag, the chained
        // GetComponent call fails.
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameController.onDeathEvent(this);
    }

    public void NotifyOnKill()
    {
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
            // Shifts the start time forward by the paused span. A start at 10, paused at 20 and
            // resumed at 25, becomes 15.
            m_dStartTime = m_dStartTime + Time.time - m_dPauseStartTime;
        }
    }

    public void OnHeal()
    {
    }

    public void KillEnemy()
    {
        // The completion flag is written and saved before notifying the controller and destroying
        // this object.
        PlayerPrefs.SetInt("TutorialComplete", 1);
        PlayerPrefs.Save();
        NotifyOnDeath();
        Destroy(gameObject);
    }

    public void OnEntranceComplete()
    {
        InitHitList(3);
        m_HowToPlayText.text = "How To Play:";
        m_InstructionText.text = "Draw the rightmost shape";
        m_Animator.SetTrigger("Instruction1");
    }

    public void OnSackEntranceComplete()
    {
        m_InstructionText.text = "Bags drop items\nTap on an item to use it";
        m_Animator.SetTrigger("Instruction4");
        Instantiate(m_SmokePrefab, m_Sack.transform.position, Quaternion.identity);
        Instantiate(m_SpiritPrefab, m_Sack.transform.position, Quaternion.identity);
        // The bomb spawns at the sack, and its type is set explicitly after it is instantiated.
        PowerUp powerup = Instantiate(m_BombPrefab, m_Sack.transform.position, Quaternion.identity);
        powerup.SetPowerUpType(PowerUpEnum.BOMB);
    }
}
