/*
 * Campaign end screen: it stores an unlock flag in PlayerPrefs on start and returns to MainMenu on
 * a click or Escape, playing a button sound when a "Music" tagged object exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CampaignEndController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Unlock Endless Mode
        PlayerPrefs.SetInt("EndlessUnlocked", 1);
        // Writes the flag to disk now rather than waiting for a later save.
        PlayerPrefs.Save();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnMainMenuClick();
        }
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
