// The rules of the parts that need no scene: the flock's input buffer, the weighted roulette, the
// difficulty ramp, saved data, scene ids, level progress and remote images.
using System;
using System.Collections.Generic;
using System.Linq;
using com.draritec.lib;
using UnityEngine;
using Xunit;

public class LibraryRulesTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so Game.Fresh() runs before every test and no
	/// test sees state left by another.
	/// </summary>
	public LibraryRulesTests()
	{
		Game.Fresh();
	}

	/// <summary>
	/// Capacity is one more than the positions given, so Buffer(0f, 1f, 2f, 3f) holds four entries
	/// out of five pooled slots; the last x added is the lead.
	/// </summary>
	private static InputDataBuffer Buffer(params float[] xs)
	{
		InputDataBuffer buffer = new InputDataBuffer(xs.Length + 1);
		InputData data = new InputData();
		foreach (float x in xs)
		{
			data.Position = new Vector3(x, 0f, 0f);
			buffer.AddInputData(data);
		}
		return buffer;
	}

	/// <summary>
	/// With the lead at x = 3, distance 1.5 skips x = 2 (only 1 behind) and returns x = 1; 3
	/// returns x = 0; zero or negative returns the lead itself; 3.5 is farther back than any entry,
	/// so null.
	/// </summary>
	[Theory]
	[InlineData(1.5f, 1f)]
	[InlineData(3f, 0f)]
	[InlineData(0f, 3f)]
	[InlineData(-1f, 3f)]
	[InlineData(3.5f, null)]
	public void InputBufferFindsTheEntryFarEnoughBehindTheLead(float fDistance, float? fExpectedX)
	{
		InputData found = Buffer(0f, 1f, 2f, 3f).GetInputDataForDistance(fDistance);

		Assert.Equal(fExpectedX, found == null ? (float?)null : found.Position.x);
	}

	[Fact]
	public void InputBufferDropsTheMatchAndOlderEntriesBackIntoItsPool()
	{
		InputDataBuffer buffer = Buffer(0f, 1f, 2f, 3f);
		// The entry 2 behind is x = 1, so x = 1 and the older x = 0 are removed, leaving x = 2 and
		// x = 3.
		buffer.RemoveObsoleteData(buffer.GetInputDataForDistance(2f));

		Assert.Equal(2f, buffer.GetInputDataForDistance(1f).Position.x);
		Assert.Null(buffer.GetInputDataForDistance(1.5f));
		// Two entries are held, so three more fill all five slots and the fourth add overflows.
		buffer.AddInputData(new InputData());
		buffer.AddInputData(new InputData());
		buffer.AddInputData(new InputData());
		Assert.Throws<ArgumentOutOfRangeException>(() => buffer.AddInputData(new InputData()));

		// cleared, every entry is back in the pool
		buffer.Clear();
		// After Clear all five slots are free again, so exactly five adds fit and the sixth
		// throws.
		for (int i = 0; i < 5; i++)
		{
			buffer.AddInputData(new InputData());
		}
		Assert.Throws<ArgumentOutOfRangeException>(() => buffer.AddInputData(new InputData()));
	}

	[Fact]
	public void RouletteNeverPicksAZeroWeightAndFollowsTheWeights()
	{
		// A fixed seed makes the 4000 draws repeatable, so the ratio check below cannot fail by
		// chance.
		UnityEngine.Random.InitState(7);
		int[] counts = new int[3];
		for (int i = 0; i < 4000; i++)
		{
			// With weights 1, 0 and 3, index 2 should come up about three times as often as index
			// 0; the range allows some sampling spread.
			counts[RandomRoulette.RandomIndex(new[] { 1, 0, 3 }, 4)]++;
		}
		// The float overload gets only one nonzero weight, so every one of the 1000 draws must
		// return index 1.
		int nFloat = Enumerable.Range(0, 1000).Count(i => RandomRoulette.RandomIndex(new[] { 0f, 2f, 0f }, 2f) == 1);

		Assert.Equal(0, counts[1]);
		Assert.InRange(counts[2] / (float)counts[0], 2.6f, 3.4f);
		Assert.Equal(1000, nFloat);
		// An empty weight list returns -1 instead of an index.
		Assert.Equal(-1, RandomRoulette.RandomIndex(new int[0], 0));
	}

	[Fact]
	public void DifficultyRampsFromOneAndStopsAtItsMaximum()
	{
		DifficultyRampingController ramp = new DifficultyRampingController();
		ramp.SetRampingScaleAndMaxPercentage(0.5f, 2f);
		ramp.Reset();

		// Before any time passes the factor is 1, so 40 stays 40.
		Assert.Equal(40f, ramp.GetPercentage(40f));
		ramp.UpdateTimer(1f);
		// After 1 second the factor is 1 + 0.5 × 1 = 1.5, giving 60.
		Assert.Equal(60f, ramp.GetPercentage(40f));
		ramp.UpdateTimer(10f);
		// Ten more seconds would push the factor far past 2, so it is capped: 40 × 2 = 80.
		Assert.Equal(80f, ramp.GetPercentage(40f));
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(1, true)]
	[InlineData(2, false)]
	public void SavedTutorialFlagsMustBeZeroOrOne(int nValue, bool bLoads)
	{
		PlayerPrefs.SetInt("tut_duck", nValue);
		SaveLoadManager save = new GameObject("Save").AddComponent<SaveLoadManager>();

		if (bLoads)
		{
			save.LoadData();
			Assert.Equal(nValue == 1, save.IsDuckTutorialComplete);
		}
		else
		{
			// A saved flag of 2 is neither false nor true, so LoadData throws.
			Assert.Throws<SystemException>(() => save.LoadData());
		}
	}

	[Fact]
	public void LoadingGivesANewPlayerAnIdThatIsSavedAtOnce()
	{
		SaveLoadManager save = new GameObject("Save").AddComponent<SaveLoadManager>();
		save.LoadData();
		string strId = save.userID;
		// The second load, with the data path set, must return the same id, so the id was stored
		// during the first load.
		EngineHost.PersistentDataPath = Game.DataDir;
		save.LoadData();

		Assert.True(Guid.TryParse(strId, out _));
		Assert.Equal(strId, save.userID);
		// Reading with a default of 5 shows that loading wrote the tutorial flag as 0 instead of
		// leaving it absent.
		Assert.Equal(0, PlayerPrefs.GetInt("tut_complete", 5));
	}

	[Fact]
	public void SceneIdsAreLookedUpOnlyInsideTheirTable()
	{
		SceneIdStats stats = ScriptableObject.CreateInstance<SceneIdStats>();
		// The two-entry table covers only the first two scene ids.
		Game.Set(stats, "m_SceneId_LUT", new[] { "Start", "Hud" });

		Assert.Equal("Hud", stats.GetSceneNameFromId(ESceneId.HUD));
		Assert.Null(stats.GetSceneNameFromId(ESceneId.Max));
		Assert.Null(stats.GetSceneNameFromId((ESceneId)(-1)));
		Game.Set(stats, "m_SceneId_LUT", null);
		Assert.Null(stats.GetSceneNameFromId(ESceneId.StartMenu));
		// The three null lookups above (Max, -1 and the null table) each log one exception.
		Assert.Equal(3, Game.Log.ToString().Split('\n').Count(l => l.StartsWith("Exception:")));
	}

	[Fact]
	public void LevelProgressOnlyMovesForward()
	{
		// Score and stars keep their highest value, time its lowest, completed stays true once
		// set, and the first level cannot be locked; completing it unlocks the next.
		Levels.all = new List<Level> { new Level { id = "a", idx = 0 }, new Level { id = "b", idx = 1 } };
		Level level = Levels.all[0];
		level.score = 30;
		level.score = 20;
		level.time = 50f;
		level.time = 60f;
		level.stars = 2;
		level.stars = 1;
		level.completed = true;
		level.completed = false;
		level.locked = true;

		Assert.Equal(30, level.score);
		Assert.Equal(50f, level.time);
		Assert.Equal(2, level.stars);
		Assert.True(level.completed);
		Assert.False(level.locked);
		Assert.False(Levels.all[1].locked);
		Assert.Null(level.prev);
		Assert.Same(Levels.all[1], level.next);
		Levels.all[1].completed = true;
		Assert.True(Levels.all[1].isFinalLevel);
	}

	[Fact]
	public void LevelSavesOnlyWhenChangedAndLoadsOnlyWhatWasSaved()
	{
		// Keys are the prefix, then the level id, then the field name, as in "p_ascore".
		Levels.savePrefix = "p_";
		Level level = new Level { id = "a" };
		level.score = 10;
		level.SaveToPlayerPrefs();
		PlayerPrefs.SetInt("p_ascore", 99);
		// Nothing changed since the last save, so this save leaves the 99 in place.
		level.SaveToPlayerPrefs();
		Assert.Equal(99, PlayerPrefs.GetInt("p_ascore"));

		PlayerPrefs.DeleteKey("p_astars");
		Level loaded = new Level { id = "a" };
		loaded.LoadFromPlayerPrefs();
		Assert.Equal(99, loaded.score);
		PlayerPrefs.SetInt("p_ascore", 5);
		// The score set by loading counts as unsaved, so this save writes 99 back over the 5.
		loaded.SaveToPlayerPrefs();
		Assert.Equal(99, PlayerPrefs.GetInt("p_ascore"));
	}

	[Fact]
	public void ImageIdsAreConformedAndRegisteredOnce()
	{
		Images.Init();
		// Leading slashes, colons and doubled slashes are folded into one id, so each spelling
		// used below reaches the same entry.
		Images.Register("//packs:sheep//wool.png", url: "http://127.0.0.1:1/x.png", delayedDownload: true);
		Images.ImageInfo info = Images.GetInfo("packs/sheep/wool.png");
		Images.Register("packs/sheep/wool.png", url: "http://127.0.0.1:1/y.png", delayedDownload: true);
		Images.Register(null);

		Assert.NotNull(info);
		Assert.Equal("packs/sheep/wool.png", info.id);
		Assert.Same(info, Images.GetInfo(":packs/sheep/wool.png"));
		Assert.Equal("http://127.0.0.1:1/x.png", info.url);
		Assert.True(Game.Logged("Images.Register: Duplicate ID packs/sheep/wool.png"));
		Assert.True(Game.Logged("Images.Register: Null ID supplied"));
		// Deregister also conforms its argument before removing the entry.
		Images.Deregister("packs:sheep/wool.png");
		Assert.Null(Images.GetInfo("packs/sheep/wool.png"));

		// deregistered while its download runs, it no longer follows the download
		Images.Register("packs/sheep/coat.png", url: "http://127.0.0.1:1/z.png", delayedDownload: true);
		Images.GetInfo("packs/sheep/coat.png").StartDownload();
		Images.Deregister("packs/sheep/coat.png");
		// Running a few frames lets the download finish or fail after the entry is gone; nothing
		// may throw.
		EngineHost.Run(3);
		Assert.False(Game.Logged("Exception"));
	}

	[Fact]
	public void ImagesThatCannotBeDownloadedAreMarkedMissing()
	{
		Images.Init();
		// With no base URL, an image registered without its own URL cannot be fetched and is
		// marked missing at once.
		Images.SetBaseURL(null);
		Images.Register("nowhere.png");
		Images.Register("broken.png", url: "file:///nonexistent/broken.png");
		EngineHost.Run(3);

		Assert.True(Images.GetInfo("nowhere.png").isMissing);
		Assert.True(Game.Logged("Images: Cannot download nowhere.png: BaseURL is not configured and no alternative URL supplied"));
		Assert.True(Images.GetInfo("broken.png").isMissing);
		Assert.False(Images.GetInfo("broken.png").isAvailable);
		UnityEngine.UI.Image placeholder = new GameObject("Icon", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
		// Replacing with a missing image leaves the placeholder shown and adds no child to it.
		Images.Replace(placeholder, "broken.png");
		Assert.True(placeholder.enabled);
		Assert.Equal(0, placeholder.transform.childCount);
	}
}
