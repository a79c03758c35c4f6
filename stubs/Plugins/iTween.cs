// Stand-in for the iTween tweening plug-in: each tween is an iTween component on the tweened object, run by its Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// Each family has an In, Out and InOut curve, in that order (see Ease).
	public enum EaseType
	{
		linear,
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInBack, easeOutBack, easeInOutBack
	}

	private enum ETweenKind
	{
		Value,
		Scale,
		Shake,
		Punch
	}

	private const float DEFAULT_TIME = 1f;
	private const EaseType DEFAULT_EASE = EaseType.easeOutExpo;
	private const float PUNCH_SWINGS = 3f;

	// Every running tween, so Stop and StopByName can find them.
	private static readonly List<iTween> s_Tweens = new List<iTween>();

	private ETweenKind	m_eKind;
	private string		m_Name;
	private EaseType	m_eEaseType;
	private float		m_fTime;
	private float		m_fDelay;
	private float		m_fElapsed;
	private bool		m_bStarted;
	private object		m_From;
	private object		m_To;
	private float		m_fAmount;
	private Vector3		m_vStartEuler;
	private GameObject	m_UpdateTarget;
	private string		m_OnUpdate;
	private GameObject	m_CompleteTarget;
	private string		m_OnComplete;
	private object		m_CompleteParams;

	#region Public API
	//______________________________________________________

	// Pairs of key and value; keys are matched without regard to case.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// "from" to "to" (float, Vector2 or Vector3), sent each frame to the "onupdate" method.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, ETweenKind.Value);
	}

	// Local scale to "scale".
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, ETweenKind.Scale);
	}

	// Random z rotation offsets of up to "z" degrees, decaying to none over "time".
	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, ETweenKind.Shake);
	}

	// A z rotation swing of "z" degrees, decaying to none over "time".
	public static void PunchRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, ETweenKind.Punch);
	}

	public static void Stop(GameObject target)
	{
		StopWhere(tween => tween.gameObject == target);
	}

	public static void StopByName(GameObject target, string name)
	{
		StopWhere(tween => tween.gameObject == target && tween.m_Name == name);
	}
	#endregion

	#region Tween
	//______________________________________________________

	private static void Launch(GameObject target, Hashtable args, ETweenKind kind)
	{
		args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		// A new scale, shake or punch replaces the one of the same kind already on the object.
		if (kind != ETweenKind.Value)
		{
			StopWhere(tween => tween.gameObject == target && tween.m_eKind == kind);
		}

		iTween tween = target.AddComponent<iTween>();
		tween.m_eKind = kind;
		tween.m_Name = args["name"] as string;
		tween.m_fTime = GetFloat(args, "time", DEFAULT_TIME);
		tween.m_fDelay = GetFloat(args, "delay", 0f);
		tween.m_eEaseType = GetEaseType(args["easetype"]);
		tween.m_From = ToFloatIfNumber(args["from"]);
		tween.m_To = ToFloatIfNumber(kind == ETweenKind.Scale ? args["scale"] : args["to"]);
		tween.m_fAmount = GetFloat(args, "z", 0f);
		tween.m_OnUpdate = args["onupdate"] as string;
		tween.m_UpdateTarget = args["onupdatetarget"] is GameObject ? (GameObject)args["onupdatetarget"] : target;
		tween.m_OnComplete = args["oncomplete"] as string;
		tween.m_CompleteTarget = args["oncompletetarget"] is GameObject ? (GameObject)args["oncompletetarget"] : target;
		tween.m_CompleteParams = args["oncompleteparams"];
		s_Tweens.Add(tween);
	}

	void Update()
	{
		float fDeltaTime = Time.deltaTime;
		if (m_fDelay > 0f)
		{
			m_fDelay -= fDeltaTime;
			return;
		}
		if (!m_bStarted)
		{
			m_bStarted = true;
			if (m_eKind == ETweenKind.Scale)
			{
				m_From = transform.localScale;
			}
			m_vStartEuler = transform.localEulerAngles;
		}

		m_fElapsed += fDeltaTime;
		float t = m_fTime > 0f ? Mathf.Clamp01(m_fElapsed / m_fTime) : 1f;
		Apply(t);
		if (t >= 1f)
		{
			Finish(true);
		}
	}

	private void Apply(float t)
	{
		switch (m_eKind)
		{
			case ETweenKind.Value:
				if (!string.IsNullOrEmpty(m_OnUpdate))
				{
					m_UpdateTarget.SendMessage(m_OnUpdate, Lerp(m_From, m_To, Ease(m_eEaseType, t)), SendMessageOptions.DontRequireReceiver);
				}
				break;
			case ETweenKind.Scale:
				transform.localScale = (Vector3)Lerp(m_From, m_To, Ease(m_eEaseType, t));
				break;
			case ETweenKind.Shake:
				SetRotationOffset(t < 1f ? UnityEngine.Random.Range(-1f, 1f) * m_fAmount * (1f - t) : 0f);
				break;
			case ETweenKind.Punch:
				SetRotationOffset(m_fAmount * Mathf.Sin(t * Mathf.PI * 2f * PUNCH_SWINGS) * (1f - t));
				break;
		}
	}

	private void SetRotationOffset(float fDegrees)
	{
		Vector3 euler = m_vStartEuler;
		euler.z += fDegrees;
		transform.localEulerAngles = euler;
	}

	private void Finish(bool bCompleted)
	{
		s_Tweens.Remove(this);
		Destroy(this);
		if (bCompleted && !string.IsNullOrEmpty(m_OnComplete))
		{
			m_CompleteTarget.SendMessage(m_OnComplete, m_CompleteParams, SendMessageOptions.DontRequireReceiver);
		}
	}

	private static void StopWhere(Predicate<iTween> match)
	{
		// Tweens whose object was destroyed are dropped first.
		s_Tweens.RemoveAll(tween => tween == null);
		foreach (iTween tween in s_Tweens.FindAll(match))
		{
			tween.Finish(false);
		}
	}
	#endregion

	#region Values and curves
	//______________________________________________________

	private static float GetFloat(Hashtable args, string key, float fDefault)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fDefault;
	}

	private static EaseType GetEaseType(object value)
	{
		if (value == null)
		{
			return DEFAULT_EASE;
		}
		return value is EaseType ? (EaseType)value : (EaseType)Enum.Parse(typeof(EaseType), value.ToString(), true);
	}

	// Ints and doubles are tweened as floats.
	private static object ToFloatIfNumber(object value)
	{
		return value is int || value is double ? (object)Convert.ToSingle(value) : value;
	}

	private static object Lerp(object from, object to, float e)
	{
		if (from is Vector3)
		{
			return (Vector3)from + ((Vector3)to - (Vector3)from) * e;
		}
		if (from is Vector2)
		{
			return (Vector2)from + ((Vector2)to - (Vector2)from) * e;
		}
		return (float)from + ((float)to - (float)from) * e;
	}

	// Out and InOut are built from the family's In curve.
	private static float Ease(EaseType easeType, float t)
	{
		if (easeType == EaseType.linear)
		{
			return t;
		}
		int iFamily = ((int)easeType - 1) / 3;
		switch (((int)easeType - 1) % 3)
		{
			case 0:
				return EaseIn(iFamily, t);
			case 1:
				return 1f - EaseIn(iFamily, 1f - t);
			default:
				return t < 0.5f ? EaseIn(iFamily, 2f * t) / 2f : 1f - EaseIn(iFamily, 2f - 2f * t) / 2f;
		}
	}

	private static float EaseIn(int iFamily, float t)
	{
		switch (iFamily)
		{
			case 0:
				return t * t;
			case 1:
				return t * t * t;
			case 2:
				return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case 3:
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			default:
				const float BACK = 1.70158f;
				return t * t * ((BACK + 1f) * t - BACK);
		}
	}
	#endregion
}
