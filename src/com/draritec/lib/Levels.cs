/*
 * The game's levels in order: each Level's idx is its place in all, Next and Prev step along the
 * list (null past either end), and savePrefix starts the PlayerPrefs keys of their progress.
 */
using System.Collections.Generic;

namespace com.draritec.lib {
public static class Levels {
	public static List<Level> all = new List<Level>();
	public static string savePrefix = "";

	public static Level Next(Level level) {
		return level.idx + 1 < all.Count ? all[level.idx + 1] : null;
	}

	public static Level Prev(Level level) {
		return level.idx > 0 ? all[level.idx - 1] : null;
	}
}

}
