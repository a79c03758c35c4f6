/*
 * Runs an action once after a delay in game seconds, on the library's frame driver (see Events).
 * Like MonoBehaviour.Invoke, a delay made with cancelIfTargetDestroyed is dropped when the object
 * the action belongs to has been destroyed before it is due.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.draritec.lib {
public static class Delays {
	private class Delay {
		public Action action;
		public float time;
		public bool cancelIfTargetDestroyed;
	}

	private static List<Delay> delays = new List<Delay>();

	public static void Invoke(Action action, float seconds, bool cancelIfTargetDestroyed) {
		Events.Init();
		Delay delay = new Delay();
		delay.action = action;
		delay.time = Time.time + seconds;
		delay.cancelIfTargetDestroyed = cancelIfTargetDestroyed;
		delays.Add(delay);
	}

	internal static void Update() {
		for (int i = 0; i < delays.Count; i++) {
			Delay delay = delays[i];
			if (delay.time > Time.time) {
				continue;
			}
			delays.RemoveAt(i);
			i--;

			UnityEngine.Object target = delay.action.Target as UnityEngine.Object;
			if (delay.cancelIfTargetDestroyed && !ReferenceEquals(target, null) && target == null) {
				continue;
			}
			delay.action();
		}
	}
}

}
