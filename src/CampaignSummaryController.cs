/*
 * Campaign summary screen: it reads the last phase and kill count from PlayerPrefs, derives the
 * level and a progress fraction, and eases the bar toward it over 3 seconds. Buttons reload "main"
 * or open PhaseSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class CampaignSummaryController : MonoBehaviour
{
    public Image m_LevelProgressBar;
    public Text m_LevelText;

    private long m_nEnemiesKilled;
    private long m_nLastPhase;
    private long m_nLevel;
    private long m_nRound;
    private float m_dLevelProgress;

    private float m_dStartTime;
    private float m_dProgressDuration = 3.0f;

    // Use this for initialization
    void Start()
    {
        m_nEnemiesKilled = PlayerPrefs.GetInt("EnemiesKilled", 0);
        m_nLastPhase = PlayerPrefs.GetInt("LastPhase", 0);
        // Phases come in threes: LastPhase 5 gives level 2 and round 1, the second round of that
        // level.
        m_nLevel = (m_nLastPhase - 1) / 3 + 1;
        m_LevelText.text = "Level " + m_nLevel;
        m_nRound = (m_nLastPhase - 1) % 3;
        if (m_nRound == 2)
        {
            // The third round shows a fixed 0.8.
            m_dLevelProgress = 4f / 5f;
        }
        else
        {
            // Each finished round adds a third, plus kills out of 20 scaled to a third. Round 1
            // with 10 kills gives 1/3 + 0.5/3 = 0.5.
            m_dLevelProgress = ((float)m_nRound) / 3f + ((float)m_nEnemiesKilled / 20f) / 3f;
        }
        m_dStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape acts as retry.
            OnRetryButtonClick();
        }

        float t = (Time.time - m_dStartTime) / m_dProgressDuration;
        // After the duration, the bar is no longer updated.
        if (t <= 1.0f)
        {
            m_LevelProgressBar.fillAmount = Mathf.SmoothStep(0.0f, m_dLevelProgress, t);
        }
    }

    public void OnRetryButtonClick()
    {
        MusicManager music = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if (music != null)
        {
            music.PlayButtonPress();
        }
        SceneManager.LoadScene("main");
    }

    public void OnSelectButtonClick()
    {
        MusicManager music = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if (music != null)
        {
            music.PlayButtonPress();
        }
        SceneManager.LoadScene("PhaseSelect");
    }
}
