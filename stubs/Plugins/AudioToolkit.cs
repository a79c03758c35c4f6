// Stand-in for the audio toolkit's AudioController, AudioObject and ObjectPoolController: sounds are printed, not heard.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
	private static AudioObject s_Music;

	public static AudioObject Play(string audioID)
	{
		return AudioObject.Create(audioID, false, null, 0.0, 1f, 0f);
	}

	// One music at a time: a new one stops the old.
	public static AudioObject PlayMusic(string audioID)
	{
		if (s_Music != null)
		{
			s_Music.Stop();
		}
		s_Music = AudioObject.Create(audioID, true, null, 0.0, 1f, 0f);
		return s_Music;
	}

	// Starts deltaTime seconds after playsAfter has stopped.
	public static AudioObject PlayAfter(string audioID, AudioObject playsAfter, double deltaTime = 0.0, float volume = 1f, float startTime = 0f)
	{
		return AudioObject.Create(audioID, false, playsAfter, deltaTime, volume, startTime);
	}
}

//______________________________________________________

// One playing (or waiting) sound, on its own GameObject, destroyed when it stops.
public class AudioObject : MonoBehaviour
{
	// No clip lengths exist here, so every sound but music lasts this long.
	private const float SOUND_LENGTH = 1f;

	private string		m_AudioID;
	private bool		m_bMusic;
	private AudioObject	m_PlaysAfter;
	private float		m_fDelay;
	private float		m_fRemaining;
	private float		m_fVolume;
	private float		m_fFadeRate;
	private bool		m_bStarted;
	private bool		m_bStopped;

	public float volume
	{
		get { return m_fVolume; }
		set { m_fVolume = value; }
	}

	internal static AudioObject Create(string audioID, bool bMusic, AudioObject playsAfter, double delay, float fVolume, float fStartTime)
	{
		AudioObject audio = new GameObject("AudioObject " + audioID).AddComponent<AudioObject>();
		audio.m_AudioID = audioID;
		audio.m_bMusic = bMusic;
		audio.m_PlaysAfter = playsAfter;
		audio.m_fDelay = (float)delay;
		audio.m_fRemaining = SOUND_LENGTH - fStartTime;
		audio.m_fVolume = fVolume;
		if (playsAfter == null && delay <= 0.0)
		{
			audio.Begin();
		}
		return audio;
	}

	// True from the call that made it (even while it waits to start) until it stops.
	public bool IsPlaying()
	{
		return !m_bStopped;
	}

	public void Stop()
	{
		if (m_bStopped)
		{
			return;
		}
		m_bStopped = true;
		Destroy(gameObject);
	}

	// Fades the volume to zero over fadeOut seconds, then stops.
	public void Stop(float fadeOut)
	{
		if (fadeOut <= 0f || !m_bStarted)
		{
			Stop();
			return;
		}
		m_fFadeRate = m_fVolume / fadeOut;
	}

	private void Begin()
	{
		m_bStarted = true;
		Debug.Log((m_bMusic ? "[audio] music " : "[audio] play ") + m_AudioID);
	}

	void Update()
	{
		if (m_bStopped)
		{
			return;
		}
		float fDeltaTime = Time.deltaTime;
		if (!m_bStarted)
		{
			if (m_PlaysAfter != null && m_PlaysAfter.IsPlaying())
			{
				return;
			}
			m_PlaysAfter = null;
			m_fDelay -= fDeltaTime;
			if (m_fDelay > 0f)
			{
				return;
			}
			Begin();
		}

		if (m_fFadeRate > 0f)
		{
			m_fVolume -= m_fFadeRate * fDeltaTime;
			if (m_fVolume <= 0f)
			{
				m_fVolume = 0f;
				Stop();
				return;
			}
		}
		m_fRemaining -= fDeltaTime;
		if (!m_bMusic && m_fRemaining <= 0f)
		{
			Stop();
		}
	}
}

//______________________________________________________

// Hands back deactivated copies of a prefab before it makes new ones.
public static class ObjectPoolController
{
	// Free copies by prefab, and the prefab of each copy the pool made.
	private static readonly Dictionary<GameObject, List<GameObject>> s_FreeCopies = new Dictionary<GameObject, List<GameObject>>();
	private static readonly Dictionary<GameObject, GameObject> s_PrefabOfCopy = new Dictionary<GameObject, GameObject>();

	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> freeCopies;
		if (s_FreeCopies.TryGetValue(prefab, out freeCopies))
		{
			while (freeCopies.Count > 0)
			{
				GameObject copy = freeCopies[freeCopies.Count - 1];
				freeCopies.RemoveAt(freeCopies.Count - 1);
				// Skips copies destroyed with their scene.
				if (copy != null)
				{
					copy.transform.position = position;
					copy.transform.rotation = rotation;
					copy.SetActive(true);
					// As the toolkit's pool does, a copy handed out again is sent Awake and Start again.
					copy.BroadcastMessage("Awake", SendMessageOptions.DontRequireReceiver);
					copy.BroadcastMessage("Start", SendMessageOptions.DontRequireReceiver);
					return copy;
				}
			}
		}
		GameObject newCopy = (GameObject)Object.Instantiate(prefab, position, rotation);
		s_PrefabOfCopy[newCopy] = prefab;
		return newCopy;
	}

	// Deactivates a copy the pool made and keeps it; destroys anything else.
	public static void Destroy(GameObject go)
	{
		GameObject prefab;
		if (!s_PrefabOfCopy.TryGetValue(go, out prefab))
		{
			Object.Destroy(go);
			return;
		}
		go.SetActive(false);
		List<GameObject> freeCopies;
		if (!s_FreeCopies.TryGetValue(prefab, out freeCopies))
		{
			freeCopies = new List<GameObject>();
			s_FreeCopies[prefab] = freeCopies;
		}
		if (!freeCopies.Contains(go))
		{
			freeCopies.Add(go);
		}
	}
}
