/*
 * Gives the object an upward starting velocity of two units per second and destroys it once more
 * than three seconds have passed since Start.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Spirit : MonoBehaviour {
    private Rigidbody2D m_RigidBody2D;

    private float m_StartTime;
    private float m_LifeTime = 3.0f;

    // Use this for initialization
    void Start() {
        m_RigidBody2D = GetComponent<Rigidbody2D>();
        m_RigidBody2D.velocity = new Vector2(0.0f, 2.0f);
        m_StartTime = Time.time;
    }

    // Update is called once per frame
    void Update() {
        if (Time.time - m_StartTime > m_LifeTime) {
            Destroy(this.gameObject);
        }
    }
}
