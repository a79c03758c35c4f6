// Stand-in for the Unity engine: EngineHost, the player's/editor's part, which the console start and the tests drive.
using System;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Where Debug output goes (Console.Out unless replaced).
		public static TextWriter Log { get; set; } = Console.Out;

		// Seconds of unscaled time each frame lasts (default 1/60).
		public static float FrameTime { get; set; } = 1f / 60f;

		// Destroys every object (OnDisable/OnDestroy) and clears the engine's static state, for a fresh world.
		public static void Reset()
		{
			Engine.Reset();
			EventSystem.current = null;
			EventSystem.s_Presses.Clear();
		}

		// Registers a scene: its builder creates its objects; the index (for LoadLevel(int)) is the registration order.
		public static void RegisterScene(string name, Action build)
		{
			Engine.s_Scenes.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build));
		}

		// Loads a registered scene now: objects not kept by DontDestroyOnLoad are destroyed, then its builder runs.
		public static void LoadScene(string name)
		{
			Engine.LoadSceneNow(name, false);
		}

		// Builds a prefab: the objects made inside build are assets (no Awake, not in the scene) until instantiated.
		public static GameObject CreatePrefab(Func<GameObject> build)
		{
			Engine.s_BuildingPrefab++;
			try
			{
				return build();
			}
			finally
			{
				Engine.s_BuildingPrefab--;
			}
		}

		// Starts loading an asset: made with the serializer's defaults, and no Awake or OnEnable until AssetLoaded.
		public static ScriptableObject NewAsset(Type type)
		{
			ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
			Serializer.ApplyDefaults(asset);
			return asset;
		}

		// Ends loading an asset whose fields are set: Awake and OnEnable, as after the engine reads it.
		public static void AssetLoaded(ScriptableObject asset)
		{
			asset.SendCreated();
		}

		// Registers an object that Resources.Load(path) returns.
		public static void RegisterResource(string path, Object obj)
		{
			Resources.s_Registered[path] = obj;
		}

		// Runs one frame.
		public static void Step()
		{
			Engine.Step(FrameTime);
		}

		// Runs the given number of frames.
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		// Runs frames until the given unscaled seconds have passed.
		public static void RunSeconds(float seconds)
		{
			Run(Mathf.CeilToInt(seconds / FrameTime - 1e-4f));
		}

		// Sets the screen's size in pixels and its dots per inch.
		public static void SetScreen(int width, int height, float dpi)
		{
			Screen.s_Width = width;
			Screen.s_Height = height;
			Screen.s_Dpi = dpi;
		}

		// Application.dataPath (the game's data folder).
		public static string DataPath
		{
			get { return Application.dataPath; }
			set { Application.s_DataPath = value; }
		}

		// Application.persistentDataPath (where PlayerPrefs and saved files go); the PlayerPrefs cache is dropped when it changes.
		public static string PersistentDataPath
		{
			get { return Application.persistentDataPath; }
			set { Application.s_PersistentDataPath = value; PlayerPrefs.s_Data = null; }
		}

		// Names a layer, as the project's tag and layer settings would.
		public static void SetLayerName(int layer, string name)
		{
			LayerMask.s_Names[layer] = name;
		}

		// A finger touches the screen; Input shows it as Began on the next frame.
		public static void TouchDown(int fingerId, Vector2 screenPos)
		{
			Input.TouchDown(fingerId, screenPos);
		}

		// A touching finger moves; Input shows Moved on the next frame.
		public static void TouchMove(int fingerId, Vector2 screenPos)
		{
			Input.TouchMove(fingerId, screenPos);
		}

		// A finger leaves the screen; Input shows Ended on the next frame, then the touch is gone.
		public static void TouchUp(int fingerId)
		{
			Input.TouchUp(fingerId);
		}

		// Holds or releases a key.
		public static void SetKey(KeyCode key, bool down)
		{
			Input.SetHeld(key, down);
		}

		// Holds or releases a named input button (Input.GetButton).
		public static void SetButton(string name, bool down)
		{
			Input.SetHeld(name, down);
		}

		// What the event system does when a finger goes down on a UI object: OnPointerDown on it or its nearest parent handling it.
		public static void PointerDown(GameObject go)
		{
			EventSystem.PointerDown(go);
		}

		// What the event system does when that finger comes up: OnPointerUp, then OnPointerClick (Button.onClick).
		public static void PointerUp(GameObject go)
		{
			EventSystem.PointerUp(go);
		}

		// A tap on a UI object: PointerDown then PointerUp.
		public static void Press(GameObject go)
		{
			PointerDown(go);
			PointerUp(go);
		}

		// The application quits: OnApplicationQuit to every script, and PlayerPrefs are saved.
		public static void Quit()
		{
			foreach (GameObject go in Engine.s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.activeInHierarchy)
				{
					Engine.SendEvent(go, "OnApplicationQuit", null);
				}
			}
			PlayerPrefs.Save();
		}
	}
}
