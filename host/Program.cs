// The game's start: sets the project's settings, builds the scene from data/ and runs its frames with a
// device's input read from a file (or standard input), one timed line each, until the input ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Program
{
	private const string SCENE_NAME = "Main";

	private static string s_DataPath;

	//_____________________________________________________
	public static int Main(string[] args)
	{
		string strInput = null;
		string strPersistent = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		int nSeed = 1;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--seed":
					nSeed = int.Parse(args[++i]);
					break;
				case "--data-dir":
					strPersistent = args[++i];
					break;
				default:
					strInput = args[i];
					break;
			}
		}
		if (string.IsNullOrEmpty(strPersistent))
		{
			strPersistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "runner");
		}
		s_DataPath = FindDataPath();
		TextReader input = (strInput == null || strInput == "-") ? Console.In : new StreamReader(strInput);

		EngineHost.Reset();
		EngineHost.Log = Console.Out;
		ApplySettings(SceneBuilder.Load(Path.Combine(s_DataPath, "settings.json")));
		EngineHost.DataPath = s_DataPath;
		EngineHost.PersistentDataPath = strPersistent;
		UnityEngine.Random.InitState(nSeed);

		JsonElement scene = SceneBuilder.Load(Path.Combine(s_DataPath, "scene.json"));
		EngineHost.RegisterScene(SCENE_NAME, () => SceneBuilder.Build(scene));
		EngineHost.LoadScene(SCENE_NAME);

		Device.Play(input);
		return 0;
	}

	//_____________________________________________________
	// The folder holding scene.json: ./data, or data/ beside a parent of the program.
	private static string FindDataPath()
	{
		if (File.Exists(Path.Combine("data", "scene.json")))
		{
			return Path.GetFullPath("data");
		}
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if (File.Exists(Path.Combine(dir.FullName, "data", "scene.json")))
			{
				return Path.Combine(dir.FullName, "data");
			}
		}
		throw new Exception("data/scene.json not found");
	}

	//_____________________________________________________
	// The project's settings: layer names, ignored layer pairs, gravity, the fixed step and the device's screen.
	private static void ApplySettings(JsonElement settings)
	{
		foreach (JsonProperty layer in settings.GetProperty("layers").EnumerateObject())
		{
			EngineHost.SetLayerName(int.Parse(layer.Name), layer.Value.GetString());
		}
		foreach (JsonElement pair in settings.GetProperty("ignoreLayerCollisions").EnumerateArray())
		{
			Physics2D.IgnoreLayerCollision(SceneBuilder.Layer(pair[0].GetString()), SceneBuilder.Layer(pair[1].GetString()), true);
		}
		JsonElement gravity = settings.GetProperty("gravity");
		Physics2D.gravity = new Vector2(gravity[0].GetSingle(), gravity[1].GetSingle());
		Time.fixedDeltaTime = settings.GetProperty("fixedTimestep").GetSingle();
		JsonElement screen = settings.GetProperty("screen");
		EngineHost.SetScreen(screen[0].GetInt32(), screen[1].GetInt32(), screen[2].GetSingle());
	}
}
