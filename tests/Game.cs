// Test helpers: each test starts from a fresh engine with a new player's data folder, launches the game
// as the start program does, and plays a device's touches and button presses.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static StringWriter Log;
	public static string DataDir;

	// A fresh engine, the game's statics cleared, the log captured and PlayerPrefs in the given (or a new) folder.
	public static string Fresh(string strDataDir = null)
	{
		EngineHost.Reset();
		Log = new StringWriter();
		EngineHost.Log = Log;
		DataDir = strDataDir ?? Directory.CreateTempSubdirectory("flock").FullName;
		EngineHost.PersistentDataPath = DataDir;

		// A new process: no singleton has seen the application quit, no one listens to the game's events.
		foreach (Type type in typeof(GameManager).Assembly.GetTypes())
		{
			if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(MonoSingleton<>))
			{
				type.BaseType.GetField("applicationIsQuitting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			}
		}
		foreach (FieldInfo field in typeof(EventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
		{
			if (typeof(Delegate).IsAssignableFrom(field.FieldType))
			{
				field.SetValue(null, null);
			}
		}
		Lib("Events", "listeners");
		Lib("Delays", "delays");
		typeof(GameManager).Assembly.GetType("com.draritec.lib.Textures").GetField("loaders", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		return DataDir;
	}

	// The saved data of a player who has done the tutorial.
	public static void TutorialDone()
	{
		PlayerPrefs.SetInt("tut_complete", 1);
		PlayerPrefs.Save();
	}

	private static void Lib(string strClass, string strField)
	{
		object collection = typeof(GameManager).Assembly.GetType("com.draritec.lib." + strClass).GetField(strField, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		collection.GetType().GetMethod("Clear").Invoke(collection, null);
	}

	// Launches the game through the start program's own entry (its settings and scene), then runs the first frame.
	public static string Launch(string strDataDir = null)
	{
		strDataDir = Fresh(strDataDir);
		string strInput = Path.Combine(strDataDir, "input.txt");
		File.WriteAllText(strInput, "");
		Program.Main(new[] { "--data-dir", strDataDir, strInput });
		EngineHost.Log = Log;
		EngineHost.Step();
		return strDataDir;
	}

	// Launches and presses Play (or the tutorial button), then runs until the round is under way.
	public static GameManager Play(bool bTutorialDone = true, string strButton = "bt_play")
	{
		Fresh();
		if (bTutorialDone)
		{
			TutorialDone();
		}
		Launch(DataDir);
		Press(strButton);
		Until(() => GameManager.Instance.IsGameRunning(), 10f);
		return GameManager.Instance;
	}

	// Sets a serialized field of the scene's assets or objects, as the editor's inspector would.
	public static void Set(object target, string strField, object value)
	{
		target.GetType().GetField(strField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	// The generator lays nothing more on the road.
	public static void ClearRoad()
	{
		BlockAppearanceStats ground = GameManager.Instance.GameRefs.DifficultyLevels[0].InGameGroundBlockAppearanceStats;
		Set(ground, "m_PercentageList", new float[0]);
		Set(ground, "m_DefaultPercentage", 0f);
		Set(GameManager.Instance.GameRefs.InGameCollectableAppearanceStats, "m_GroundAppearance", 0f);
	}

	// Runs frames until the condition holds; fails past the given seconds.
	public static void Until(Func<bool> condition, float fSeconds)
	{
		for (int i = 0; !condition(); i++)
		{
			Assert.True(i * EngineHost.FrameTime < fSeconds, "timed out after " + fSeconds + " s");
			EngineHost.Step();
		}
	}

	public static void Seconds(float fSeconds)
	{
		EngineHost.RunSeconds(fSeconds);
	}

	public static bool Logged(string strText)
	{
		return Log.ToString().Contains(strText);
	}

	#region Device
	// A finger down and up on the UI object of that name, as the event system delivers it.
	public static void Press(string strName)
	{
		GameObject go = GameObject.Find(strName);
		Assert.True(go != null, strName + " is not on screen");
		EngineHost.Press(go);
		EngineHost.Step();
	}

	public static void Tap()
	{
		Swipe(0f, 0f);
	}

	// A finger on the middle of the screen moved by the given centimetres over a few frames, then lifted.
	public static void Swipe(float fCmX, float fCmY, int nFrames = 4)
	{
		Vector2 fv2Start = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		Vector2 fv2Move = new Vector2(fCmX, fCmY) / 2.54f * Screen.dpi;
		EngineHost.TouchDown(0, fv2Start);
		EngineHost.Step();
		for (int i = 1; fv2Move != Vector2.zero && i <= nFrames; i++)
		{
			EngineHost.TouchMove(0, fv2Start + fv2Move * ((float)i / nFrames));
			EngineHost.Step();
		}
		EngineHost.TouchUp(0);
		EngineHost.Step();
	}
	#endregion
}
