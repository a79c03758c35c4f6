/*
 * The developer panel's log: Log writes a line to the engine's log.
 */
using UnityEngine;

namespace com.draritec.lib {
public static class DevPanel {
	public static void Log(string text) {
		Debug.Log(text);
	}
}

}
