/*
 * End-of-run screen for endless mode: it reads score, best score, last phase and kills from
 * PlayerPrefs, saves a new best when it is beaten, and fills four labels. Retry reloads "main",
 * menu opens MainMenu, and Escape retries.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndlessSummaryController : MonoBehaviour
{
    public Text m_ScoreText;
    public Text m_HighScoreText;
    public Text m_LevelText;
    public Text m_EnemiesKilledText;

    private int m_nScore;
    private int m_nHighScore;
    private int m_nLastPhase;
    private int m_nEnemiesKilled;

    // Use this for initialization
    void Start()
    {
        m_nScore = PlayerPrefs.GetInt("EndlessScore", 0);
        m_nHighScore = PlayerPrefs.GetInt("EndlessHighScore", 0);
        // Defaults to 1, so with nothing stored the screen shows 0 rounds completed.
        m_nLastPhase = PlayerPrefs.GetInt("EndlessLastPhase", 1);
        m_nEnemiesKilled = PlayerPrefs.GetInt("EndlessEnemiesKilled", 0);

        // A strictly greater score is needed. The local best is updated too, so the label shows
        // the new record.
        if (m_nScore > m_nHighScore)
        {
            PlayerPrefs.SetInt("EndlessHighScore", m_nScore);
            PlayerPrefs.Save();
            m_nHighScore = m_nScore;
        }

        m_ScoreText.text = "Score: " + m_nScore.ToString();
        m_HighScoreText.text = "High Score: " + m_nHighScore.ToString();
        // A stored value of 4 shows "Rounds Completed: 3".
        m_LevelText.text = "Rounds Completed: " + (m_nLastPhase - 1).ToString();
        m_EnemiesKilledText.text = "Enemies Killed: " + m_nEnemiesKilled.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnRetryButtonClick();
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

    public void OnMainMenuClick()
    {
        MusicManager music = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if (music != null)
        {
            music.PlayButtonPress();
        }
        SceneManager.LoadScene("MainMenu");
    }
}
