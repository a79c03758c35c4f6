/*
 * GameObject look-ups: FindNested searches every descendant of root, depth first, for a name; unless
 * silent, a name that is not there is logged.
 */
using UnityEngine;

namespace com.draritec.lib {
public static class GameObjects {
	public static GameObject FindNested(GameObject root, string name, bool silent) {
		GameObject found = Find(root.transform, name);
		if (found == null && !silent) {
			DevPanel.Log("GameObjects.FindNested: " + name + " not found in " + root.name);
		}
		return found;
	}

	private static GameObject Find(Transform parent, string name) {
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			if (child.name == name) {
				return child.gameObject;
			}
			GameObject found = Find(child, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}

}
