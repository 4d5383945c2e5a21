/*
 * Moves a ground tile left through its rigidbody velocity and jumps it forward once it is a full
 * width past the origin.
 */
using UnityEngine;

[RequireComponent( typeof(Rigidbody2D) )]
[RequireComponent( typeof(BoxCollider2D) )]
public class ScrollingGround : MonoBehaviour {
    private Rigidbody2D mRigidBody;
    private BoxCollider2D mBoxCollider;
    private double m_dGroundWidth;
	// Use this for initialization
	void Start () {
        mRigidBody = GetComponent<Rigidbody2D>();
        mBoxCollider = GetComponent<BoxCollider2D>();
        m_dGroundWidth = mBoxCollider.size.x;
        mRigidBody.velocity = new Vector2(-4, 0);
	}
	
	// Update is called once per frame
	void Update () {
        if (transform.position.x < -m_dGroundWidth)
        {
            RepositionBackground();
        }
	}

    /// <summary>
    /// Negative values move the tile left, and 0 stops it.
    /// </summary>
    public void SetScrollSpeed(float dScrollSpeed)
    {
        mRigidBody.velocity = new Vector2(dScrollSpeed, 0);
    }

    private void RepositionBackground()
    {
        // Shifts the tile ahead by two widths. With width 20, a tile at x = -20.5 lands at 19.5.
        Vector2 v2GroundOffset = new Vector2((float)(m_dGroundWidth * 2), 0);
        transform.position = (Vector2)transform.position + v2GroundOffset;
    }
}
