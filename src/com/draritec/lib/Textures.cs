/*
 * Loads textures and renders cameras to images. Streaming-asset loads are asynchronous: each
 * request is queued as a Loader, and OnUpdate polls the queue on every "events_update" event. Init
 * creates that queue and subscribes to the event the first time any loader is used. File-path
 * loads run synchronously, hand the texture to the callback and also return it. RenderCamerasToPNG
 * draws the given cameras into a temporary render texture, reads the pixels back, forces them
 * opaque and can write the result to disk as PNG.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;


namespace com.draritec.lib {
public static class Textures {
	private class Loader {
		public WWW www;
		public string path;
		public Action<Texture> OnComplete;
	}

	/// <summary>
	/// Pending asynchronous requests; null until Init first runs.
	/// </summary>
	private static List<Loader> loaders;

	private static void Init() {
		if (loaders != null) {
			return;
		}
		loaders = new List<Loader>();

		// Runs only once, because later calls to Init return early at the null check above.
		Events.Listen("events_update", OnUpdate, log: false);
	}

	public static void LoadFromStreamingAssets(string path, Action<Texture> OnComplete) {
		Init();
		Loader loader = new Loader();
		loader.OnComplete = OnComplete;
		loader.path = StreamingAssetsFileURL(path);
		// A missing file or an unhandled platform calls the callback with null at once, inside
		// this call, instead of on a later update.
		if (string.IsNullOrEmpty(loader.path)) {
			if (loader.OnComplete != null) {
				loader.OnComplete(null);
			}
			return;
		}
		loader.www = new WWW(loader.path);
		loaders.Add(loader);
	}

	/// <summary>
	/// Builds a URL that WWW can read for each platform; on Android the asset sits inside the
	/// package, hence the jar: form. The silent flag only hides the missing-file message, not the
	/// unhandled-platform one.
	/// </summary>
	public static string StreamingAssetsFileURL(string path, bool silent = false) {
		if (!Build.StreamingAssetExists(path)) {
			if (!silent) {
				DevPanel.Log("Textures.StreamingAssetsFileURL: File not found in StreamingAssets: " + path);
			}
			return null;
		}

		if (Application.platform == RuntimePlatform.Android) {
			return "jar:file://" + Application.dataPath + "!/assets/" + path;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return "file://" + Application.dataPath + "/Raw/" + path;
		}
		else if (Application.platform == RuntimePlatform.WP8Player) {
			return "file://" + Application.streamingAssetsPath + "/" + path;
		}
		else if (Application.platform == RuntimePlatform.WindowsEditor) {
			return "file://" + Application.dataPath + "/StreamingAssets/" + path;
		}
		else if (Application.platform == RuntimePlatform.OSXEditor) {
			return "file://" + Application.dataPath + "/StreamingAssets/" + path;
		}
		else {
			DevPanel.Log("Textures.StreamingAssetsFileURL: Unhandled platform " + Application.platform);
			return null;
		}
	}

	public static Texture LoadFromPersistentStorage(string path, Action<Texture> OnComplete) {
		Init();
		string filepath = Path.Combine(Application.persistentDataPath, path);
		return LoadFromFilepath(filepath, OnComplete);
	}

	public static Texture LoadFromFilepath(string filepath, Action<Texture> OnComplete) {
		Init();

		try {
			// The 4x4 size is a placeholder, because LoadImage resizes the texture to the decoded
			// image.
			Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
			byte[] bytes = File.ReadAllBytes(filepath);
			texture.LoadImage(bytes);
			if (OnComplete != null) {
				OnComplete(texture);
			}
			return texture;
		}
		catch (Exception e) {
			DevPanel.Log("Textures: Could not load " + filepath + " (" + e.Message + ")");
			if (OnComplete != null) {
				OnComplete(null);
			}
			return null;

		}

	}




	private static void OnUpdate() {
		for (int i = 0; i < loaders.Count; i++) {
			var loader = loaders[i];
			if (!loader.www.isDone) {
				continue;
			}

			if (!string.IsNullOrEmpty(loader.www.error)) {
				DevPanel.Log("Textures: Error loading '" + loader.path + "': " + loader.www.error);
				if (loader.OnComplete != null) {
					loader.OnComplete(null);
				}
			}
			else {
				if (loader.OnComplete != null) {
					loader.OnComplete(loader.www.texture);
				}
			}
			// RemoveAt followed by i-- keeps the loop on the element that moved into slot i, so no
			// finished loader is skipped.
			loader.www.Dispose();
			loaders.RemoveAt(i);
			i--;
		}
	}

	public static Texture2D RenderCamerasToPNG(string path, List<Camera> cameras, int width, int height, int bitDepth = 24, int antialias = 1) {
		// ReadPixels copies from RenderTexture.active, so the previous target is saved here and
		// restored before the temporary texture is released.
		RenderTexture oldTarget = RenderTexture.active;
		RenderTexture active = RenderTexture.GetTemporary(width, height, bitDepth, RenderTextureFormat.ARGB32, readWrite: RenderTextureReadWrite.Default, antiAliasing: antialias);
		RenderTexture.active = active;
		// Cameras render in list order into the same target, so later cameras draw over earlier
		// ones; each camera's own target is put back afterwards.
		foreach (Camera camera in cameras) {
			RenderTexture oldCameraTarget = camera.targetTexture;
			camera.targetTexture = active;
			camera.Render();
			camera.targetTexture = oldCameraTarget;
		}

		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, mipmap: false);
		texture.ReadPixels(new Rect(0, 0, width, height), 0, 0, recalculateMipMaps: false);
		texture.Apply();

		Color32[] pixels = texture.GetPixels32();
		for (int i = 0; i < pixels.Length; i++) {
			// Makes every pixel opaque, so the saved PNG has no see-through regions.
			pixels[i].a = 255;
		}
		texture.SetPixels32(pixels);
		texture.Apply();

		active.DiscardContents();

		RenderTexture.active = oldTarget;
		RenderTexture.ReleaseTemporary(active);

		// A null or empty path skips the file write; the texture is still returned, and the caller
		// owns it.
		if (!string.IsNullOrEmpty(path)) {
			byte[] bytes = texture.EncodeToPNG();
			File.WriteAllBytes(path, bytes);
		}

		return texture;
	}
}

}
