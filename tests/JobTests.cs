// One test per job the game sets out to do, through the scene the start program builds, with a device's
// touches and button presses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using com.draritec.lib;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
	/// <summary>
	/// A new instance per test gives each test a fresh engine and data folder.
	/// </summary>
	public JobTests()
	{
		Game.Fresh();
	}

	private static string Text(string strName)
	{
		// If no object has the name, the GetComponent call on null throws and the test fails.
		return GameObject.Find(strName).GetComponent<Text>().text;
	}

	// Runs with no input until the flock is caught, and lets the game-over screen count up.
	private static void RunToGameOver()
	{
		Game.Until(() => GUIManager.Instance.HandlerGameOver != null, 60f);
		Game.Seconds(1.5f);
	}

	// Reads the parent gate's sum and presses the button with the right (or a wrong) answer.
	private static void AnswerGate(bool bRight)
	{
		// Takes the first two numbers around " + ": a question holding 3 + 4 makes the gate look
		// for the button labelled 7.
		Match sum = Regex.Match(Text("txt_question"), @"(\d+) \+ (\d+)");
		string strSum = (int.Parse(sum.Groups[1].Value) + int.Parse(sum.Groups[2].Value)).ToString();
		// Of bt_answer0 to bt_answer2, picks the first whose label equals the sum when bRight, or
		// differs from it when not; if none matches, First throws.
		string strButton = Enumerable.Range(0, 3).Select(i => "bt_answer" + i).First(b => (GameObject.Find(b).GetComponentInChildren<Text>().text == strSum) == bRight);
		Game.Press(strButton);
	}

	/// <summary>
	/// Waits until grounded, runs the gesture, then returns the highest rise above the standing
	/// height over 90 frames.
	/// </summary>
	private static float JumpHeight(GameManager game, Action gesture)
	{
		Game.Until(() => game.Player.InputData.IsGrounded, 2f);
		float fGround = game.Player.transform.position.y;
		float fPeak = fGround;
		gesture();
		for (int i = 0; i < 90; i++)
		{
			EngineHost.Step();
			fPeak = Mathf.Max(fPeak, game.Player.transform.position.y);
		}
		return fPeak - fGround;
	}

	[Fact]
	public void StartMenuShowsAtLaunch()
	{
		Game.Launch();

		Assert.NotNull(GameObject.Find("bt_play"));
		Assert.Equal("Tutorial", Text("txt_tutorial"));
		Assert.Equal("en_logo", GameObject.Find("Logo").GetComponent<Image>().sprite.name);
		Assert.True(GameObject.Find("bt_lowerLeft").activeInHierarchy);
		// At launch the menu shows, but no round runs.
		Assert.False(GameManager.Instance.IsGameRunning());
	}

	[Fact]
	public void PlayStartsARoundThatRuns()
	{
		GameManager game = Game.Play();
		float fStartX = game.Player.transform.position.x;
		Game.Seconds(2f);

		Assert.Null(GameObject.Find("bt_play"));
		// Two seconds at the starting speed of 8, which GameRulesTests expects at a distance of
		// 149, give about 16 units; both the position and the distance must match that.
		Assert.InRange(game.Player.transform.position.x - fStartX, 15f, 17f);
		Assert.InRange(ScoreManager.Instance.CurrentRaceDistance, 15f, 17f);
		// The score label shows the distance truncated.
		Assert.Equal(((int)ScoreManager.Instance.CurrentRaceDistance).ToString(), Text("txt_score"));
		Assert.Equal(2, game.FlockSize);
		// Timmy must be inside the view's width.
		Assert.InRange(Camera.main.WorldToViewportPoint(game.Timmy.transform.position).x, 0f, 1f);
	}

	[Fact]
	public void TapMakesATapJump()
	{
		GameManager game = Game.Play();

		Assert.InRange(JumpHeight(game, Game.Tap), 1.4f, 1.8f);
	}

	[Fact]
	public void SwipeUpMakesAHighJump()
	{
		GameManager game = Game.Play();

		Assert.InRange(JumpHeight(game, () => Game.Swipe(0f, 1.2f)), 2.7f, 3.3f);
	}

	[Fact]
	public void SwipeDownDucksForTheDuckDuration()
	{
		GameManager game = Game.Play();
		Game.Until(() => game.Player.InputData.IsGrounded, 2f);
		Game.Swipe(0f, -1.2f);

		Assert.True(game.Player.InputData.IsDucking);
		// While the lead ducks, the first body collider is off and the second is on; after
		// DuckDuration the first is back on.
		Assert.False(game.Player.BodyTransform.GetComponents<BoxCollider2D>()[0].enabled);
		Assert.True(game.Player.BodyTransform.GetComponents<BoxCollider2D>()[1].enabled);
		Game.Seconds(game.GameStats.DuckDuration);
		Assert.False(game.Player.InputData.IsDucking);
		Assert.True(game.Player.BodyTransform.GetComponents<BoxCollider2D>()[0].enabled);
	}

	[Fact]
	public void GreenMatterFillsTheThrottleAndSwipeRightBoosts()
	{
		GameManager game = Game.Play();
		Game.ClearRoad();
		StuffFactory factory = UnityEngine.Object.FindObjectOfType<StuffFactory>();
		float fX = game.Player.transform.position.x;
		// As many collectables as a boost needs are laid one unit apart, starting 3 units ahead at
		// height 1, in the lead's path.
		for (int i = 0; i < game.GameStats.NumCollectablesForBoost; i++)
		{
			game.PoolManager.GetCollectable().Spawn(factory.GetRandomCollectable(), null, new Vector3(fX + 3f + i, 1f, 0f), null);
		}
		Game.Seconds(1.5f);

		ThrottleMeter throttle = GUIManager.Instance.HandlerInGame.Throttle;
		Assert.True(throttle.IsBoostEnabled);
		Assert.True(GameObject.Find("img_active").activeSelf);
		// A 1.5 cm swipe right starts the boost, which sets the speed to BoostSpeed until
		// BoostDuration has passed.
		Game.Swipe(1.5f, 0f);
		Assert.True(game.Boost.IsRunning);
		Assert.Equal(game.GameStats.BoostSpeed, game.GetGameSpeed());
		Game.Seconds(game.GameStats.BoostDuration);
		Assert.False(game.Boost.IsRunning);
		Assert.Equal(0f, throttle.chargedValue);
		// Once used up, the boost leaves the throttle empty and is counted once.
		Assert.Equal(1, ScoreManager.Instance.NumBoostsUsed);

		// The pool hands a sparkle copy out again: it plays again and goes back to the pool
		game.PoolManager.GetCollectable().Spawn(factory.GetRandomCollectable(), null, game.Player.transform.position + new Vector3(3f, -1f, 0f), null);
		Game.Seconds(0.5f);
		// Half a second after the pickup, exactly one pooled sparkle is found, and it is playing;
		// half a second later none is found.
		PooledParticleEffect sparkle = Assert.Single(UnityEngine.Object.FindObjectsOfType<PooledParticleEffect>());
		Assert.True(sparkle.m_ParticleSystem.isPlaying);
		Game.Seconds(0.5f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<PooledParticleEffect>());

		// A round that ends while the boost runs ends quietly; the next one starts without a boost
		game.Boost.AddBoost(game.GameStats.NumCollectablesForBoost);
		Game.Seconds(0.5f);
		Game.Swipe(1.5f, 0f);
		// Hits with no obstacle repeat until the round ends, however many lives it has.
		while (game.IsGameRunning())
		{
			game.OnPlayerHitObstacle(null);
		}
		// The boost still runs after the round ends; the following second must log no exception,
		// and the replayed round starts with no boost and an empty throttle.
		Assert.True(game.Boost.IsRunning);
		Game.Seconds(1f);
		Assert.False(Game.Logged("Exception"));
		Game.Press("bt_replay");
		Game.Until(() => game.IsGameRunning(), 10f);
		Game.Seconds(0.1f);
		Assert.False(game.Boost.IsRunning);
		Assert.Equal(0f, GUIManager.Instance.HandlerInGame.Throttle.chargedValue);
	}

	[Fact]
	public void ObstacleHitHandsTheLeadToTheNextSheep()
	{
		GameManager game = Game.Play();
		PlayerController lead = game.Player;
		// GetFlockMember(0) is the follower expected to take over when the lead, running with no
		// input, hits something.
		PlayerController next = game.GetFlockMember(0);
		Game.Until(() => game.Player != lead, 20f);

		Assert.Same(next, game.Player);
		Assert.True(lead.IsHit);
		Assert.Equal(1, game.FlockSize);
		Assert.True(game.IsGameRunning());
		Assert.True(Game.Logged("[audio] play SFX_SheepDeath"));

		// A ramp's face, hit, spins the block out; back in the pool and laid out again, it starts still.
		Game.ClearRoad();
		StuffFactory factory = UnityEngine.Object.FindObjectOfType<StuffFactory>();
		Obstacle ramp = game.PoolManager.GetObstacle();
		// m_SingleRamps[1] is the ramp whose face GameRulesTests expects to hit the lead.
		ramp.Spawn(factory.m_SingleRamps[1].Prefab.GetComponent<ObstacleStats>(), new Vector3(game.Player.transform.position.x + 8f, 0f, 0f), null);
		Game.Until(() => !game.PoolManager.ActiveObstacles.Contains(ramp), 10f);
		// Obstacles are drawn from the pool until the same ramp is handed out again; it is then
		// laid as a duck block and must have no spin left.
		while (game.PoolManager.GetObstacle() != ramp)
		{
		}
		ramp.Spawn(factory.GetRandomSingleDuck(), new Vector3(game.Player.transform.position.x + 8f, 0f, 0f), null);
		Assert.Equal(0f, ramp.GetComponent<Rigidbody2D>().angularVelocity);
	}

	[Fact]
	public void MiniGameCatchesTheLeadOnAWrongMove()
	{
		Game.TutorialDone();
		Game.Launch(Game.DataDir);
		GameManager game = GameManager.Instance;
		Game.Set(game.GameStats, "m_MiniGameTimer", 1f);
		Game.Press("bt_play");
		// Set before Play, the 1 s timer brings the first sign early.
		Game.Until(() => game.MiniGame.GetCurrentSwipeDirection() != MiniGame.ESignpostType.None, 15f);
		PlayerController lead = game.Player;
		SheepPen pen = UnityEngine.Object.FindObjectOfType<SheepPen>();

		// This is the wrong move on purpose: a swipe down for an up sign, and a tap for any other
		// sign.
		if (game.MiniGame.GetCurrentSwipeDirection() == MiniGame.ESignpostType.Up)
			Game.Swipe(0f, -1.2f);
		else
			Game.Tap();
		Game.Until(() => game.Player != lead, 10f);

		// The grabber holds the lead at its arm's length: the lightning's line spans the arm and jitters
		GrabberController grabber = game.Trumper.GetComponentInChildren<GrabberController>();
		// After 0.1 s, the line's fifth point must sit at the arm's length in x and its third
		// point within 0.2 of y 0; 0.1 s later, the third point has moved.
		LineRenderer line = grabber.m_Effects.GetComponent<LineRenderer>();
		Game.Seconds(0.1f);
		float fY = line.GetPosition(2).y;
		Assert.Equal(grabber.Length, line.GetPosition(4).x, 3);
		Assert.InRange(fY, -0.2f, 0.2f);
		Game.Seconds(0.1f);
		Assert.NotEqual(fY, line.GetPosition(2).y);
		Game.Until(() => pen.NumSheep == 1, 10f);

		// The caught lead ends up under the pen, and another sheep leads.
		Assert.Same(lead.transform.parent, pen.transform);
		Assert.NotSame(lead, game.Player);
		Assert.True(game.IsGameRunning());
	}

	[Fact]
	public void GameOverShowsTheDistanceSavesTheBestAndReplays()
	{
		GameManager game = Game.Play();
		RunToGameOver();
		int nDistance = (int)ScoreManager.Instance.PreviousRaceDistance;

		// A fresh folder has no best, so the first round's distance becomes topScore.
		Assert.InRange(nDistance, 20, 1000);
		Assert.Equal("Game over", Text("txt_title"));
		Assert.Equal(nDistance.ToString(), Text("txt_distance"));
		Assert.Null(GUIManager.Instance.HandlerInGame);
		Assert.Equal(nDistance, PlayerPrefs.GetInt("topScore"));

		Game.Press("bt_replay");
		Game.Until(() => game.IsGameRunning(), 10f);
		Game.Seconds(1f);
		Assert.Null(GUIManager.Instance.HandlerGameOver);
		// A second into the replay, the distance is 5 to 10, so it restarted from zero, and the
		// flock is back to two.
		Assert.InRange(ScoreManager.Instance.CurrentRaceDistance, 5f, 10f);
		Assert.Equal(2, game.FlockSize);
	}

	[Fact]
	public void TutorialLeadsThroughItsStagesAndSavesCompletion()
	{
		GameManager game = Game.Play(false);
		Func<string> prompt = () => GUIManager.Instance.HandlerHelp != null && GUIManager.Instance.HandlerHelp.gameObject.activeSelf ? Text("txt_message") : null;
		// Each stage stops time until its own move is made, which restarts it.
		var stages = new (string, Action)[]
		{
			("Tap to jump", Game.Tap),
			("Swipe up to jump high", () => Game.Swipe(0f, 1.2f)),
			("Swipe down to duck", () => Game.Swipe(0f, -1.2f)),
			("Swipe right to boost", () => Game.Swipe(1.5f, 0f)),
		};
		foreach ((string strPrompt, Action move) in stages)
		{
			Game.Until(() => prompt() == strPrompt, 30f);
			Assert.Equal(0f, Time.timeScale);
			move();
			Assert.Equal(1f, Time.timeScale);
		}
		// After the four stages, the duck stage is saved but the boost stage is not; tut_boost is
		// checked again at the end.
		Assert.True(SaveLoadManager.Instance.IsDuckTutorialComplete);
		Assert.False(SaveLoadManager.Instance.IsBoostTutorialComplete);

		Game.Until(() => prompt() == "Watch the Trumper's signs: up means jump, down means duck.", 30f);
		// The mini game stage is answered sign by sign until the closing prompt appears; the
		// counter bounds the loop.
		for (int i = 0; prompt() != "Tutorial complete!"; i++)
		{
			Assert.True(i < 500);
			Game.Until(() => game.MiniGame.GetCurrentSwipeDirection() != MiniGame.ESignpostType.None || prompt() == "Tutorial complete!", 20f);
			if (game.MiniGame.GetCurrentSwipeDirection() == MiniGame.ESignpostType.Up)
				Game.Tap();
			else if (game.MiniGame.GetCurrentSwipeDirection() == MiniGame.ESignpostType.Down)
				Game.Swipe(0f, -1.2f);
		}

		Assert.False(TutorialManager.Instance.IsRunning);
		Assert.Equal(1, PlayerPrefs.GetInt("tut_boost"));
		Assert.Equal(1, PlayerPrefs.GetInt("tut_complete"));
		// The lead and the followers still number three, so the tutorial lost none.
		Assert.Equal(3, game.FlockSize + 1);
	}

	[Fact]
	public void HighScoreScreenShowsTheBestDistance()
	{
		string strDataDir = Game.Fresh();
		// Saved before the launch, the best of 123 is what the high score screen must show.
		PlayerPrefs.SetInt("topScore", 123);
		PlayerPrefs.Save();
		Game.Launch(strDataDir);
		// The lower-right corner button opens the best-distance screen; the upper-right button
		// then closes it back to the start menu.
		Game.Press("bt_lowerRight");
		Game.Seconds(1.5f);

		Assert.Equal("Best distance", Text("txt_title"));
		Assert.Equal("123", Text("txt_distance"));
		Assert.Null(GameObject.Find("bt_replay"));
		Assert.True(Game.Logged("[analytics] screen High Score"));

		Game.Press("bt_upperRight");
		Assert.Null(GUIManager.Instance.HandlerGameOver);
		Assert.NotNull(GameObject.Find("bt_play"));
	}

	[Fact]
	public void SharingTheAppAndTheScoreGoesThroughTheParentGate()
	{
		GameManager game = Game.Play();
		RunToGameOver();
		int nDistance = (int)ScoreManager.Instance.PreviousRaceDistance;

		Game.Press("bt_lowerLeft");
		// A wrong answer closes the gate and shares nothing.
		AnswerGate(false);
		Assert.Null(GameObject.Find("txt_question"));
		Assert.False(Game.Logged("[facebook]"));

		Game.Press("bt_lowerLeft");
		AnswerGate(true);
		Assert.True(Game.Logged("[facebook] share dialog: link=https://example.com/flockrun, name=Flock Run, picture=http://cdn.example/shearSpeedSharingIcon.png, caption=, description=My flock ran " + nDistance + " m before the Trumper caught it! "));

		Game.Press("bt_lowerRight");
		AnswerGate(true);
		// The tweet is logged a tenth of a second later, with an image of at least one byte.
		Game.Seconds(0.1f);
		Assert.Matches(@"\[twitter\] tweet: My flock ran " + nDistance + @" m before the Trumper caught it! https://example.com/flockrun \(image, [1-9]\d* bytes\)", Game.Log.ToString());

		// Back at the start menu, lower-left shares the app with its own description instead of
		// the score.
		Game.Press("bt_upperRight");
		Game.Press("bt_lowerLeft");
		AnswerGate(true);
		Assert.True(Game.Logged("description=Run with the flock and get away from the Trumper! "));
	}

	[Fact]
	public void TrailerOpensFromTheStartMenuAndCloses()
	{
		Game.Launch();
		// On the start menu, the upper-right button opens the trailer.
		Game.Press("bt_upperRight");

		Assert.Equal("Trailer", Text("txt_title"));
		Assert.True(Game.Logged("[analytics] event ButtonPressed / Corner Button / Trailer / 0"));
		Game.Press("bt_close");
		Assert.Null(GameObject.Find("bt_close"));
		Assert.NotNull(GameObject.Find("bt_play"));
	}

	[Fact]
	public void PauseButtonStopsAndResumesTheRoundAlsoAtATutorialPrompt()
	{
		GameManager game = Game.Play(false);
		Game.Until(() => GUIManager.Instance.HandlerHelp != null && GUIManager.Instance.HandlerHelp.gameObject.activeSelf, 30f);
		// Paused at a prompt, a tap neither jumps nor passes the stage.
		Game.Press("bt_upperRight");
		Game.Tap();
		Game.Seconds(0.5f);
		Assert.True(game.Player.InputData.IsGrounded);
		Assert.False(SaveLoadManager.Instance.IsTapJumpTutorialComplete);

		// Resumed, the run is back at the prompt's hold, which the stage's move then passes
		Game.Press("bt_upperRight");
		// Resuming returns to the prompt's stop, with time at 0, until the tap passes it.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GUIManager.Instance.HandlerHelp.gameObject.activeSelf);
		Game.Tap();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(SaveLoadManager.Instance.IsTapJumpTutorialComplete);

		Game.Press("bt_upperRight");
		float fX = game.Player.transform.position.x;
		Game.Seconds(1f);

		// Three corner presses so far, two of them pauses, give two Pause events.
		Assert.Equal(2, Regex.Matches(Game.Log.ToString(), "Corner Button / Pause").Count);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(fX, game.Player.transform.position.x);
		Assert.False(game.IsGameRunning());

		Game.Press("bt_upperRight");
		Game.Seconds(1f);
		Assert.True(game.IsGameRunning());
		// Running again, the lead covers more than 7 units in a second.
		Assert.True(game.Player.transform.position.x > fX + 7f);
	}

	[Fact]
	public void ProgressIsKeptBetweenLaunches()
	{
		Game.Play();
		RunToGameOver();
		int nBest = SaveLoadManager.Instance.topScore;
		string strUser = SaveLoadManager.Instance.userID;
		// The game quits and then launches on the same folder: after one round, the best and the
		// total both equal that round's distance, the user id is kept, and the saved tutorial flag
		// keeps the tutorial off.
		EngineHost.Quit();

		Game.Launch(Game.DataDir);
		Assert.Equal(nBest, (int)ScoreManager.Instance.HighestDistanceRan);
		Assert.Equal(nBest, ScoreManager.Instance.TotalDistanceRan);
		Assert.Equal(strUser, SaveLoadManager.Instance.userID);
		Game.Press("bt_play");
		Game.Until(() => GameManager.Instance.IsGameRunning(), 10f);
		Assert.False(TutorialManager.Instance.IsRunning);
	}

	[Fact]
	public void RemoteImagesDownloadOnceAndReplaceTheirPlaceholder()
	{
		Texture2D picture = new Texture2D(8, 4);
		byte[] png = picture.EncodeToPNG();
		using (Server server = new Server(png))
		{
			Images.Init();
			Images.SetBaseURL(server.Url);
			Images.Register("icons/sheep.png");
			// Each frame sleeps 5 ms so the server and the download get real time.
			Game.Until(() => { server.Wait(); return Images.GetInfo("icons/sheep.png").isDownloaded; }, 10f);

			Image placeholder = new GameObject("Icon", typeof(RectTransform)).AddComponent<Image>();
			placeholder.rectTransform.sizeDelta = new Vector2(100f, 100f);
			Images.Replace(placeholder, "icons/sheep.png");

			// The file lands in the data folder under its registered path.
			Assert.Equal(png, File.ReadAllBytes(Path.Combine(Game.DataDir, "icons/sheep.png")));
			RawImage image = placeholder.GetComponentInChildren<RawImage>();
			Assert.Equal("ReplacedImage-icons_sheep.png", image.name);
			Assert.Equal(8, image.texture.width);
			// The 8 by 4 picture, fitted into the 100 by 100 placeholder, keeps its 2:1 shape: 100
			// wide and 50 high.
			Assert.Equal(new Vector2(100f, 50f), image.rectTransform.sizeDelta);
			Assert.False(placeholder.enabled);
			// A single request means the image was downloaded only once.
			Assert.Equal(1, server.Requests);
		}
	}

	[Fact]
	public void LevelProgressIsSavedAndLoaded()
	{
		Levels.savePrefix = "flock_";
		Levels.all = new List<Level> { new Level { id = "a", idx = 0 }, new Level { id = "b", idx = 1 } };
		Levels.all[0].locked = false;
		Levels.all[0].score = 50;
		Levels.all[0].completed = true;
		Levels.all.ForEach(l => l.SaveToPlayerPrefs());

		// The second list holds fresh levels, so whatever they show after loading comes from the
		// saved prefs.
		EngineHost.PersistentDataPath = Game.DataDir;
		Levels.all = new List<Level> { new Level { id = "a", idx = 0 }, new Level { id = "b", idx = 1 } };
		Levels.all.ForEach(l => l.LoadFromPlayerPrefs());
		Assert.True(Levels.all[0].completed);
		Assert.Equal(50, Levels.all[0].score);
		// Level b, never changed, is expected to load unlocked and not completed.
		Assert.False(Levels.all[1].locked);
		Assert.False(Levels.all[1].completed);
	}

	[Fact]
	public void CaptureScreenTakesThePartOfTheScreenAndKeepsTheBlur()
	{
		EngineHost.SetScreen(200, 100, 160f);
		GameObject camera = new GameObject("Camera", typeof(Camera));
		camera.AddComponent<BlurEffect>().enabled = true;
		CaptureScreen capture = camera.AddComponent<CaptureScreen>();
		capture.capturePart = new Rect(0.5f, 0f, 0.8f, 0.5f);
		capture.StartCoroutine(capture.TakeSnap());
		Game.Until(() => capture.pictureTaken, 1f);

		// The part starts at 0.5 × 200 = 100 px, and its 0.8 × 200 = 160 px width would reach 260,
		// so the expected 100 is the part cut at the 200 px edge; the height is 0.5 × 100 = 50.
		Assert.Equal(100f, capture.CapturedSprite.rect.width);
		Assert.Equal(50f, capture.CapturedSprite.rect.height);
		// The blur is still on after the snap.
		Assert.True(camera.GetComponent<BlurEffect>().enabled);
	}

	[Theory]
	[InlineData("en_US.UTF-8", true)]
	[InlineData("en_GB.UTF-8", false)]
	public void RegionShowsTheUSOrTheOtherContent(string strLocale, bool bUS)
	{
		string strOld = Environment.GetEnvironmentVariable("LC_ALL");
		// LC_ALL is restored in the finally block so later tests see the old value.
		Environment.SetEnvironmentVariable("LC_ALL", strLocale);
		try
		{
			GameObject content = new GameObject("Content");
			new GameObject("US").transform.SetParent(content.transform);
			new GameObject("NonUS").transform.SetParent(content.transform);
			content.AddComponent<ShowHideUS>();
			// One frame lets ShowHideUS run on the new object.
			EngineHost.Step();

			Assert.Equal(bUS, content.transform.Find("US").gameObject.activeSelf);
			Assert.Equal(!bUS, content.transform.Find("NonUS").gameObject.activeSelf);
		}
		finally
		{
			Environment.SetEnvironmentVariable("LC_ALL", strOld);
		}
	}

	[Theory]
	[InlineData("Player", true)]
	[InlineData("Untagged", false)]
	public void RestarterReloadsTheSceneWhenThePlayerEnters(string strTag, bool bReloads)
	{
		int nBuilds = 0;
		EngineHost.RegisterScene("Level", () =>
		{
			nBuilds++;
			new GameObject("Restarter", typeof(BoxCollider2D), typeof(Restarter)).GetComponent<BoxCollider2D>().isTrigger = true;
			GameObject sheep = new GameObject("Sheep", typeof(Rigidbody2D), typeof(BoxCollider2D));
			sheep.tag = strTag;
			// The sheep starts 2 units above the trigger and falls into it within the second that
			// runs.
			sheep.transform.position = new Vector3(0f, 2f, 0f);
		});
		EngineHost.LoadScene("Level");
		Game.Seconds(1f);

		// Only the Player tag reloads the scene, which rebuilds it a second time.
		Assert.Equal(bReloads, nBuilds > 1);
	}

	[Fact]
	public void AnalyticsHitsFollowTheRound()
	{
		Game.Play();
		RunToGameOver();
		string strDistance = ((int)ScoreManager.Instance.PreviousRaceDistance).ToString();
		// Only the analytics lines are compared, without any trailing carriage return.
		string[] hits = Game.Log.ToString().Split('\n').Where(l => l.StartsWith("[analytics]")).Select(l => l.TrimEnd('\r')).ToArray();

		// The round must send exactly these five hits, in this order.
		Assert.Equal(new[]
		{
			"[analytics] screen Main Menu",
			"[analytics] event ButtonPressed / Play Button / Play / 0",
			"[analytics] event ScoreEvent / DistanceRun / " + SaveLoadManager.Instance.userID + " / " + strDistance,
			"[analytics] event GameProcess / Score / Distance Ran / " + strDistance,
			"[analytics] screen Game Over",
		}, hits);
	}

	// Serves one file over HTTP on the loopback address, on a free port.
	private sealed class Server : IDisposable
	{
		private readonly HttpListener m_Listener = new HttpListener();
		private readonly byte[] m_Body;
		public string Url;
		public int Requests;

		public Server(byte[] body)
		{
			m_Body = body;
			// A listener on port 0 gets a free port from the system and is then stopped so that
			// HttpListener can take the port.
			var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + nPort + "/files/";
			m_Listener.Prefixes.Add(Url);
			m_Listener.Start();
			// Serving runs on a pool thread so the test's frames go on.
			Task.Run(Serve);
		}

		private async Task Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				// Closing the listener makes the wait throw, which ends the loop.
				try { context = await m_Listener.GetContextAsync(); } catch (Exception) { return; }
				Requests++;
				// Every request is counted; only paths ending in /sheep.png get the body, and all
				// others get a 404.
				bool bFound = context.Request.Url.AbsolutePath.EndsWith("/sheep.png");
				context.Response.StatusCode = bFound ? 200 : 404;
				if (bFound)
					await context.Response.OutputStream.WriteAsync(m_Body, 0, m_Body.Length);
				context.Response.Close();
			}
		}

		// Lets the download run between frames.
		public void Wait()
		{
			System.Threading.Thread.Sleep(5);
		}

		public void Dispose()
		{
			// Closing stops the listener and so ends Serve.
			m_Listener.Close();
		}
	}
}
