/*
 * Runs one play session in either campaign or endless mode. Start reads the saved mode and
 * starting phase from PlayerPrefs, and PickNextPhase turns the phase number into an enemy mix, a
 * wave size and a hit difficulty. Each frame, Update spawns enemies into m_EnemyList within a
 * growing on-screen cap, notices when a wave is cleared and shows completion text, and ends the
 * time power-up. Enemies and power-ups call the public handlers, which update the list, score and
 * progress bar. After a cleared wave, spawning resumes only once OnWaveComplete runs, and a player
 * death saves results and loads a summary scene after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// The numeric values index m_EnemyPrefabs, so the prefab list must be ordered to match this
	/// enum.
	/// </summary>
	public enum EnemyEnum { BLOB = 0, STAR = 1, GHOST = 2, PEACH = 3, DRAGON = 4, SACK = 5, KING_BLOB = 6,  KING_STAR = 7, KING_GHOST = 8, TUTORIAL = 9};
	/// <summary>
	/// Every phase except TUTORIAL and BOSS has a spawn table in RandomPhaseEnemy. Each phase also
	/// picks a camera background in PickNextPhase.
	/// </summary>
	public enum PhaseEnum { NORMAL = 0, STARRY_NIGHT = 1, BLOSSOM = 2, HAUNTED_NIGHT = 3, BOSS = 4, KING_BLOB = 5, KING_STAR = 6, KING_GHOST = 7, TUTORIAL = 8};
	public enum ModeEnum { CAMPAIGN = 0, ENDLESS = 1 };

    /// <summary>
    /// Indexed by (int)EnemyEnum in Update, so it needs at least ten entries, in enum order.
    /// </summary>
    public List<GameObject> m_EnemyPrefabs;
    /// <summary>
    /// Each entry needs a ScrollingGround component, because onKillEvent sets its scroll speed to
    /// zero.
    /// </summary>
    public List<GameObject> m_Foregrounds;
    public GameObject m_Player;
	public GameObject m_ScoreText;
	/// <summary>
	/// Only endless mode adds to this and shows it, since Start hides the score texts in campaign.
	/// </summary>
	private int m_nScore;
    public GameObject m_WaveProgressBar;
    public GameObject m_Camera;
    public GameObject m_CompleteText;
    public GameObject m_Brush;
    public GameObject m_Shield;
    public ParticleSystem m_ClockParticles;
    public GameObject m_PauseMenu;
    public Image m_PauseButton;
    public Sprite m_PauseSprite;
    public Sprite m_ResumeSprite;
    public Button m_LevelSelectButton;
	public GameObject m_AddScoreTextPrefab;
	public GameObject m_Canvas;
	public Sprite m_AudioOnSprite;
	public Sprite m_AudioOffSprite;
	public Image m_AudioButtonImage;

    /// <summary>
    /// Enemies alive on screen. Spawning adds them and onDeathEvent removes them, and an empty list
    /// together with m_nEnemyCount reaching zero ends a wave.
    /// </summary>
    private List<IEnemy> m_EnemyList;
    private float m_dLastSpawnTime = 0.0f;
    /// <summary>
    /// Measured in scaled time, so at the time power-up's scale of 0.5 the real gap between spawns
    /// becomes 3 seconds.
    /// </summary>
    private float m_dMinTimeBetweenSpawns = 1.5f;
    private float m_dDeathDelay = 2.0f;
    /// <summary>
    /// Set while the pause menu is open and after the player dies. It blocks spawning and gesture
    /// handling.
    /// </summary>
    private bool m_bPaused = false;
    /// <summary>
    /// Set by onKillEvent. Update then only waits m_dDeathDelay before changing scene.
    /// </summary>
    private bool m_bIsTransitioning = false;
    private float m_dDelayStart;
	private bool m_bAudioEnabled = true;
    private PhaseEnum m_eCurrentPhase = PhaseEnum.NORMAL;
    /// <summary>
    /// In campaign, 0 is the tutorial, 1 to 12 are played phases, and anything higher loads the end
    /// scene. In endless it only grows and scales difficulty.
    /// </summary>
    private int m_nPhaseNumber = 1;
    /// <summary>
    /// Enemies planned for the current wave; it is the denominator of the progress bar.
    /// </summary>
    private int m_nEnemyCountTotal;
    /// <summary>
    /// Enemies still to spawn in this wave. Each spawn decrements it and the rage power-up raises
    /// it.
    /// </summary>
    private int m_nEnemyCount;
    private int m_nMaxEnemyLimit = 15;
    /// <summary>
    /// Maximum enemies alive at once. It resets to 4 each wave and grows by one every
    /// m_dEnemyIncreaseTime seconds up to m_nMaxEnemyLimit.
    /// </summary>
    private int m_nCurrentEnemyLimit = 4;
    private int m_nEnemiesKilled;
    private int m_nTotalEnemiesKilled;
    private float m_dLastEnemyIncreaseTime;
    private float m_dEnemyIncreaseTime = 30.0f;
    /// <summary>
    /// Passed to InitHitList for regular enemies when they spawn.
    /// </summary>
    private int m_nDifficulty = 3;
    /// <summary>
    /// True from a cleared wave until OnWaveComplete. During that time Update skips spawning and
    /// the death-transition check.
    /// </summary>
    private bool m_bPhaseComplete = false;
    private float m_dBreakStartTime;
    private float m_dBreakTime = 10.0f;
    private bool m_bShieldActive = false;
    private bool m_bTimePowerActive = false;
    private float m_dTimePowerStart;
    private float m_dTimePowerLength = 5.0f;
    /// <summary>
    /// Value given to Time.timeScale while the time power-up runs.
    /// </summary>
    private float m_dTimePowerScale = 0.5f;
    private ModeEnum m_eGameMode;
    System.Random m_Random = new System.Random();

    // Use this for initialization
    void Start()
    {
		AdjustCamera();
		InitAudio();

        // Time.timeScale is global and survives scene loads, and this controller sets it to 0 or
        // 0.5, so it is reset here.
        Time.timeScale = 1.0f;
        // The mode is stored as an int and defaults to campaign.
        m_eGameMode = (ModeEnum)PlayerPrefs.GetInt("GameMode", (int)ModeEnum.CAMPAIGN);
        if (m_eGameMode == ModeEnum.CAMPAIGN)
        {
            GameObject[] scoreArray = GameObject.FindGameObjectsWithTag("Score");
            foreach (GameObject score in scoreArray)
            {
                score.GetComponent<UnityEngine.UI.Text>().enabled = false;
            }
            // Check which level we're starting at
            m_nPhaseNumber = PlayerPrefs.GetInt("StartPhase", 1);
            // Enable level select button
            m_LevelSelectButton.gameObject.SetActive(true);
        }
        else
        {
            GameObject[] scoreArray = GameObject.FindGameObjectsWithTag("Score");
            foreach (GameObject score in scoreArray)
            {
                score.GetComponent<UnityEngine.UI.Text>().enabled = true;
            }
            // Disable level select button
            m_LevelSelectButton.gameObject.SetActive(false);
            // Endless always starts from phase 1, whatever StartPhase holds.
            m_nPhaseNumber = 1;
        }
		m_nScore = 0;
        m_EnemyList = new List<IEnemy>();
        m_nCurrentEnemyLimit = 4;
        // PickNextPhase overwrites this with the wave's own count.
        m_nEnemyCount = 10;
        m_nTotalEnemiesKilled = 0;
        // Tutorial
        if (m_nPhaseNumber == 0)
        {
            // Phase 0 stays only when TutorialComplete is not 1.
            int nTutorialComplete = PlayerPrefs.GetInt("TutorialComplete", 0);
            if (nTutorialComplete == 1)
            {
                // Tutorial was already finished, skip it
                m_nPhaseNumber = 1;
            }
        }
        // Setting NORMAL first gives PickNextPhase something to compare against when choosing the
        // background. For example, starting at phase 4 fires the "Starry_Night" trigger.
        m_eCurrentPhase = PhaseEnum.NORMAL;
        m_dLastEnemyIncreaseTime = Time.time;
        m_bPhaseComplete = false;
        // Sets up difficulty, counts and background for the starting phase number.
        PickNextPhase();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape toggles the pause menu the same way the pause button does.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnPauseButtonClick();
        }
        if (!m_bPhaseComplete)
        {
            // After death, only this timer runs. Returning here also skips the time power-up
            // check, but onKillEvent has already turned that power-up off.
            if (m_bIsTransitioning)
            {
                // onKillEvent resets Time.timeScale to 1 through DeactivateTimePowerUp, so this
                // scaled wait is not slowed.
                if (Time.time - m_dDelayStart > m_dDeathDelay)
                {
                    // Back to menu
                    if (m_eGameMode == ModeEnum.CAMPAIGN)
                    {
                        SceneManager.LoadScene("CampaignSummary");
                    }
                    else
                    {
                        SceneManager.LoadScene("EndlessSummary");
                    }
                }
                return;
            }
            // Increase limit of enemies on screen
            if (m_nCurrentEnemyLimit < m_nMaxEnemyLimit &&
                (Time.time - m_dLastEnemyIncreaseTime) > m_dEnemyIncreaseTime)
            {
                // Raises the cap by one every 30 scaled seconds, so going from 4 to 15 takes 11
                // steps, about 330 seconds. The rage power-up can push the cap above 15, and then
                // this step no longer fires.
                m_nCurrentEnemyLimit++;
                m_dLastEnemyIncreaseTime = Time.time;

            }
            // A spawn needs room under the cap, at least 1.5 seconds since the last spawn, no
            // pause, and enemies left in the wave.
            if (m_EnemyList.Count < m_nCurrentEnemyLimit &&
                (Time.time - m_dLastSpawnTime) > m_dMinTimeBetweenSpawns &&
                !m_bPaused &&
                m_nEnemyCount > 0)
            {
                // The enum is cast to int so it can index m_EnemyPrefabs.
                int nEnemyType = (int)RandomPhaseEnemy(m_eCurrentPhase);
                GameObject newEnemy = Instantiate<GameObject>(m_EnemyPrefabs[nEnemyType]);
                // Every enemy prefab must carry a component that implements IEnemy.
                IEnemy enemy = newEnemy.GetComponent<IEnemy>();
                // Do not need to set difficulty for certain enemy types
                if (nEnemyType != (int)EnemyEnum.DRAGON &&
                    nEnemyType != (int)EnemyEnum.KING_BLOB &&
                    nEnemyType != (int)EnemyEnum.KING_STAR &&
                    nEnemyType != (int)EnemyEnum.KING_GHOST &&
                    nEnemyType != (int)EnemyEnum.TUTORIAL)
                {
                    // Bosses and the tutorial enemy skip this call, so PickNextPhase never needs
                    // to set m_nDifficulty for those phases.
                    enemy.InitHitList(m_nDifficulty);
                }
                m_EnemyList.Add(enemy);
                m_dLastSpawnTime = Time.time;
                m_nEnemyCount--;
            }
            // Phase is Complete 
            if (m_nEnemyCount <= 0 && m_EnemyList.Count == 0)
            {
                // Stops spawning and stops this completion block from firing again until
                // OnWaveComplete clears the flag.
                m_bPhaseComplete = true;
                m_dBreakStartTime = Time.time;
                // The time and shield power-ups end with the wave.
                Time.timeScale = 1.0f;
                DeactivateShieldPowerUp();
                DeactivateTimePowerUp();
                if (m_eGameMode == ModeEnum.CAMPAIGN)
                {
                    // Gives the position within a three-phase stage: 1 and 2 are rounds, and 0 is
                    // the boss phase that closes a stage. Phase 2 gives 2 and 0, which shows
                    // "Round 2 Complete!" then "Boss Start!". Phase 3 gives 0 and 1, which shows
                    // "Stage 1 Complete!" then "Stage 2 Start!".
                    int nBeginningRoundNumber = m_nPhaseNumber % 3;
                    int nEndRoundNumber = (m_nPhaseNumber + 1) % 3;
                    string sCompleteText;
                    if (m_nPhaseNumber == 0)
                    {
                        // For phase 0 the start text works out to "Stage 1 Start!", because 0 / 3
                        // + 1 is 1.
                        sCompleteText = "Tutorial";
                    }
                    else if (m_nPhaseNumber == 12)
                    {
                        sCompleteText = "Campaign";
                    }
		            else if (nBeginningRoundNumber == 0)
		            {
			            // Boss phases 3, 6 and 9 give stages 1, 2 and 3.
			            sCompleteText = "Stage " + ( m_nPhaseNumber / 3 );
		            }
		            else
		            {
			            sCompleteText = "Round " + nBeginningRoundNumber;
		            }

                    string sStartText;
                    if (nEndRoundNumber == 0)
                    {
                        sStartText = "Boss";
                    }
                    else if (nEndRoundNumber == 1)
                    {
                        sStartText = "Stage " + ((m_nPhaseNumber / 3) + 1);
                    }
                    else
                    {
                        sStartText = "Round " + nEndRoundNumber;
                    }

                    m_CompleteText.GetComponent<CompletionUI>().SetCompleteText(sCompleteText + " Complete!");
                    // Phase 12 is the last campaign phase, so no start text is shown.
                    if (m_nPhaseNumber >= 12)
                    {
                        m_CompleteText.GetComponent<CompletionUI>().SetRoundStartText(string.Empty);
                    }
                    else
                    {
                        m_CompleteText.GetComponent<CompletionUI>().SetRoundStartText(sStartText + " Start!");
                    }
                    m_CompleteText.GetComponent<CompletionUI>().SetBonusText(string.Empty);
                    // The completion of a boss phase, including phase 12, uses the stage popup
                    // instead of the round popup.
                    if (nBeginningRoundNumber == 0)
                    {
                        m_CompleteText.GetComponent<CompletionUI>().StageCompletePopupText();
                    }
                    else
                    {
                        m_CompleteText.GetComponent<CompletionUI>().PopupText();
                    }
                }
                else
                {
                    // The endless wave bonus grows with the round, so round 4 adds 400 points.
                    int nBonus = m_nPhaseNumber * 100;
                    string sBonus = "+" + nBonus + " Points";
                    m_CompleteText.GetComponent<CompletionUI>().SetCompleteText("Round " + m_nPhaseNumber + " Complete!");
                    m_CompleteText.GetComponent<CompletionUI>().SetRoundStartText("Round " + (m_nPhaseNumber + 1) + " Start!");
                    m_CompleteText.GetComponent<CompletionUI>().SetBonusText(sBonus);
                    m_CompleteText.GetComponent<CompletionUI>().PopupText();
                    m_nScore += nBonus;
                    m_ScoreText.GetComponent<UnityEngine.UI.Text>().text = m_nScore.ToString();
                }
            }
        }
        // Time Power runs out
        if (m_bTimePowerActive)
        {
            // Time.time is scaled time, so 5 seconds at scale 0.5 lasts about 10 real seconds, and
            // a pause at scale 0 does not use any of it up.
            if (Time.time - m_dTimePowerStart > m_dTimePowerLength)
            {
                DeactivateTimePowerUp();
            }
        }
    }

    /// <summary>
    /// Keeps the visible half-width, orthographic size times aspect ratio, between 8.7 and 13 world
    /// units by changing the orthographic size. For example, size 5 on a 1024x768 screen gives 5 /
    /// 768 * 1024 ≈ 6.67, which is below 8.7, so the size becomes 8.7 / 1024 * 768 ≈ 6.53.
    /// </summary>
    private void AdjustCamera()
    {
        // Calculate ratio of height to width
        float ratio = (Camera.main.orthographicSize / Screen.height) * Screen.width;
        float minRatio= 8.7f;
        float maxRatio = 13.0f;

        if (ratio < minRatio)
        {
            Camera.main.orthographicSize = (minRatio / Screen.width) * Screen.height;
        }
        else if(ratio > maxRatio)
        {
            Camera.main.orthographicSize = (maxRatio / Screen.width) * Screen.height;
        }
    }

    //used to determine which enemy to spawn based on the current phase
    private EnemyEnum RandomPhaseEnemy(PhaseEnum ePhase)
    {
        // One draw from 0 to 99 is mapped to ranges. In NORMAL, 0–64 gives blob (65%), 65–69 sack
        // (5%), 70–84 ghost (15%) and 85–99 star (15%). Single-enemy phases ignore the draw, and
        // any phase without a branch yields BLOB.
        EnemyEnum eEnemy = EnemyEnum.BLOB;
        int nRand = m_Random.Next(0, 100);
        // Tutorial
        if(ePhase == PhaseEnum.TUTORIAL)
        {
            eEnemy = EnemyEnum.TUTORIAL;
        }
        // First Set of Enemies
        else if(ePhase == PhaseEnum.NORMAL)
        {
            if (nRand < 65)
            {
                eEnemy = EnemyEnum.BLOB;
            }
            else if (nRand < 70)
            {
                eEnemy = EnemyEnum.SACK;
            }
            else if (nRand < 85)
            {
                eEnemy = EnemyEnum.GHOST;
            }
            else if (nRand < 100)
            {
                eEnemy = EnemyEnum.STAR;
            }

        }
        // Second Set of Enemies
        else if (ePhase == PhaseEnum.STARRY_NIGHT)
        {
            // Both star branches together make STARRY_NIGHT 95% star, with sack only for draws
            // 85–89.
            if (nRand < 85)
            {
                eEnemy = EnemyEnum.STAR;
            }
            else if (nRand < 90)
            {
                eEnemy = EnemyEnum.SACK;
            }
            else if (nRand < 100)
            {
                eEnemy = EnemyEnum.STAR;
            }

        }
        // Third Set of Enemies
        else if (ePhase == PhaseEnum.BLOSSOM)
        {
            // BLOSSOM gives 15% peach, 5% sack, 5% star and 75% blob.
            if (nRand < 15)
            {
                eEnemy = EnemyEnum.PEACH;
            }
            else if (nRand < 20)
            {
                eEnemy = EnemyEnum.SACK;
            }
            else if (nRand < 25)
            {
                eEnemy = EnemyEnum.STAR;
            }
            else if (nRand < 100)
            {
                eEnemy = EnemyEnum.BLOB;
            }
        }
        // Fourth Set of Enemies
        else if (ePhase == PhaseEnum.HAUNTED_NIGHT)
        {
            // HAUNTED_NIGHT gives 80% ghost, 10% star, 5% blob and 5% sack.
            if (nRand < 80)
            {
                eEnemy = EnemyEnum.GHOST;
            }
            else if (nRand < 90)
            {
                eEnemy = EnemyEnum.STAR;
            }
            else if (nRand < 95)
            {
                eEnemy = EnemyEnum.BLOB;
            }
            else if (nRand < 100)
            {
                eEnemy = EnemyEnum.SACK;
            }
        }
        // Fifth Set of Enemies
        else if (ePhase == PhaseEnum.BOSS)
        {
            eEnemy = EnemyEnum.DRAGON;
        }

        else if (ePhase == PhaseEnum.KING_BLOB)
        {
            eEnemy = EnemyEnum.KING_BLOB;
        }

        else if (ePhase == PhaseEnum.KING_STAR)
        {
            eEnemy = EnemyEnum.KING_STAR;
        }

        else if (ePhase == PhaseEnum.KING_GHOST)
        {
            eEnemy = EnemyEnum.KING_GHOST;
        }
        return eEnemy;
    }

    /// <summary>
    /// Sets m_nDifficulty and m_nEnemyCountTotal for the phase it picks, resets the wave counters,
    /// changes the background trigger if needed, and stores the result in m_eCurrentPhase.
    /// </summary>
    private PhaseEnum PickNextPhase()
    {
        PhaseEnum eNextPhase = PhaseEnum.NORMAL;
        // Campaign schedule: phase 0 or below is the tutorial, 1–2 NORMAL, 3 KING_BLOB, 4–5
        // STARRY_NIGHT, 6 KING_STAR, 7–8 HAUNTED_NIGHT, 9 KING_GHOST, 10–11 BLOSSOM, 12 BOSS, and
        // 13 or more loads CampaignEnd. The first round of each stage uses difficulty 3 and the
        // second uses 7.
        if (m_eGameMode == ModeEnum.CAMPAIGN)
        {
            //Tutorial
            if (m_nPhaseNumber < 1)
            {
                eNextPhase = PhaseEnum.TUTORIAL;
                m_nDifficulty = 1;
                m_nEnemyCountTotal = 1;
            }
            // Phase 1
            else if (m_nPhaseNumber < 3)
            {
                eNextPhase = PhaseEnum.NORMAL;
                // Less hits on round 1
                if (m_nPhaseNumber == 1)
                {
                    m_nDifficulty = 3;
                }
                else
                {
                    m_nDifficulty = 7;
                }

                m_nEnemyCountTotal = 20;
            }
            // Boss 1
            else if (m_nPhaseNumber == 3)
            {
                eNextPhase = PhaseEnum.KING_BLOB;
                m_nEnemyCountTotal = 1;
            }
            // Phase 2
            else if (m_nPhaseNumber < 6)
            {
                eNextPhase = PhaseEnum.STARRY_NIGHT;
                // Less hits on round 4
                if (m_nPhaseNumber == 4)
                {
                    m_nDifficulty = 3;
                }
                else
                {
                    m_nDifficulty = 7;
                }

                m_nEnemyCountTotal = 20;
            }
            // Boss 2
            else if (m_nPhaseNumber == 6)
            {
                eNextPhase = PhaseEnum.KING_STAR;
                m_nEnemyCountTotal = 1;
            }
            //Phase 3
            else if (m_nPhaseNumber < 9)
            {
                eNextPhase = PhaseEnum.HAUNTED_NIGHT;
                // Less hits on round 7
                if (m_nPhaseNumber == 7)
                {
                    m_nDifficulty = 3;
                }
                else
                {
                    m_nDifficulty = 7;
                }

                m_nEnemyCountTotal = 20;
            }
            // Boss 3
            else if (m_nPhaseNumber == 9)
            {
                eNextPhase = PhaseEnum.KING_GHOST;
                m_nEnemyCountTotal = 1;
            }
            // Phase 4
            else if (m_nPhaseNumber < 12)
            {
                eNextPhase = PhaseEnum.BLOSSOM;
                // Less hits on round 10
                if (m_nPhaseNumber == 10)
                {
                    m_nDifficulty = 3;
                }
                else
                {
                    m_nDifficulty = 7;
                }

                m_nEnemyCountTotal = 20;
            }
            // Boss 4
            else if (m_nPhaseNumber == 12)
            {
                eNextPhase = PhaseEnum.BOSS;
                m_nEnemyCountTotal = 1;
            }
            // Complete Game
            else
            {
                DeactivateShieldPowerUp();
                DeactivateTimePowerUp();
                SceneManager.LoadScene("CampaignEnd");
            }

            m_nEnemyCount = m_nEnemyCountTotal;
            m_nEnemiesKilled = 0;
        }
        // Endless mode - pick phase at random and increase difficulty every 2 stages
        else if(m_eGameMode == ModeEnum.ENDLESS)
        {
            // Endless mode scales both values with the phase: phase 5 gives difficulty 7 + 2 = 9
            // and a wave of 10 + 2 = 12. The four regular phases are 20% each. The three kings and
            // BOSS are 5% each and set the wave to a single enemy.
            int nRand = m_Random.Next(0, 100);
            m_nDifficulty = 7 + (m_nPhaseNumber / 2);
            m_nEnemyCountTotal = 10 + ( m_nPhaseNumber / 2);
            if (nRand < 20)
            {
                eNextPhase = PhaseEnum.NORMAL;
            }
            else if (nRand < 25)
            {
                eNextPhase = PhaseEnum.KING_BLOB;
                m_nEnemyCountTotal = 1;
            }
            else if (nRand < 45)
            {
                eNextPhase = PhaseEnum.STARRY_NIGHT;
            }
            else if (nRand < 50)
            {
                eNextPhase = PhaseEnum.KING_STAR;
                m_nEnemyCountTotal = 1;
            }
            else if (nRand < 70)
            {
                eNextPhase = PhaseEnum.HAUNTED_NIGHT;
            }
            else if (nRand < 75)
            {
                eNextPhase = PhaseEnum.KING_GHOST;
                m_nEnemyCountTotal = 1;
            }
            else if (nRand < 95)
            {
                eNextPhase = PhaseEnum.BLOSSOM;
            }
            else
            {
                eNextPhase = PhaseEnum.BOSS;
                m_nEnemyCountTotal = 1;
            }

            m_nEnemyCount = m_nEnemyCountTotal;
            m_nEnemiesKilled = 0;
        }

        // Update Background
        if (eNextPhase != m_eCurrentPhase)
        {
            // The state names on layer 0 of the camera animator must match these trigger names. A
            // trigger fires only when the current state differs, so repeating a background does
            // not restart it. The king phases and the tutorial share the background of their
            // matching regular phase.
            Animator animator = m_Camera.GetComponent<Animator>();

            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Normal") &&
                (eNextPhase == PhaseEnum.NORMAL || eNextPhase == PhaseEnum.KING_BLOB || eNextPhase == PhaseEnum.TUTORIAL))
            {
                animator.SetTrigger("Normal");
            }
            else if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Starry_Night") &&
                (eNextPhase == PhaseEnum.STARRY_NIGHT || eNextPhase == PhaseEnum.KING_STAR))
            {
                animator.SetTrigger("Starry_Night");
            }
            else if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss") &&
                eNextPhase == PhaseEnum.BOSS)
            {
                animator.SetTrigger("Boss");
            }
            else if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Blossom") &&
                eNextPhase == PhaseEnum.BLOSSOM)
            {
                animator.SetTrigger("Blossom");
            }
            else if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Haunted_Night") &&
                (eNextPhase == PhaseEnum.HAUNTED_NIGHT || eNextPhase == PhaseEnum.KING_GHOST))
            {
                animator.SetTrigger("Haunted_Night");
            }
        }
        m_eCurrentPhase = eNextPhase;
        return eNextPhase;
    }

    //called whenever drawing event occurs
    public void OnGestureEvent(GestureEnum eType)
    {
        //if game is paused ignore events
        if (m_bPaused)
        {
            return;
        }

        // Counting before the dispatch makes the difference afterwards equal the number of enemies
        // removed from m_EnemyList, through onDeathEvent, during this gesture.
        int nBeforeCount = m_EnemyList.Count;
        //iterate through all enemies on screen
        for (int unIndex = m_EnemyList.Count - 1; unIndex >= 0; unIndex--)
        {
            m_EnemyList[unIndex].OnGestureEvent(eType);
        }

        // Update score in endless mode
        if (m_eGameMode == ModeEnum.ENDLESS)
        {
            int nNumSlained = nBeforeCount - m_EnemyList.Count;
            if (nNumSlained > 0)
            {
                int nMultiplier = 10;
                if (m_eCurrentPhase == PhaseEnum.KING_BLOB || 
                    m_eCurrentPhase == PhaseEnum.KING_GHOST || 
                    m_eCurrentPhase == PhaseEnum.KING_STAR ||
                    m_eCurrentPhase == PhaseEnum.BOSS)
                {
                    nMultiplier = 1000;
                }
                // Points grow with the square of kills from one gesture. Three kills in a regular
                // phase give 10 * 3 * 3 = 90, and one kill in a boss phase gives 1000.
                int nScoreForKills = nMultiplier * nNumSlained * nNumSlained;
                m_nScore += nScoreForKills;
                m_ScoreText.GetComponent<UnityEngine.UI.Text>().text = m_nScore.ToString();
                // Spawns a floating "+N" label under the canvas, with a suffix such as "(3X)"
                // added for multi-kills.
                GameObject newScoreText = Instantiate<GameObject>(m_AddScoreTextPrefab, m_Canvas.transform);
                string sTextToUse = "+" + nScoreForKills.ToString();
                if (nNumSlained > 1)
                {
                    sTextToUse += " (" + nNumSlained + "X)";
                }
                newScoreText.GetComponent<UnityEngine.UI.Text>().text = sTextToUse;
            }
        }

    }

    // called whenever enemy dies
    public void onDeathEvent(IEnemy deadEnemy)
    {
        // Progress is kills divided by the planned wave size, so 5 of 20 fills the bar to 0.25.
        // Rage adds enemies without raising m_nEnemyCountTotal.
        m_EnemyList.Remove(deadEnemy);
        m_nEnemiesKilled = m_nEnemiesKilled + 1;
        m_nTotalEnemiesKilled = m_nTotalEnemiesKilled + 1;
        float dPercent = (float)m_nEnemiesKilled / (float)m_nEnemyCountTotal;
        m_WaveProgressBar.GetComponent<UnityEngine.UI.Image>().fillAmount = dPercent;
        // The music object is looked up by tag on every call, and a missing one is tolerated.
        MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if (musicManager != null)
        {
            musicManager.PlayEnemyDeath();
        }
    }

    //called whenever player dies
    public void onKillEvent(IEnemy killerEnemy)
    {
        // The shield absorbs one hit: the attacking enemy is killed, the shield turns off, and
        // play continues.
        if (m_bShieldActive)
        {
            killerEnemy.KillEnemy();
            DeactivateShieldPowerUp();
            return;
        }
        m_bPaused = true;
        DeactivateShieldPowerUp();
        DeactivateTimePowerUp();
        // Freezes the ground, the enemies, and the player with its direct children, each of which
        // gets a death animation.
        foreach (GameObject foreground in m_Foregrounds)
        {
            foreground.GetComponent<ScrollingGround>().SetScrollSpeed(0.0f);
        }
        //stop all enemies from moving
        foreach (IEnemy enemy in m_EnemyList)
        {
            enemy.SetPauseEnabled(true);
        }
        m_Player.GetComponent<Animator>().SetTrigger("PlayerDeath");
        foreach(Transform child in m_Player.transform)
        {
            Animator animator = child.gameObject.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("PlayerDeath");
            }
        }
        // These values are saved for the summary scene that Update loads for this mode.
        if (m_eGameMode == ModeEnum.CAMPAIGN)
        {
            PlayerPrefs.SetInt("LastPhase", m_nPhaseNumber);
            PlayerPrefs.SetInt("EnemiesKilled", m_nEnemiesKilled);
            PlayerPrefs.Save();
        }
        else if (m_eGameMode == ModeEnum.ENDLESS)
        {
            PlayerPrefs.SetInt("EndlessEnemiesKilled", m_nTotalEnemiesKilled);
            PlayerPrefs.SetInt("EndlessScore", m_nScore);
            PlayerPrefs.SetInt("EndlessLastPhase", m_nPhaseNumber);
            PlayerPrefs.Save();
        }
        // Update loads the summary once m_dDeathDelay has passed since this moment.
        m_dDelayStart = Time.time;
        m_bIsTransitioning = true;
    }

    public void OnWaveComplete()
    {
        // Advances to the next phase after a cleared wave. Reaching 4, 7 or 10 means a boss was
        // just beaten, so the next stage is unlocked and saved as the campaign's start phase.
        m_nPhaseNumber = m_nPhaseNumber + 1;
        // Unlock stage select thresholds
        if (m_eGameMode == ModeEnum.CAMPAIGN)
        {
            if (m_nPhaseNumber == 4 || m_nPhaseNumber == 7 || m_nPhaseNumber == 10)
            {
                if (m_nPhaseNumber == 4)
                {
                    PlayerPrefs.SetInt("Stage2Unlocked", 1);
                }
                if (m_nPhaseNumber == 7)
                {
                    PlayerPrefs.SetInt("Stage3Unlocked", 1);
                }
                if (m_nPhaseNumber == 10)
                {
                    PlayerPrefs.SetInt("Stage4Unlocked", 1);
                }
                PlayerPrefs.SetInt("StartPhase", m_nPhaseNumber);
                PlayerPrefs.Save();
            }
        }
        PickNextPhase();
        // The flag is cleared only after PickNextPhase, so Update resumes spawning with the new
        // wave's counts.
        m_bPhaseComplete = false;
        m_WaveProgressBar.GetComponent<Image>().fillAmount = 0.0f;
        m_nCurrentEnemyLimit = 4;
    }

    //Called when a enemy sets off another enemy's heal
    public void OnHealEvent(IEnemy healer)
    {
        // Tells every other on-screen enemy to heal; the enemy that caused the event is skipped.
        foreach(var enemy in m_EnemyList)
        {
            if(enemy != healer)
            {
                enemy.OnHeal();
            }
        }
    }

    //calls the correct powerup function
    public void OnPowerUpEvent(PowerUpEnum ePower)
    {
        // A power-up type without a branch here does nothing.
        if(ePower == PowerUpEnum.SHIELD)
        {
            ActivateShieldPowerUp();
        }
        else if(ePower == PowerUpEnum.BOMB)
        {
            ActivateBombPowerUp();
        }
        else if (ePower == PowerUpEnum.TIME)
        {
            ActivateTimePowerUp();
        }
        else if (ePower == PowerUpEnum.RAGE)
        {
            ActivateRagePowerUp();
        }
    }

    //sets shield enabled bool
    public void ActivateShieldPowerUp()
    {
        // The shield sprite's visibility tracks the flag that onKillEvent checks.
        m_Shield.GetComponent<SpriteRenderer>().enabled = true;
        m_bShieldActive = true;
    }

    //sets shield enabled bool
    public void DeactivateShieldPowerUp()
    {
        m_Shield.GetComponent<SpriteRenderer>().enabled = false;
        m_bShieldActive = false;
    }

    //kills all enemies
    public void ActivateBombPowerUp()
    {
        // Goes backwards for the same reason as OnGestureEvent. No endless score is added here,
        // since scoring happens only in OnGestureEvent.
        for (int unIndex = m_EnemyList.Count - 1; unIndex >= 0; unIndex--)
        {
            m_EnemyList[unIndex].KillEnemy();
        }
    }

    //slows down time
    public void ActivateTimePowerUp()
    {
        // Activating again while the power-up is active restarts its 5-second window.
        Time.timeScale = m_dTimePowerScale;
        m_dTimePowerStart = Time.time;
        m_bTimePowerActive = true;
        m_ClockParticles.Play();
    }

    //returns time to normal
    public void DeactivateTimePowerUp()
    {
        Time.timeScale = 1.0f;
        m_bTimePowerActive = false;
        m_ClockParticles.Stop();
    }

    //spawns more enemies
    public void ActivateRagePowerUp()
    {
        // Raises both the on-screen cap and the remaining spawns for this wave only, since
        // OnWaveComplete resets the cap to 4.
        m_nCurrentEnemyLimit += 5;
        m_nEnemyCount += 10;
    }

    //displays the pause menu
    public void OnPauseButtonClick()
    {
        // Toggles based on whether the menu is active. Resuming restores scale 0.5 if the time
        // power-up is still running, and 1 otherwise.
        if (m_PauseMenu.activeSelf)
        {
            m_PauseMenu.SetActive(false);
            m_bPaused = false;
            m_PauseButton.sprite = m_PauseSprite;
            if (m_bTimePowerActive)
            {
                Time.timeScale = m_dTimePowerScale;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }
        else
        {
            m_PauseMenu.SetActive(true);
            m_bPaused = true;
            // Scale 0 freezes Time.time, so spawn timers and the power-up timer stop as well.
            Time.timeScale = 0.0f;
            m_PauseButton.sprite = m_ResumeSprite;
        }
        MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if (musicManager != null)
        {
            musicManager.PlayButtonPress();
        }
    }

    //goes to level select screen
    public void OnLevelSelectButtonClick()
    {
        // Resets the global time scale and the shield before leaving, so the next scene does not
        // start slowed.
        DeactivateShieldPowerUp();
        DeactivateTimePowerUp();
        MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if (musicManager != null)
        {
            musicManager.PlayButtonPress();
        }
        SceneManager.LoadScene("PhaseSelect");
    }

    //goes to main menu screen
    public void OnMainMenuButtonClick()
    {
        DeactivateShieldPowerUp();
        DeactivateTimePowerUp();
        MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
        if (musicManager != null)
        {
            musicManager.PlayButtonPress();
        }
        SceneManager.LoadScene("MainMenu");
    }

	public void OnAudioButtonClick()
	{
		MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
		// The button sprite and flag change even when no tagged MusicManager is found.
		if (m_bAudioEnabled)
		{
			// Mute audio
			m_bAudioEnabled = false;
			m_AudioButtonImage.sprite = m_AudioOffSprite;
			if (musicManager != null)
			{
				musicManager.SetMute(true);
			}
		}
		else
		{
			m_bAudioEnabled = true;
			m_AudioButtonImage.sprite = m_AudioOnSprite;
			if (musicManager != null)
			{
				musicManager.SetMute(false);
			}
		}

	}

	private void InitAudio()
	{
		// A value of 1 means muted. Only the flag and button sprite are set here; the music is not
		// touched.
		long nAudioMuted = PlayerPrefs.GetInt("MuteEnabled", 0);
		if (nAudioMuted == 1)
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
}
