/*
 * Launches a 2D rigidbody upward with an impulse sized to reach m_fMaxJumpHeight, then holds it at
 * the top. Jump sets the jumping flag, and FixedUpdate waits for vertical velocity to reach zero,
 * freezes the height for m_fHangTimeDuration seconds, then ends the jump through StopJump.
 */
using UnityEngine;

public class JumpMechanic : MonoBehaviour
{
    [SerializeField]
    private float m_fMinJumpDuration;
    [SerializeField]
    private float m_fMaxJumpDuration;
    [SerializeField]
    private float m_fMaxJumpHeight;
    [SerializeField]
    private float m_fMinJumpHeight;
    [SerializeField]
    private float m_fHangTimeDuration;

    private bool m_bIsJumping;
    private float m_fStartJumpHeight;
    private float m_fTotalJumpForce;
    private float m_fZeroGravity;
    private float m_fHangTimeRemaining;

    void Start()
    {
        m_fZeroGravity = (-Physics2D.gravity.y) * GetComponent<Rigidbody2D>().gravityScale;
        // Launch speed is sqrt(2·g·h); for example, g 9.81, scale 1 and h 2 give about 6.26, which
        // is the height-2 speed when the body's mass is 1.
        m_fTotalJumpForce = (2.0f * (-Physics2D.gravity.y * GetComponent<Rigidbody2D>().gravityScale) * m_fMaxJumpHeight);
        m_fTotalJumpForce = Mathf.Sqrt(m_fTotalJumpForce);
    }

    void Update()
    {

    }

    public void Jump()
    {
        m_bIsJumping = true;
        m_fStartJumpHeight = gameObject.transform.position.y;

        GetComponent<Rigidbody2D>().AddForce(new Vector2(0.0f, m_fTotalJumpForce), ForceMode2D.Impulse);
    }

    public void StopJump()
    {
        m_bIsJumping = false;
        SetZeroVelocity();
    }

    private void SetZeroVelocity()
    {
        Vector2 currentVelocity = GetComponent<Rigidbody2D>().velocity;
        GetComponent<Rigidbody2D>().velocity = new Vector2(currentVelocity.x, 0);
        // Pushes up by the scaled gravity magnitude, which cancels gravity for a body of mass 1.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(0, m_fZeroGravity), ForceMode2D.Force);
    }

    void FixedUpdate()
    {
        if (!m_bIsJumping)
            return;

        if (m_fHangTimeRemaining > 0.0f)
        {
            m_fHangTimeRemaining -= Time.fixedDeltaTime;

            if (m_fHangTimeRemaining <= 0.0f)
            {
                StopJump();
            }
            // This still runs on the step that ends the hang, so the fall starts from rest.
            SetZeroVelocity();
            return;
        }
        else if (GetComponent<Rigidbody2D>().velocity.y <= 0.0f)
        {
            // At the apex (vertical velocity at or below zero) the hang starts, and the following
            // steps hold the body there.
            m_fHangTimeRemaining = m_fHangTimeDuration;
            return;
        }
    }

    void UpdateVelocity(float fForce)
    {
        Vector2 currentVelocity = GetComponent<Rigidbody2D>().velocity;
        GetComponent<Rigidbody2D>().velocity = new Vector2(currentVelocity.x, fForce);
    }
}
