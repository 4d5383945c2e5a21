/*
 * Drives the wave-completion popup. Setters fill the three labels, the two popup methods fire
 * Animator triggers, OnPopupComplete reports the finished wave to the GameController, and
 * SetFireworksEnabled plays or stops both particle systems.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class CompletionUI : MonoBehaviour {

    public Text m_BonusText;
    public Text m_CompleteText;
    public Text m_RoundStartText;
    public ParticleSystem m_Fireworks1;
    public ParticleSystem m_Fireworks2;

    private Animator m_Animator;

	// Use this for initialization
	void Start () {
        // The trigger methods rely on Start having run.
        m_Animator = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetCompleteText(string sText)
    {
        m_CompleteText.text = sText;
    }

    public void SetRoundStartText(string sText)
    {
        m_RoundStartText.text = sText;
    }

    public void SetBonusText(string sText)
    {
        m_BonusText.text = sText;
    }

    public void PopupText()
    {
        m_Animator.SetTrigger("ShowText");
    }

    public void StageCompletePopupText()
    {
        m_Animator.SetTrigger("ShowWaveCompleteText");
    }

    public void OnPopupComplete()
    {
        GameController gamecontroller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gamecontroller.OnWaveComplete();
    }

    /// <summary>
    /// Only 1 plays the fireworks; any other value stops them.
    /// </summary>
    public void SetFireworksEnabled(int nEnabled)
    {
        if (nEnabled == 1)
        {
            m_Fireworks1.Play();
            m_Fireworks2.Play();
        }
        else
        {
            m_Fireworks1.Stop();
            m_Fireworks2.Stop();
        }
    }
}
