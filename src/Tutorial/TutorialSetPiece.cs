// The base of the tutorial's set pieces: a stretch of track that TutorialManager places ahead of the
// flock, whose trigger at its right end tells the manager that the player has reached the stage's prompt.
using UnityEngine;

public class TutorialSetPiece : MonoBehaviour
{
	[SerializeField]
	private TutorialTrigger m_Trigger;

	// True once the set piece, up to the right edge of its trigger, is behind the camera's left edge.
	public bool IsOffScreenLeft
	{
		get { return Camera.main.WorldToViewportPoint(m_Trigger.GetComponent<Collider2D>().bounds.max).x < 0f; }
	}

	//_____________________________________________________
	protected virtual void Awake()
	{
		m_Trigger.RegisterCallback(OnTriggerReached);
	}

	//_____________________________________________________
	protected virtual void Start()
	{
	}

	//_____________________________________________________
	protected virtual void OnDestroy()
	{
	}

	//_____________________________________________________
	private void OnTriggerReached()
	{
		MonoSingleton<TutorialManager>.Instance.OnSetPieceTriggerEnter(this);
	}
}
