// SKELETON: signatures only, replaced by the real com.draritec.lib classes (issue 4).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.draritec.lib {
public static class Delays { public static void Invoke(Action action, float seconds, bool b) { } }
public static class Events {
	public static void Listen(string name, Action action, bool log = true) { }
	public static void Forget(string name, Action action) { }
	public static void Send(string name) { }
}
public static class DevPanel { public static void Log(string message) { } }
public static class Build { public static bool StreamingAssetExists(string path) { return false; } }
public static class ScreenSize {
	public static float centimetersToPixels(float cm) { return 0f; }
	public static Vector2 BestFitSize(float width, float height, float textureWidth, float textureHeight) { return Vector2.zero; }
}
public static class GameObjects { public static GameObject FindNested(GameObject root, string name, bool b) { return null; } }
public static class ExtendGameObject { public static GameObject FindChild(this GameObject go, string name) { return null; } }
public static class Native { public static string GetCountryCode() { return null; } }
public static class Levels {
	public static List<Level> all = new List<Level>();
	public static string savePrefix = "";
	public static Level Next(Level level) { return null; }
	public static Level Prev(Level level) { return null; }
}
}
