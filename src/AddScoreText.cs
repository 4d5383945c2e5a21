using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Score text that floats up and is removed once its fade ends.
/// </summary>
public class AddScoreText : MonoBehaviour
{
    private Text m_Text;

    // Use this for initialization
    void Start()
    {
        m_Text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Called when the fade finishes, removing the floating score text.
    /// </summary>
    public void OnFadeComplete()
    {
        Destroy(this.gameObject);
    }

    public void SetScoreText(string sText)
    {
        m_Text.text = sText;
    }
}
