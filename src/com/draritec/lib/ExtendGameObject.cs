/*
 * Extension methods for GameObject: FindChild gives the direct child of that name, or null.
 */
using UnityEngine;

namespace com.draritec.lib {
public static class ExtendGameObject {
	public static GameObject FindChild(this GameObject go, string name) {
		Transform child = go.transform.Find(name);
		return child != null ? child.gameObject : null;
	}
}

}
