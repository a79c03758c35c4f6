/*
 * Tutorial modes from TapJump to Complete; Max equals 6, and None comes after it.
 */
namespace Tutorial
{
	public enum ETutorialMode
	{
		TapJump, HighJump, Duck, Boost, MiniGame, Complete, Max, None
	}
}
