/*
 * Named events: Listen adds an action under a name, Forget takes it away and Send calls every action
 * listening under that name. The library's frame driver, a hidden object made on first Listen or
 * Delays.Invoke, runs the due delays and sends "events_update" every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.draritec.lib {
public static class Events {
	private class Driver : MonoBehaviour {
		void Update() {
			Delays.Update();
			Send("events_update");
		}
	}

	private static Driver driver;
	private static Dictionary<string, Action> listeners = new Dictionary<string, Action>();

	internal static void Init() {
		if (driver != null) {
			return;
		}
		GameObject go = new GameObject("com.draritec.lib");
		go.hideFlags = HideFlags.HideAndDontSave;
		UnityEngine.Object.DontDestroyOnLoad(go);
		driver = go.AddComponent<Driver>();
	}

	public static void Listen(string name, Action action, bool log = true) {
		Init();
		if (log) {
			DevPanel.Log("Events: Listening to " + name);
		}
		Action current;
		listeners.TryGetValue(name, out current);
		listeners[name] = current + action;
	}

	public static void Forget(string name, Action action) {
		Action current;
		if (listeners.TryGetValue(name, out current)) {
			listeners[name] = current - action;
		}
	}

	public static void Send(string name) {
		// The delegate is immutable, so a listener that forgets itself here leaves this call's list whole.
		Action current;
		if (listeners.TryGetValue(name, out current) && current != null) {
			current();
		}
	}
}

}
