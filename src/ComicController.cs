/*
 * Intro comic scene that opens PhaseSelect when OnIntroComplete is called or when the player skips
 * by button or Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ComicController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnSkipButtonClick();
        }
    }

    /// <summary>
    /// Unlike the skip path, this plays no button sound.
    /// </summary>
    public void OnIntroComplete()
    {
        SceneManager.LoadScene("PhaseSelect");
    }

    public void OnSkipButtonClick()
    {
        MusicManager music = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if (music != null)
        {
            music.PlayButtonPress();
        }
        SceneManager.LoadScene("PhaseSelect");
    }
}
