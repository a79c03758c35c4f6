// The device: plays the input file's timed lines as touches and button presses, and prints what the
// screen would show (the plain stand-in for the renderer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Device
{
	private const int FINGER = 0;
	private const int SWIPE_FRAMES = 4;
	private const int PRESS_FRAMES = 6;	// a finger rests on a button for a tenth of a second
	private const float SWIPE_LENGTH = 1.5f;	// times the game's threshold
	private static readonly string[] ANIMATIONS = { "Jumping", "Falling", "Ducking", "Sprinting" };

	//_____________________________________________________
	// Each line: "<seconds since start> <action>", actions: press <object>, tap, swipe up|down|right,
	// screen, quit. Blank lines and lines starting with # are skipped.
	public static void Play(TextReader input)
	{
		string strLine;
		while ((strLine = input.ReadLine()) != null)
		{
			strLine = strLine.Trim();
			if (strLine.Length == 0 || strLine.StartsWith("#"))
			{
				continue;
			}
			string[] words = strLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			float fTime = float.Parse(words[0], CultureInfo.InvariantCulture);
			while (Time.realtimeSinceStartup < fTime - 1e-4f)
			{
				EngineHost.Step();
			}
			EngineHost.Log.WriteLine("[device] " + Time.realtimeSinceStartup.ToString("0.00", CultureInfo.InvariantCulture) + " " + string.Join(" ", words, 1, words.Length - 1));
			switch (words[1])
			{
				case "press":
					Press(words[2]);
					break;
				case "tap":
					Gesture(Vector2.zero);
					break;
				case "swipe":
					Swipe(words[2]);
					break;
				case "screen":
					Screen();
					break;
				case "quit":
					EngineHost.Quit();
					return;
				default:
					EngineHost.Log.WriteLine("[device] unknown action '" + words[1] + "'");
					break;
			}
		}
	}

	#region Touches
	//_____________________________________________________
	private static void Press(string strName)
	{
		GameObject go = GameObject.Find(strName);
		if (go == null)
		{
			EngineHost.Log.WriteLine("[device] nothing called '" + strName + "' on screen");
			return;
		}
		EngineHost.PointerDown(go);
		for (int i = 0; i < PRESS_FRAMES; i++)
		{
			EngineHost.Step();
		}
		EngineHost.PointerUp(go);
		EngineHost.Step();
	}

	//_____________________________________________________
	private static void Swipe(string strDirection)
	{
		GameStats stats = GameManager.Instance.GameStats;
		switch (strDirection)
		{
			case "up":
				Gesture(Vector2.up * Mathf.Sqrt(stats.MinHighJumpSwipeDistanceSqr) * SWIPE_LENGTH);
				break;
			case "down":
				Gesture(Vector2.down * Mathf.Sqrt(stats.MinDuckSwipeDistanceSqr) * SWIPE_LENGTH);
				break;
			case "right":
				Gesture(Vector2.right * Mathf.Sqrt(stats.MinSprintSwipeDistanceSqr) * SWIPE_LENGTH);
				break;
			default:
				EngineHost.Log.WriteLine("[device] unknown swipe '" + strDirection + "'");
				break;
		}
	}

	//_____________________________________________________
	// A finger down in the middle of the screen, moved by the given pixels over a few frames, and lifted;
	// with no move it is a tap.
	private static void Gesture(Vector2 fv2Move)
	{
		Vector2 fv2Start = new Vector2(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f);
		int nFrames = fv2Move == Vector2.zero ? 1 : SWIPE_FRAMES;
		EngineHost.TouchDown(FINGER, fv2Start);
		EngineHost.Step();
		for (int i = 1; i <= nFrames; i++)
		{
			EngineHost.TouchMove(FINGER, fv2Start + fv2Move * ((float)i / nFrames));
			EngineHost.Step();
		}
		EngineHost.TouchUp(FINGER);
		EngineHost.Step();
	}
	#endregion

	#region Screen
	//_____________________________________________________
	// The active menus' texts and images, the HUD's distance and throttle, and what lies in the main camera's view.
	private static void Screen()
	{
		TextWriter log = EngineHost.Log;
		foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
		{
			StringBuilder line = new StringBuilder();
			foreach (Text text in canvas.GetComponentsInChildren<Text>())
			{
				if (text.enabled && !string.IsNullOrEmpty(text.text))
				{
					line.Append(" \"" + text.text.Replace("\n", " ") + "\"");
				}
			}
			foreach (Image image in canvas.GetComponentsInChildren<Image>())
			{
				if (image.enabled && image.sprite != null)
				{
					float fScale = image.transform.localScale.x;
					line.Append(" [" + image.name + ": " + image.sprite.name + (Mathf.Abs(fScale - 1f) < 0.005f ? "" : " x" + fScale.ToString("0.00", CultureInfo.InvariantCulture)) + "]");
				}
			}
			if (line.Length > 0)
			{
				log.WriteLine("[screen] menu " + Label(canvas.transform) + ":" + line);
			}
		}

		Handler_IngameMenu hud = GUIManager.Instance.HandlerInGame;
		if (hud != null && hud.gameObject.activeInHierarchy)
		{
			log.WriteLine("[screen] hud: distance " + (int)ScoreManager.Instance.CurrentRaceDistance + ", throttle " + hud.Throttle.chargedValue.ToString("0.00", CultureInfo.InvariantCulture) + (hud.Throttle.IsBoostEnabled ? " (boost ready)" : ""));
		}

		Camera camera = Camera.main;
		Vector3 fv3Min = camera.ViewportToWorldPoint(Vector3.zero);
		Vector3 fv3Max = camera.ViewportToWorldPoint(Vector3.one);
		float fTilt = camera.transform.eulerAngles.z > 180f ? camera.transform.eulerAngles.z - 360f : camera.transform.eulerAngles.z;
		log.WriteLine("[screen] view x " + F(fv3Min.x) + ".." + F(fv3Max.x) + ", y " + F(fv3Min.y) + ".." + F(fv3Max.y) + (Mathf.Abs(fTilt) < 0.05f ? "" : ", tilted " + F(fTilt) + " degrees") + ":");
		var seen = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()
			.Where(r => r.enabled && r.sprite != null && r.bounds.max.x >= fv3Min.x && r.bounds.min.x <= fv3Max.x && r.bounds.max.y >= fv3Min.y && r.bounds.min.y <= fv3Max.y)
			.OrderBy(r => r.sortingLayerName).ThenBy(r => r.bounds.center.x)
			.GroupBy(r => r.sortingLayerName);
		foreach (var layer in seen)
		{
			log.WriteLine("[screen]   " + layer.Key + ": " + string.Join(", ", layer.Select(r => Label(r.transform) + (r.sprite.name == r.name ? "" : ":" + r.sprite.name) + Animation(r) + "@" + F(r.bounds.center.x) + "," + F(r.bounds.center.y))));
		}
	}

	//_____________________________________________________
	// The animation a sprite's animator plays, from the flags the game sets on it (the states of the
	// sheep's animator controller), e.g. "(jumping)".
	private static string Animation(SpriteRenderer r)
	{
		Animator animator = r.GetComponent<Animator>();
		if (animator == null)
		{
			return "";
		}
		string[] states = ANIMATIONS.Where(state => animator.GetBool("Is" + state)).ToArray();
		return states.Length == 0 ? "" : "(" + string.Join(",", states).ToLowerInvariant() + ")";
	}

	//_____________________________________________________
	// The object's name, after its top parent's when it has one, without "(Clone)".
	private static string Label(Transform t)
	{
		Transform root = t.root;
		return (root == t ? t.name : root.name + "/" + t.name).Replace("(Clone)", "");
	}

	//_____________________________________________________
	private static string F(float f)
	{
		return f.ToString("0.0", CultureInfo.InvariantCulture);
	}
	#endregion
}
