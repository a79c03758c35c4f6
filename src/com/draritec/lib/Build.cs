/*
 * Facts about the build: whether a file ships in its streaming assets.
 */
using UnityEngine;
using System.IO;

namespace com.draritec.lib {
public static class Build {
	public static bool StreamingAssetExists(string path) {
		return File.Exists(Path.Combine(Application.streamingAssetsPath, path));
	}
}

}
