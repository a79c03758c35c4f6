/*
 * Casts rays straight down each frame to find hazards and ground under a sheep, reporting hazards
 * to GameManager and grounding to PlayerController. A hazard hit is handled first and skips the
 * grounding update for that frame. Checks stay off until Enable is called, which PlayerController
 * does on resume and when ground collision is enabled.
 */
using UnityEngine;

public class PlayerGroundCollisionController : MonoBehaviour
{
    private float m_RaycastDistance = 1.4f;

    [SerializeField]    private PlayerController m_Player;
    [SerializeField]    private Collider2D       m_CircleCollider;
                        private Transform        m_CircleColliderTransform;
                        private bool             m_bIsEnabled;
                        private int              jumpableLayerMask;

    void Start ()
    {
        jumpableLayerMask = (1 << LayerMask.NameToLayer("Obstacle")) | (1 << LayerMask.NameToLayer("Floor")) | (1 << LayerMask.NameToLayer("Platform")) | (1 << LayerMask.NameToLayer("Ramp"));
        m_CircleColliderTransform = m_CircleCollider.gameObject.transform;
		m_Player.SetIsGrounded(true);
    }

	void Update()
	{
		if (m_bIsEnabled == false)
		{
			return;
		}

		Obstacle obstacle = null;
		if (HitObstacle(ref obstacle))
		{
			MonoSingleton<GameManager>.Instance.OnPlayerHitObstacle(obstacle);
			return;
		}
		
		m_Player.SetIsGrounded(CheckIsGrounded());
    }

	/// <summary>
	/// Only the nearest Obstacle-layer collider within 1.4 units below the circle collider's centre
	/// counts, and only if tagged Hazard. The obstacle is null when that object has no Obstacle
	/// component.
	/// </summary>
	bool HitObstacle(ref Obstacle obstacle)
	{
        LayerMask mask = 1 << LayerMask.NameToLayer("Obstacle");
        RaycastHit2D hitInfo = Physics2D.Raycast(GetRayPosition(), -Vector2.up, m_RaycastDistance, mask);
        Collider2D hit = hitInfo.collider;
        
        obstacle = null;

        if (hit == null)
        {
            return false;
        }

        if (hit.gameObject.tag != "Hazard")
        {
            return false;
        }
        
        obstacle = hit.GetComponent<Obstacle>();
        
        return true;
	}

	bool CheckIsGrounded()
	{
		RaycastHit2D hitInfo = Physics2D.Raycast(gameObject.transform.position, -Vector2.up, m_RaycastDistance, jumpableLayerMask);
		return hitInfo.collider != null;
    }

	Vector2 GetRayPosition()
	{
		Vector3 fv3Position = m_CircleColliderTransform.position;
		Vector2 offset = new Vector2(fv3Position.x, fv3Position.y);
		return offset + m_CircleCollider.offset;
    }

    void FixedUpdate ()
    {
    }

	public void Enable()
	{
		Enable(true);
	}

	public void Disable()
	{
		Enable(false);
	}

	private void Enable(bool bEnable)
	{
		m_bIsEnabled = bEnable;
	}
}
