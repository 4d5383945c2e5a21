using UnityEngine;

public class Smoke : MonoBehaviour {

    private float m_StartTime;
    private float m_LifeTime = 1.0f;

    // Use this for initialization
    void Start() {
        // Removes itself one second after Start.
        m_StartTime = Time.time;
    }

    // Update is called once per frame
    void Update() {
        if(Time.time - m_StartTime > m_LifeTime) {
            Destroy(this.gameObject);
        }
    }
}
