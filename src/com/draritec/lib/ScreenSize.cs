/*
 * Screen measures: physical lengths in pixels from the screen's dpi, and fitting a texture's aspect
 * into a box.
 */
using UnityEngine;

namespace com.draritec.lib {
public static class ScreenSize {
	public static float centimetersToPixels(float cm) {
		return cm / 2.54f * Screen.dpi;
	}

	/// <summary>
	/// The largest size with the texture's aspect that fits inside width x height.
	/// </summary>
	public static Vector2 BestFitSize(float width, float height, float textureWidth, float textureHeight) {
		float scale = Mathf.Min(width / textureWidth, height / textureHeight);
		return new Vector2(textureWidth * scale, textureHeight * scale);
	}
}

}
