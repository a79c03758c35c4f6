// Stand-in for the Unity engine: Application (paths, platform, scene loading), PlayerPrefs in a file, Resources, Debug, Gizmos and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WP8Player = 20
	}

	public static class Application
	{
		internal static string s_DataPath;
		internal static string s_PersistentDataPath;

		// The game's data folder: the host's choice, else `data` in the repository root (the folder holding Assembly-CSharp.csproj) above the current directory.
		public static string dataPath
		{
			get
			{
				if (s_DataPath == null)
				{
					string dir = Directory.GetCurrentDirectory();
					for (string d = dir; d != null; d = Path.GetDirectoryName(d))
					{
						if (File.Exists(Path.Combine(d, "Assembly-CSharp.csproj")))
						{
							dir = d;
							break;
						}
					}
					s_DataPath = Path.Combine(dir, "data");
				}
				return s_DataPath;
			}
		}

		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

		// The host's choice, else a folder under the user's local data folder ($XDG_DATA_HOME on Linux); made when first asked for.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin", productName);
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}

		// An editor platform, so the game reads streaming assets from dataPath/StreamingAssets.
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
		/// <summary>
		/// Always true in this stub, whereas Unity gives false in a built player.
		/// </summary>
		public static bool isEditor { get { return true; } }
		/// <summary>
		/// A fixed name in this stub, where Unity returns the product name set in the player
		/// settings.
		/// </summary>
		public static string productName { get { return "Game"; } }

		#region Scenes

		public static int loadedLevel { get { return Engine.s_LoadedLevel; } }
		public static string loadedLevelName { get { return Engine.s_LoadedLevelName; } }

		// Loads at the end of this frame: every object not kept by DontDestroyOnLoad is destroyed, then the scene's builder runs.
		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name, null);
		}

		public static void LoadLevel(int index)
		{
			LoadLevel(index >= 0 && index < Engine.s_Scenes.Count ? Engine.s_Scenes[index].Key : "#" + index);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(levelName, op);
			return op;
		}

		#endregion

		public static void OpenURL(string url)
		{
			// Only logs the address in this stub; Unity opens it in the browser.
			EngineHost.Log.WriteLine("OpenURL: " + url);
		}

		public static void Quit()
		{
			// Quits the host even though isEditor is true here, whereas Unity ignores
			// Application.Quit in the editor.
			EngineHost.Quit();
		}
	}

	// Kept in PlayerPrefs.json under persistentDataPath: read on first use, written by Save and on quit.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_Data;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, object> Data
		{
			get
			{
				if (s_Data == null)
				{
					s_Data = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
						{
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							{
								string type = p.Value[0].GetString();
								JsonElement v = p.Value[1];
								s_Data[p.Name] = type == "int" ? v.GetInt32() : (type == "float" ? (object)v.GetSingle() : v.GetString());
							}
						}
					}
				}
				return s_Data;
			}
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }

		public static void Save()
		{
			if (s_Data == null)
			{
				return;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in s_Data)
					{
						w.WriteStartArray(pair.Key);
						if (pair.Value is int)
						{
							w.WriteStringValue("int");
							w.WriteNumberValue((int)pair.Value);
						}
						else if (pair.Value is float)
						{
							w.WriteStringValue("float");
							w.WriteNumberValue((float)pair.Value);
						}
						else
						{
							w.WriteStringValue("string");
							w.WriteStringValue((string)pair.Value);
						}
						w.WriteEndArray();
					}
					w.WriteEndObject();
				}
				File.WriteAllBytes(FilePath, stream.ToArray());
			}
		}
	}

	// Objects the host registered under a path, else files under dataPath/Resources (png, txt, json, bytes).
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			Object obj;
			if (s_Registered.TryGetValue(path, out obj) && type.IsInstanceOfType(obj) && obj)
			{
				return obj;
			}
			string key = type.Name + ":" + path;
			if (s_Loaded.TryGetValue(key, out obj) && obj)
			{
				return obj;
			}
			string file = Path.Combine(Application.dataPath, "Resources", path);
			if (File.Exists(file + ".png") && (type == typeof(Sprite) || type.IsAssignableFrom(typeof(Texture2D))))
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file + ".png"));
				tex.name = Path.GetFileName(path);
				obj = tex;
				if (type == typeof(Sprite))
				{
					// The pivot at the centre and 100 pixels per unit are fixed in this stub,
					// where Unity takes them from the texture's import settings.
					obj = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100f);
					obj.name = tex.name;
				}
			}
			else if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in new[] { ".txt", ".json", ".bytes" })
				{
					if (File.Exists(file + ext))
					{
						obj = new TextAsset(File.ReadAllBytes(file + ext));
						obj.name = Path.GetFileName(path);
						break;
					}
				}
			}
			if (obj != null)
			{
				s_Loaded[key] = obj;
			}
			return obj;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { EngineHost.Log.WriteLine(message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to highlight that object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { EngineHost.Log.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.Log.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { EngineHost.Log.WriteLine("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// Both line methods draw nothing in this stub, whereas Unity shows the line in the Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
		/// <summary>
		/// Does nothing here, unlike Unity, which pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// The gizmo methods draw nothing in this stub, whereas Unity draws them in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
	}
}
