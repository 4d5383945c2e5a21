/*
 * A tappable power-up. SetPowerUpType picks its type and sprite. A click or tap reports the type
 * to the GameController, spawns bomb or rage particles, and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof(SpriteRenderer) )]
public class PowerUp : MonoBehaviour {
    public List<Sprite> m_SpriteList;
	public GameObject m_ExplosionParticles;
	public GameObject m_RageParticles;

    private PowerUpEnum m_ePowerUpType;
    private SpriteRenderer m_SpriteRenderer;
    private Animator m_Animator;

	// Use this for initialization
	void Start () {
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        m_Animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// May run before Start, so it fetches the renderer itself. m_SpriteList must be ordered by
    /// PowerUpEnum value.
    /// </summary>
    public void SetPowerUpType(PowerUpEnum eType)
    {
        if(m_SpriteRenderer == null)
        {
            m_SpriteRenderer = GetComponent<SpriteRenderer>();

        }
        m_ePowerUpType = eType;
        m_SpriteRenderer.sprite = m_SpriteList[(int)m_ePowerUpType];
    }

    public PowerUpEnum GetPowerUpType()
    {
        return m_ePowerUpType;
    }

    public void OnFadeOutComplete()
    {
        Destroy(gameObject);
    }

    private void OnMouseDown()
    {
        // Needs an object tagged "GameController" in the scene.
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameController.OnPowerUpEvent(m_ePowerUpType);
        if(m_ePowerUpType == PowerUpEnum.BOMB)
        {
			Instantiate<GameObject>(m_ExplosionParticles, transform.position, Quaternion.identity);

        }
		else if (m_ePowerUpType == PowerUpEnum.RAGE)
		{
			Instantiate<GameObject>(m_RageParticles, transform.position, Quaternion.identity);
		}

        Destroy(gameObject);
    }
}
