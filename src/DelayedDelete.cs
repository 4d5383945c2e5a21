using UnityEngine;

public class DelayedDelete : MonoBehaviour
{
    public double m_dLifeTime;
    private double m_dStartTime;

    // Use this for initialization
    void Start()
    {
        m_dStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Lifetime is in seconds from Start, not from instantiation.
        if ((Time.time - m_dStartTime) > m_dLifeTime)
        {
            Destroy(this.gameObject);
        }
    }
}
