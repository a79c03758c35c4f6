/*
 * Rescales the main camera's orthographic size once, after a delay, so the visible width matches a
 * 1.6 aspect, and exposes the scale factor statically.
 */
using UnityEngine;
using com.draritec.lib;

public class AspectHandler : MonoBehaviour
{
	private float m_initialOrthosize;
	private float m_defaultSize;
	private float m_targetAspect;
	private static float m_AspectModifier;
	public float DefaultSize { get { return m_defaultSize; } }
	
	public static float AspectModifier()
	{
		return m_AspectModifier;
	}

	void Awake () {
	}
	
	// Use this for initialization
	void Start ()
	{
		Delays.Invoke(Initialise, 2.0f, true);
	}

	void Initialise ()
	{
		m_initialOrthosize = Camera.main.orthographicSize;
		m_targetAspect = 1.6f;
		// A 16:9 screen gives 1.6 / 1.778 = 0.9, so an initial size of 5 becomes 4.5.
		// AspectModifier reads 0 until this runs.
		m_AspectModifier = 	m_targetAspect / Camera.main.aspect;
		m_defaultSize = m_initialOrthosize * m_AspectModifier;
		Camera.main.orthographicSize = m_defaultSize;
	}

}
