/*
 * Shows a child Image while the Slip animation plays: Awake hides it, and Play enables it,
 * restarts the state from time 0 and plays a sound, after which Invoke calls Stop by name once the
 * clip length has passed to hide it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlipManager : MonoBehaviour {

	public AnimationClip m_AnimToPlay;

	private Image m_Image;
	private Animator m_Animator;

	private int m_AnimID;
	float m_length;

	void Awake()
	{
		m_Image = GetComponentInChildren<Image>();
		m_Animator = GetComponentInChildren<Animator>();
		m_AnimID = Animator.StringToHash("Slip");
		m_length = m_AnimToPlay.length;
		Stop();
	}
	
	public void Play()
	{
		m_Image.enabled = true;
		m_Animator.Play(m_AnimID, -1, 0);
		AudioController.Play("SFX_SlipHighScore");

		Invoke("Stop", m_length);
	}

	void Stop()
	{
		m_Image.enabled = false;
	}
}
