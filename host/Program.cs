// The game's start: sets the project's settings, builds the scene from data/ and runs its frames with a
// device's input read from a file (or standard input), one timed line each, until the input ends.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Program
{
	private const string SCENE_NAME = "Main";
	private const int SEED = 1;	// a fixed seed, so an input file plays the same every time

	//_____________________________________________________
	public static int Main(string[] args)
	{
		string strInput = null;
		string strPersistent = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data-dir")
			{
				strPersistent = args[++i];
			}
			else
			{
				strInput = args[i];
			}
		}
		if (strPersistent == null)
		{
			strPersistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "runner");
		}
		string strDataPath = FindDataPath();
		TextReader input = (strInput == null || strInput == "-") ? Console.In : new StreamReader(strInput);

		EngineHost.Reset();
		ApplySettings(SceneBuilder.Load(Path.Combine(strDataPath, "settings.json")));
		EngineHost.DataPath = strDataPath;
		EngineHost.PersistentDataPath = strPersistent;
		UnityEngine.Random.InitState(SEED);

		JsonElement scene = SceneBuilder.Load(Path.Combine(strDataPath, "scene.json"));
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
