/*
 * Sizes and aims an extending grabber arm. Length stretches the pole's x scale and moves the head
 * to the tip, and angle sets the object's z rotation.
 */
using System;
using Spine.Unity;
using UnityEngine;
using Spine;

/** A class that controls the size and angle of the Trumper's grabber arm. */
public class GrabberController : MonoBehaviour
{
	public float  _length;
	public float  _angle;

	public GameObject pole;
	public GameObject head;
	public CheapLightning m_Effects;
	public ArmState armState;
	public enum ArmState
	{
		idle,
		extending,
		retracting,
	}

	[SerializeField]
	private float _scaleToWorldConverter = 0.28f;

	/** Sets the length of the Trumper's grabber arm. */
	public float Length 
	{
		get { return _length; }
		set { SetGrabberLength(value); }
	}

	/** Sets the angle of the Trumper's grabber arm, mesured in degrees from the Right. */
	public float Angle
	{
		get { return _angle; }
		set { SetGrabberAngle(value); }
	}
		
	public void SetGrabberLength(float newLength)
	{
		_length = newLength;
		
		// Update the lengths of the Pole object's scale
		Vector3 scale = pole.transform.localScale;
		// With the default converter of 0.28, a length of 5 gives an x scale of 1.4, while the
		// head sits 5 units out in local space.
		scale.x = newLength * _scaleToWorldConverter;
		pole.transform.localScale = scale;
		
		// Update the position of the head Game Object
		Vector3 pos = head.transform.localPosition;
		pos.x = newLength;
		head.transform.localPosition = pos;

		if (m_Effects != null)
		{
			m_Effects.SetSize(newLength);
		}
	}

	public void SetGrabberAngle(float newAngle)
	{
		_angle = newAngle;

		// The angle replaces the whole rotation, so any x or y tilt is cleared.
		transform.eulerAngles = new Vector3(0, 0, newAngle);
	}
}
