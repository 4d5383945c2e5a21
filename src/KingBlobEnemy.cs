using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(PointEffector2D))]
public class KingBlobEnemy : MonoBehaviour, IEnemy {
    // Animator
    Animator m_Animator;

    // Point effector
    PointEffector2D m_PointEffector;

    // King Blob symbol list
    List<GameObject> m_HitList = new List<GameObject>();

    // Symbol prefabs
    public GameObject m_HitSymbolPrefab;

    // Mini King Blob
    public GameObject m_MiniBlob;

    // If true, then the game is currently paused
    bool m_bPaused;

    // If King Blob is vulnerable
    bool m_bIsVulnerable;
    float m_dVulnerableStartTime;
    float m_dVulnerableLength = 5.0f;

    // Randome Generator
    System.Random m_Random = new System.Random();

    // Current difficulty setting
    int m_nDifficulty = 7;

    // Hit list length
    int m_nHitLength = 8;

    // King Blob Health
    int m_nHealth = 10;

    // King Blob death position
    Vector3 m_vDeathPosition = new Vector3(-6.0f, -5.0f, 0.0f);

    // List of Mini King Blobs
    List<MiniBlob> m_BlobList = new List<MiniBlob>();

    //GestureEnum
    List<GestureEnum> m_GestureList = new List<GestureEnum>
    {
        GestureEnum.HORIZONTAL,
        GestureEnum.VERTICAL,
        GestureEnum.WEDGE,
        GestureEnum.LESS_THAN,
        GestureEnum.GREATER_THAN,
        GestureEnum.U,
        GestureEnum.Z
    };

    void Start() {
        m_Animator = GetComponent<Animator>();
        m_PointEffector = GetComponent<PointEffector2D>();

        m_bIsVulnerable = false;
    }

    // Update is called once per frame
    void Update() {
        //Check if King Blob was vulnerable long enough
        if (!m_bPaused && m_bIsVulnerable && (Time.time - m_dVulnerableStartTime) > m_dVulnerableLength) {
            m_bIsVulnerable = false;
            StartGrow();
        }
    }

    public void InitHitList(int nDifficulty) {
        // nDifficulty is not used here. Symbols come from m_nDifficulty (7), so any of the seven
        // gestures can appear.
        for (int i = 0; i < m_nHitLength; i++) {
            GameObject hit_object = Instantiate(m_HitSymbolPrefab);
            hit_object.transform.parent = gameObject.transform;

            HitSymbol hitSymbol = hit_object.GetComponent<HitSymbol>();
            hitSymbol.SetHitType(PickRandomHit());

            var width_of_interval = hit_object.GetComponent<SpriteRenderer>().bounds.size.x;
            // Same centring as the smaller enemies, shifted 4 to the right and raised to 6. Eight
            // symbols of width 1 span x = 0.5 to 7.5.
            hit_object.transform.localPosition = new Vector3(i * width_of_interval - (m_nHitLength - 1) * width_of_interval / 2.0f + 4.0f, 6.0f, 0.0f);

            m_HitList.Add(hit_object);
        }
    }

    public void KillEnemy() {
        NotifyOnDeath();

        // Destroy this object
        Destroy(gameObject);
    }

    public void NotifyOnDeath() {
        GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onDeathEvent(this);
    }

    public void NotifyOnKill() {
        GameController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.onKillEvent(this);
    }

