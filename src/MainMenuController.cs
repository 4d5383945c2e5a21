/*
 * Drives the main menu. On start it reads saved PlayerPrefs to decide whether the endless button
 * can be used and which audio icon to show. Its button handlers play a click through the
 * Music-tagged MusicManager when one exists, then load the next scene. The game mode is handed on
 * to that scene through PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public Sprite m_AudioOnSprite;
    public Sprite m_AudioOffSprite;
    public Image  m_AudioButtonImage;
    public Button m_EndlessButton;
    public GameObject m_SmokeCover;
    /// <summary>
    /// Tracks the sprite that is shown; InitAudio sets it from the saved mute preference and
    /// OnAudioClick flips it.
    /// </summary>
    private bool m_bAudioEnabled = true;
    // Start is called before the first frame update
    private void Start()
    {
        //endless mode stays disabled until it has been unlocked
        int nEndlessUnlocked = PlayerPrefs.GetInt("EndlessUnlocked", 0);
        // Only a stored 1 unlocks endless mode; a missing key reads as 0, which keeps the smoke
        // cover over the disabled button.
        if (nEndlessUnlocked == 1)
        {
            m_EndlessButton.interactable = true;
            m_SmokeCover.SetActive(false);
        }
        else
        {
            m_EndlessButton.interactable = false;
            m_SmokeCover.SetActive(true);
        }

        InitAudio();
    }

    // Update is called once per frame
    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))  //for momentary press of the back button
        {
            // Kills the running process outright rather than calling Application.Quit as
            // OnExitClick does.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
    private void InitAudio()
    {
        long muteState = PlayerPrefs.GetInt("MuteEnabled", 0);

        //default state
        if(muteState == 1) //muted audio
        {
            m_bAudioEnabled = false;
            m_AudioButtonImage.sprite = m_AudioOffSprite;
        }
        else
        {
            m_bAudioEnabled = true;
            m_AudioButtonImage.sprite = m_AudioOnSprite;
        }
    }

    /////BUTTON CLICK FUNCTIONS\\\\\\
    public void OnCampaignClick()
    {
        MusicManager Manager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();

        if (Manager != null)
        {
            Manager.PlayButtonPress();
        }

        SceneManager.LoadScene("PhaseSelect");
    }
    public void OnEndlessClick()
    {
        MusicManager Manager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();

        if (Manager != null)
        {
            Manager.PlayButtonPress();
        }

        // GameMode 1 is written for endless play, while the stage select's OnStageClick writes 0.
        PlayerPrefs.SetInt("GameMode", 1);
        PlayerPrefs.Save();
        SceneManager.LoadScene("main");
    }
    public void OnExitClick()
    {
        Application.Quit();
    }
    public void OnAudioClick()
    {
        MusicManager Manager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();

        // Without a MusicManager only the flag and the icon change, because the preference is
        // saved only inside MusicManager.SetMute.
        if (m_bAudioEnabled)
        {
            m_bAudioEnabled = false;
            m_AudioButtonImage.sprite = m_AudioOffSprite;

            if (Manager != null)
            {
                Manager.SetMute(true);
            }
        }
        else
        {
            m_bAudioEnabled = true;
            m_AudioButtonImage.sprite = m_AudioOnSprite;

            if (Manager != null)
            {
                Manager.SetMute(false);
            }
        }
    }
}
