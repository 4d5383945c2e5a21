/*
 * Stores which gesture a symbol stands for and shows the matching sprite, looked up in
 * m_SpriteList by the gesture's integer value.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(SpriteRenderer))]
public class HitSymbol : MonoBehaviour {
    /// <summary>
    /// Order must follow GestureEnum's integer values.
    /// </summary>
    public List<Sprite> m_SpriteList;

    GestureEnum m_eHitType;
    SpriteRenderer m_SpriteRenderer;

	// Use this for initialization
	void Start () {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Enemies call this right after Instantiate, before Start has run, so the renderer is fetched
    /// here when still missing; UNKNOWN clears the sprite.
    /// </summary>
    public void SetHitType(GestureEnum eType) {
        // hack for now
        if(m_SpriteRenderer == null) {
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
        }
        m_eHitType = eType;

        if(eType == GestureEnum.UNKNOWN) {
            m_SpriteRenderer.sprite = null;
        }
        else {
            m_SpriteRenderer.sprite = m_SpriteList[(int)m_eHitType];
        }
    }

    public GestureEnum GetHitType() {
        return m_eHitType;
    }
}