    public void OnGestureEvent(GestureEnum eGesture) {
        // While not vulnerable, gestures go to the king's own row; while vulnerable, they go to
        // every mini at once.
        if (!m_bIsVulnerable) {
            // Any more symbols left to destroy?
            if (m_HitList.Count > 0) {
                // Check last hit symbol against the given gesture
                int last = m_HitList.Count - 1;
                GestureEnum hitType = m_HitList[last].GetComponent<HitSymbol>().GetHitType();
                if (eGesture == hitType) {
                    Destroy(m_HitList[last]);
                    m_HitList.RemoveAt(last);

                    // Done?
                    if (m_HitList.Count > 0) {
                        var width_of_interval = m_HitList[0].GetComponent<SpriteRenderer>().bounds.size.x;
                        var length = m_HitList.Count;
                        for (int i = 0; i < m_HitList.Count; i++) {
                            var hitobject = m_HitList[i];
                            hitobject.transform.localPosition = new Vector3(i * width_of_interval - (length - 1) * width_of_interval / 2.0f + 4.0f, 6.0f, 0.0f);
                        }
                    } else {
                        // Play King Blob Death Shriek
                        MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
                        if (musicManager != null) {
                            musicManager.PlayEnemyDeath();
                        }

                        // Emptying the row only starts the hurt animation. Health drops only when
                        // minis are cleared.
                        m_Animator.SetTrigger("KingBlobHurt");
                    }
                }
            }
        } else {
            // Run through dead blobs
            for (int i = m_BlobList.Count - 1; i >= 0; i--) {
                m_BlobList[i].OnGestureEvent(eGesture);
                if (m_BlobList[i].GetHitListCount() <= 0) {
                    m_BlobList[i].KillEnemy();
                    m_BlobList.RemoveAt(i);
                    m_nHealth--;

                    // Play King Blob Death Shriek
                    MusicManager musicManager = GameObject.FindGameObjectWithTag("Music")?.GetComponent<MusicManager>();
                    if (musicManager != null) {
                        musicManager.PlayEnemyDeath();
                    }

                    if (m_nHealth <= 0) {
                        KillEnemy();
                    }
                }
            }
        }
    }

    public void OnHeal() {

    }

    public void SetPauseEnabled(bool bPaused) {
        m_bPaused = bPaused;
    }

    GestureEnum PickRandomHit() {
        // Our random number
        int randomNumber = m_Random.Next(Math.Min(m_nDifficulty, m_GestureList.Count));

        // Return this specific hit type
        return m_GestureList[randomNumber];
    }

    public void OnEntranceComplete() {
        InitHitList(0);
        m_Animator.SetTrigger("KingBlobAttack");
    }

    public void OnAttackComplete() {
        NotifyOnKill();
    }

    // Spawns Mini King Blobs
    public IEnumerator OnSpawnMinis() {
        m_BlobList.Clear();

        // Set before the first spawn so that gestures reach each mini as soon as it is added to
        // the list.
        m_bIsVulnerable = true;
        m_dVulnerableStartTime = Time.time;

        // Spawns one mini per remaining health, 0.1 s apart. With health 10 and three minis
        // cleared in the first wave, the next wave has 7.
        for (int i = 0; i < m_nHealth; i++) {
            GameObject blob = Instantiate(m_MiniBlob, m_vDeathPosition, Quaternion.identity);
            MiniBlob enemyInterface = blob.GetComponent<MiniBlob>();
            // A difficulty of 7 lets minis use all seven gestures.
            enemyInterface.InitHitList(7);

            m_BlobList.Add(enemyInterface);
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void StartGrow() {
        // RUN GROW SHRINK AND ANIMATION
        // ENSURE THAT THIS WHOLE TIME THE KING BLOB PRESSES ON MINI BLOBS (Through Point Effector)
        m_Animator.SetTrigger("KingBlobGrow");
        // Held at -40 until OnGrowComplete sets it back to 0.
        m_PointEffector.forceMagnitude = -40.0f;

        // Minis lose their symbols here; they could not be matched anyway, since vulnerability has
        // already ended.
        for (int i = m_BlobList.Count - 1; i >= 0; i--) {
            m_BlobList[i].ClearHitList();
        }
    }

    public void OnGrowComplete() {
        // Turn off point effector
        m_PointEffector.forceMagnitude = 0.0f;

        // Kill all Mini King Blobs
        // Run through dead blobs
        for (int i = m_BlobList.Count - 1; i >= 0; i--) {
            // Minis still alive when the grow ends are removed without costing the king health.
            Destroy(m_BlobList[i].gameObject);
            m_BlobList.RemoveAt(i);
        }

        m_BlobList.Clear();
        m_Animator.SetTrigger("KingBlobAttack");
        // Starts a fresh eight-symbol row for the next round.
        InitHitList(0);
    }
}
