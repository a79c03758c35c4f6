/*
 * Gives a UI image button press feedback and a callback: pressing scales it up and switches off
 * the game's input, and releasing restores both and runs the action set through SetAction, playing
 * its sound first if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public delegate void ButtonPressedDelegate();
	ButtonPressedDelegate buttonPressedDelegate;
	Vector3 startScale;
	float downAnimationTime = 0.4f;
	float upAnimationTime = 0.4f;

	string m_AudioId;

	bool m_bIsInputEnabled;

	// Use this for initialization
	void Start()
	{
		// Captured once, so both tweens scale relative to the startup size; for example (1,1,1)
		// grows to (1.2,1.2,1.2) over 0.4 s and returns to (1,1,1).
		startScale = transform.localScale;
	}

	public void OnPointerDown(PointerEventData data)
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", startScale * 1.2f, "time", downAnimationTime));
		// Saves the input state before disabling it, so OnPointerUp can restore whatever was
		// there.
		m_bIsInputEnabled = MonoSingleton<GameManager>.Instance.Input.IsEnabled;
		MonoSingleton<GameManager>.Instance.Input.IsEnabled = false;
	}

	public void OnPointerUp(PointerEventData data)
	{
		MonoSingleton<GameManager>.Instance.Input.IsEnabled = m_bIsInputEnabled;
		m_bIsInputEnabled = false;

		OnButtonPressed();

		iTween.ScaleTo(gameObject, iTween.Hash("scale", startScale, "time", upAnimationTime));
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public void SetAction(ButtonPressedDelegate action)
	{
		buttonPressedDelegate = action;
	}

	public void SetImage(Sprite s)
	{
		gameObject.GetComponent<Image>().sprite = s;
	}

	public void SetAudioId(string audioIdStr)
	{
		m_AudioId = audioIdStr;
	}

	public void OnButtonPressed()
	{
		if (buttonPressedDelegate != null)
		{
			// Sound plays only when an action is set and the id is not null.
			if (m_AudioId != null)
			{
				AudioController.Play (m_AudioId);
			}

			buttonPressedDelegate ();
		}
	}
}
