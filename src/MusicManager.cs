/*
 * Keeps one audio player alive across scenes: the first instance survives scene loads and any
 * later copy destroys itself. On each scene load it plays the theme clip for the main scene and
 * the menu clip for every other scene. Mute is saved to PlayerPrefs and applied as the source
 * volume, and a flag also suppresses the one-shot sound effects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    public AudioClip m_ThemeSong;
    public AudioClip m_MenuSong;
    public AudioClip m_ButtonPress;
    public AudioClip m_EnemyDeath;

    /// <summary>
    /// The first Awake sets this, and each later instance compares itself against it and removes
    /// itself.
    /// </summary>
    static MusicManager m_Instance = null;
    private bool m_bMute = false;

    public static MusicManager GetInstance()
    {
        return m_Instance;
    }
    private void Awake()
    {
        if (m_Instance != null && m_Instance != this)
        {
            Destroy(this.gameObject);
            // Returning here stops the duplicate from subscribing to sceneLoaded, so only the kept
            // instance switches music.
            return;
        }
        else
        {
            m_Instance = this;
        }

        DontDestroyOnLoad(this.gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // Start is called before the first frame update
    void Start()
    {
        long muteState = PlayerPrefs.GetInt("MuteEnabled", 0);

        //default state
        if (muteState == 1) //muted audio
        {
            SetMute(true);
        }
        else
        {
            SetMute(false);
        }
}

// Update is called once per frame
    void Update()
    {
        
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SetBackgroundMusic(scene);
    }

    void SetBackgroundMusic(Scene scene)
    {
        AudioSource source = m_Instance.GetComponent<AudioSource>();

        if (scene.name == "main")
        {
            // The clip is switched only when it differs, so moving between menu scenes keeps the
            // menu song playing without restarting it.
            if (source.clip != m_ThemeSong)
            {
                source.clip = m_ThemeSong;
                source.Play();
            }
        }
        else
        {
            if (source.clip != m_MenuSong)
            {
                source.clip = m_MenuSong;
                source.Play();
            }
        }
    }
    public void SetMute(bool bMute)
    {
        if(bMute)
        {
            m_bMute = true;
            AudioSource source = m_Instance.GetComponent<AudioSource>();
            // Volume 0 silences the music but leaves it playing, so unmuting carries on from its
            // current position.
            source.volume = 0;
            PlayerPrefs.SetInt("MuteEnabled", 1);
        }
        else
        {
            m_bMute = false;
            AudioSource source = m_Instance.GetComponent<AudioSource>();
            source.volume = 1;
            PlayerPrefs.SetInt("MuteEnabled", 0);
        }

        PlayerPrefs.Save();
    }

    public void PlayButtonPress()
    {
        if (!m_bMute)
        {
            AudioSource source = m_Instance.GetComponent<AudioSource>();
            // The 0.3 volume scale plays the click quieter than the source's own volume.
            source.PlayOneShot(m_ButtonPress, 0.3f);
        }
    }
    public void PlayEnemyDeath()
    {
        if (!m_bMute)
        {
            AudioSource source = m_Instance.GetComponent<AudioSource>();
            source.PlayOneShot(m_EnemyDeath, 0.3f);
        }
    }
}
