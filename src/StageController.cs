/*
 * Shows the stage picker. On start, stages two to four are each unlocked or locked from their own
 * saved flag, and stage one is left as set up in the scene. The button handlers play a click
 * through the Music-tagged MusicManager when one is present, then load a scene. Choosing a stage
 * passes the chosen phase and the game mode to the main scene through PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StageController : MonoBehaviour
{
    public Button m_IntroButton;
    public Button m_Stage1Button;
    public Button m_Stage2Button;
    public Button m_Stage3Button;
    public Button m_Stage4Button;
    public Image  m_Stage2Lock;
    public Image m_Stage3Lock;
    public Image m_Stage4Lock;
    // Start is called before the first frame update
    void Start()
    {
        //if stage is unlocked enable the button and disable the lock image
        //otherwise button is disabled and lock is shown
        //keep stage 1 always unlocked
        int nState = PlayerPrefs.GetInt("Stage2Unlocked", 0);
        // Only a stored 1 unlocks the stage; the default 0 disables the button, labels it LOCKED
        // and shows the lock image.
        if (nState == 1)
        {
            m_Stage2Button.interactable = true;
            // The label is the first Text found under the button, so each stage button needs a
            // child Text or this line throws.
            m_Stage2Button.GetComponentInChildren<Text>().text = "Stage 2";
            m_Stage2Lock.enabled = false;
        }
        else
        {
            m_Stage2Button.interactable = false;
            m_Stage2Button.GetComponentInChildren<Text>().text = "LOCKED";
            m_Stage2Lock.enabled = true;
        }

        // Stage three is checked on its own flag, so it can show as unlocked even while stage two
        // shows as locked.
        nState = PlayerPrefs.GetInt("Stage3Unlocked", 0);
        if (nState == 1)
        {
            m_Stage3Button.interactable = true;
            m_Stage3Button.GetComponentInChildren<Text>().text = "Stage 3";
            m_Stage3Lock.enabled = false;
        }
        else
        {
            m_Stage3Button.interactable = false;
            m_Stage3Button.GetComponentInChildren<Text>().text = "LOCKED";
            m_Stage3Lock.enabled = true;
        }

        nState = PlayerPrefs.GetInt("Stage4Unlocked", 0);
        if (nState == 1)
        {
            m_Stage4Button.interactable = true;
            m_Stage4Button.GetComponentInChildren<Text>().text = "Stage 4";
            m_Stage4Lock.enabled = false;
        }
        else
        {
            m_Stage4Button.interactable = false;
            m_Stage4Button.GetComponentInChildren<Text>().text = "LOCKED";
            m_Stage4Lock.enabled = true;
        }



    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))  //for momentary press of the back button
        {
            // Escape is routed through OnBackClick, so the back key also plays the click and
            // returns to the main menu.
            OnBackClick();
        }
    }

    public void OnStageClick(int phase)
    {
        MusicManager Manager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();

        if (Manager != null)
        {
            Manager.PlayButtonPress();
        }

        // The phase is stored as given, with no range check, and GameMode 0 sets it apart from the
        // 1 written by the main menu's endless button.
        PlayerPrefs.SetInt("StartPhase", phase);
        PlayerPrefs.SetInt("GameMode", 0);
        PlayerPrefs.Save();
        SceneManager.LoadScene("main");
    }

    public void OnBackClick()
    {
        MusicManager Manager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();

        if (Manager != null)
        {
            Manager.PlayButtonPress();
        }
        SceneManager.LoadScene("MainMenu");
    }

    public void OnIntroClick()
    {
        MusicManager Manager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();

        if (Manager != null)
        {
            Manager.PlayButtonPress();
        }
        SceneManager.LoadScene("Introduction");
    }
}
