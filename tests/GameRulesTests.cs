// The rules the round rests on, in the scene the start program builds: the sheep pen, the road's tiles,
// the generator's odds, touch classification, speed and lives, the mini game, boost and throttle,
// the tutorial's prompts and the saved best.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameRulesTests
{
	/// <summary>
	/// xUnit makes a new instance per test, so each test starts from a fresh engine and data
	/// folder; the launches pass Game.DataDir to keep that folder.
	/// </summary>
	public GameRulesTests()
	{
		Game.Fresh();
	}

	// Plays a round with the given GameStats fields set first.
	private static GameManager PlayWith(params (string, object)[] fields)
	{
		// Saved before the launch, the tutorial flag is in the folder the launched game loads; the
		// fields below go in after the launch, when GameStats exists, but before Play starts the
		// round.
		Game.TutorialDone();
		Game.Launch(Game.DataDir);
		foreach ((string strField, object value) in fields)
		{
			Game.Set(GameManager.Instance.GameStats, strField, value);
		}
		Game.Press("bt_play");
		Game.Until(() => GameManager.Instance.IsGameRunning(), 10f);
		return GameManager.Instance;
	}

	[Fact]
	public void SheepPenReleasesEverySheepAtThePointButOnlyTheFirstRuns()
	{
		Game.Launch();
		SheepPen pen = UnityEngine.Object.FindObjectOfType<SheepPen>();
		PlayerController first = pen.GetSheep(0);
		PlayerController second = pen.GetSheep(1);
		// Read before the release because the expected position keeps the sheep's own z, not the
		// point's.
		float fDepth = first.transform.localPosition.z;

		Assert.Equal(4, pen.NumSheep);
		Assert.Null(pen.GetSheep(4));
		Assert.Null(pen.ReleaseNPC(4, Vector3.zero));
		pen.ReleaseFlock(new Vector3(5f, 3f, fDepth + 9f));

		// Released, the pen is empty, the sheep sit under the sheep root at the point's x and y,
		// and only the first has a non-kinematic body.
		Assert.Equal(0, pen.NumSheep);
		Assert.Same(GameManager.Instance.SheepRootTransform, second.transform.parent);
		Assert.Equal(new Vector3(5f, 3f, fDepth), second.transform.localPosition);
		Assert.False(first.GetComponent<Rigidbody2D>().isKinematic);
		Assert.True(second.GetComponent<Rigidbody2D>().isKinematic);
	}

	[Theory]
	[InlineData(60f)]
	[InlineData(-60f)]
	public void FloorTilesStayInARowCentredOnTheCamera(float fShift)
	{
		Game.Launch();
		GameManager.Instance.CameraTarget.transform.position += new Vector3(fShift, 0f, 0f);
		Game.Seconds(3f);
		// The sign factor below turns a lead on either side into a positive number: a shift of -60
		// with the camera at -61.5 gives (-61.5 + 60) × -1 = 1.5.
		float fCamera = Camera.main.transform.position.x;
		float[] xs = UnityEngine.Object.FindObjectsOfType<FloorTile>().Select(t => t.transform.position.x).OrderBy(x => x).ToArray();

		// the camera leads the target's move by its look-ahead, which has partly returned since
		Assert.InRange((fCamera - fShift) * Mathf.Sign(fShift), 1f, 2.5f);
		// Skip(1) pairs each x with xs[i], the one before it, so every gap must be 4; with 7 to 9
		// of the 16 tiles left of it, the camera sits near the row's middle.
		Assert.Equal(16, xs.Length);
		Assert.All(xs.Skip(1).Select((x, i) => x - xs[i]), gap => Assert.Equal(4f, gap, 3));
		Assert.InRange(xs.Count(x => x < fCamera), 7, 9);
	}

	[Fact]
	public void GeneratorPlacesBlocksByTheGapSinceTheLastOneOnlyWhileEnabled()
	{
		Game.Launch();
		// With odds of 0, 0 and 100 and a default of 0, the expected pattern is a block on every
		// third call after the last one.
		BlockAppearanceStats ground = GameManager.Instance.GameRefs.DifficultyLevels[0].InGameGroundBlockAppearanceStats;
		Game.Set(ground, "m_PercentageList", new[] { 0f, 0f, 100f });
		Game.Set(ground, "m_DefaultPercentage", 0f);
		PCGManager pcg = UnityEngine.Object.FindObjectOfType<PCGManager>();
		pcg.InitialiseLevel();
		BlockBase block = null;

		// Before the PCGEnabled event nothing is placed.
		Assert.False(pcg.PlaceBlockAtPosition(Vector3.zero, ref block));
		EventManager.SendGameEvent(EGameEventId.PCGEnabled);
		// A call counts only if it returns true and hands a block back through ref; the two placed
		// blocks stay active in the pool.
		bool[] placed = Enumerable.Range(0, 6).Select(i => pcg.PlaceBlockAtPosition(new Vector3(10f * i, 0f, 0f), ref block) && block != null).ToArray();

		Assert.Equal(new[] { false, false, true, false, false, true }, placed);
		Assert.Equal(2, GameManager.Instance.PoolManager.ActiveObstacles.Count);
	}

	[Theory]
	[InlineData(0f, 0)]
	[InlineData(100f, 5)]
	public void GroundCollectablesAppearWithTheirPercentage(float fPercentage, int nPlaced)
	{
		Game.Launch();
		// A percentage of 0 gives none of the five tries a collectable, and 100 gives all five.
		Game.Set(GameManager.Instance.GameRefs.InGameCollectableAppearanceStats, "m_GroundAppearance", fPercentage);
		PCGManager pcg = UnityEngine.Object.FindObjectOfType<PCGManager>();
		for (int i = 0; i < 5; i++)
		{
			pcg.PlaceCollectableAtPosition(new Vector3(10f * i, 1f, 0f));
		}

		Assert.Equal(nPlaced, GameManager.Instance.PoolManager.ActiveCollectables.Count);
	}

	// A finger moved by the given centimetres over four frames then lifted; the move it made.
	[Theory]
	[InlineData(0f, 0.5f, "tap")]
	[InlineData(0.5f, 1.2f, "high")]
	[InlineData(1.2f, 1.2f, "tap")]
	[InlineData(0.5f, -1.2f, "duck")]
	[InlineData(-1.2f, -1.2f, "tap")]
	[InlineData(-1.5f, 0.2f, "tap")]
	public void SwipesAreToldApartByDirectionAngleAndLength(float fCmX, float fCmY, string strMove)
	{
		GameManager game = Game.Play();
		// Waiting for the ground makes fGround the standing height.
		Game.Until(() => game.Player.InputData.IsGrounded, 2f);
		float fGround = game.Player.transform.position.y;
		float fPeak = fGround;
		bool bDucked = false;
		// Game.Swipe converts centimetres to pixels through the dpi: 1.2 cm up or down with 0.5 cm
		// sideways, about 23 degrees off vertical, makes a high jump or a duck, while the
		// 45-degree, leftward and 0.5 cm moves are expected to count as taps.
		Game.Swipe(fCmX, fCmY);
		for (int i = 0; i < 60; i++)
		{
			bDucked |= game.Player.InputData.IsDucking;
			fPeak = Mathf.Max(fPeak, game.Player.transform.position.y);
			EngineHost.Step();
		}

		// The 2.3 and 0.5 rise thresholds fall between the 1.4 to 1.8 tap jump and the 2.7 to 3.3
		// high jump that JobTests expects.
		string strMade = bDucked ? "duck" : fPeak - fGround > 2.3f ? "high" : fPeak - fGround > 0.5f ? "tap" : "none";
		Assert.Equal(strMove, strMade);
	}

	[Fact]
	public void AHeldFingerJumpsOnceBeforeItIsLifted()
	{
		GameManager game = Game.Play();
		Game.Until(() => game.Player.InputData.IsGrounded, 2f);
		// The finger stays down: the lead jumps, then lands by 1.8 s without jumping again, and
		// lifting the finger afterwards starts no jump either.
		EngineHost.TouchDown(0, new Vector2(640f, 360f));
		Game.Seconds(0.3f);
		Assert.True(game.Player.InputData.IsJumping);

		Game.Seconds(1.5f);
		Assert.True(game.Player.InputData.IsGrounded);
		Assert.False(game.Player.InputData.IsJumping);
		EngineHost.TouchUp(0);
		Game.Seconds(0.1f);
		Assert.False(game.Player.InputData.IsJumping);
	}

	[Theory]
	[InlineData(149f, 8f)]
	[InlineData(450f, 9.5f)]
	[InlineData(5000f, 11f)]
	public void SpeedRisesInStepsWithTheDistanceUpToTheMaximum(float fDistance, float fSpeed)
	{
		GameManager game = Game.Play();
		Game.Set(game, "m_fDistanceRan", fDistance);

		// Exact equality means the speed takes step values, not a blend: 8 at 149, 9.5 at 450, and
		// the maximum of 11 already at 5000.
		Assert.Equal(fSpeed, game.GetGameSpeed());
	}

	// A block of the factory's list placed 8 units ahead of the lead, who makes the move (tap or high) that many
	// units before its centre: the lead runs up a ramp's slope and is stopped by the face of one going down,
	// lands on the roof of a car that stands on its wheels, and rides a platform after a high jump.
	[Theory]
	[InlineData("m_SingleRamps", 0, "", 0f, false, 3.2f)]
	[InlineData("m_SingleRamps", 1, "", 0f, true, 2.2f)]
	[InlineData("m_CarSections", 0, "tap", 4.7f, false, 3.5f)]
	[InlineData("m_MidAirSingles", 0, "high", 7f, false, 3.95f)]
	public void TheLeadMeetsRampsCarsAndPlatformsByTheirShapes(string strList, int nIndex, string strMove, float fMoveAt, bool bHit, float fLandedY)
	{
		GameManager game = Game.Play();
		Game.ClearRoad();
		StuffFactory factory = UnityEngine.Object.FindObjectOfType<StuffFactory>();
		// strList must name a public AvailableStuff[] field of StuffFactory.
		AvailableStuff stuff = ((AvailableStuff[])typeof(StuffFactory).GetField(strList).GetValue(factory))[nIndex];
		Obstacle block = game.PoolManager.GetObstacle();
		block.Spawn(stuff.Prefab.GetComponent<ObstacleStats>(), new Vector3(game.Player.transform.position.x + 8f, 0f, 0f), null);
		PlayerController lead = game.Player;
		float fLandedMaxY = 0f;
		for (int i = 0; i < 90; i++)
		{
			// The move fires once, on the first frame the block is less than fMoveAt ahead;
			// clearing strMove stops it from repeating.
			if (strMove != "" && block.transform.position.x - lead.transform.position.x < fMoveAt)
			{
				if (strMove == "tap") Game.Tap(); else Game.Swipe(0f, 1.2f);
				strMove = "";
			}
			EngineHost.Step();
			// Only frames where the lead stands count, so the highest of them is the top it stood
			// on: the slope, the roof or the platform.
			fLandedMaxY = lead.InputData.IsGrounded && !lead.InputData.IsJumping && !lead.InputData.IsFalling ? Mathf.Max(fLandedMaxY, lead.transform.position.y) : fLandedMaxY;
		}

		Assert.Equal(bHit, lead.IsHit);
		Assert.InRange(fLandedMaxY, fLandedY - 0.1f, fLandedY + 0.2f);
		// Each active child, taken as a wheel, must have its collider's bottom at y 1 to one
		// decimal place.
		foreach (Transform wheel in block.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf))
		{
			Assert.Equal(1f, wheel.GetComponent<BoxCollider2D>().bounds.min.y, 1);
		}
	}

	[Fact]
	public void TheRoundEndsWhenTheLivesRunOutEvenWithFollowersLeft()
	{
		// With one life and no input, the round ends on the first catch while two followers
		// remain.
		GameManager game = PlayWith(("m_NumLives", 1));
		Game.Until(() => !game.IsGameRunning(), 20f);

		Assert.Equal(2, game.FlockSize);
		Assert.NotNull(GUIManager.Instance.HandlerGameOver);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void MiniGameCatchesNobodyWhoRepeatsTheSignsAndTheLeadWhoDoesNot(bool bAnswer)
	{
		GameManager game = PlayWith(("m_MiniGameTimer", 1f));
		Game.ClearRoad();
		PlayerController lead = game.Player;
		SheepPen pen = UnityEngine.Object.FindObjectOfType<SheepPen>();
		Game.Until(() => game.MiniGame.IsRunning, 15f);
		// The 1 s timer only brings the mini game on early; once the mini game runs, the timer is
		// raised to 20.
		Game.Set(game.GameStats, "m_MiniGameTimer", 20f);
		// When answering, each sign is met by a tap for up or a swipe down for down; otherwise one
		// frame steps. The counter bounds the loop.
		for (int i = 0; game.MiniGame.IsRunning; i++)
		{
			Assert.True(i < 1000);
			Game.Until(() => game.MiniGame.GetCurrentSwipeDirection() != MiniGame.ESignpostType.None || !game.MiniGame.IsRunning, 20f);
			if (bAnswer && game.MiniGame.GetCurrentSwipeDirection() == MiniGame.ESignpostType.Up)
				Game.Tap();
			else if (bAnswer && game.MiniGame.GetCurrentSwipeDirection() == MiniGame.ESignpostType.Down)
				Game.Swipe(0f, -1.2f);
			else
				EngineHost.Step();
		}
		Game.Seconds(3f);

		// Unanswered, the lead goes to the pen and another sheep leads; either way the round goes
		// on and a tap still jumps.
		Assert.Equal(bAnswer ? 0 : 1, pen.NumSheep);
		Assert.Equal(bAnswer, game.Player == lead);
		Assert.True(game.IsGameRunning());
		Game.Tap();
		Assert.True(game.Player.InputData.IsJumping);
	}

	[Fact]
	public void ARoundReplayedAfterTheMiniGameCaughtTheLastLifeTakesTouches()
	{
		// The unanswered mini game takes the only life; the replayed round must still turn a tap
		// into a jump.
		GameManager game = PlayWith(("m_MiniGameTimer", 1f), ("m_NumLives", 1));
		Game.ClearRoad();
		Game.Until(() => GUIManager.Instance.HandlerGameOver != null, 20f);
		Game.Press("bt_replay");
		Game.Until(() => game.IsGameRunning(), 10f);
		Game.Until(() => game.Player.InputData.IsGrounded, 2f);
		Game.Tap();

		Assert.True(game.Player.InputData.IsJumping);
	}

	[Fact]
	public void BoostChargesPerCollectableAndDrainsOverItsDuration()
	{
		GameManager game = Game.Play();
		Game.ClearRoad();
		ThrottleMeter throttle = GUIManager.Instance.HandlerInGame.Throttle;
		var events = new List<(EGameEventId, float)>();
		// Added after Fresh cleared the event's delegates, the listener records each event with
		// its time.
		EventManager.OnGameEvent += e => events.Add((e, Time.time));

		Assert.False(game.StartBoost());
		game.Boost.AddBoost(1f);
		game.Boost.AddBoost(2f);
		// If 1 + 2 units give half a charge, a full charge at a linear rate is 6 units; the
		// further 10 units are capped at 1.
		Assert.Equal(0.5f, throttle.chargedValue, 4);
		game.Boost.AddBoost(10f);
		Assert.Equal(1f, throttle.chargedValue);

		float fStart = Time.time;
		Assert.True(game.StartBoost());
		Assert.False(game.StartBoost());
		Game.Until(() => !game.Boost.IsRunning, 5f);

		float fKill = events.First(e => e.Item1 == EGameEventId.PCGDisabled).Item2 - fStart;
		float fEnd = events.First(e => e.Item1 == EGameEventId.BoostEnded).Item2 - fStart;
		// The generator is expected to stop about 2.5 s into the boost and the boost to end about
		// 4 s in, with the generator back on after it stopped.
		Assert.InRange(fKill, 2.45f, 2.55f);
		Assert.InRange(fEnd, 3.95f, 4.05f);
		Assert.Contains(events, e => e.Item1 == EGameEventId.PCGEnabled && e.Item2 >= fStart + fKill);
	}

	[Fact]
	public void ThrottleSwitchesItsIconsOnlyWhenFullIsCrossed()
	{
		Game.Play();
		ThrottleMeter throttle = GUIManager.Instance.HandlerInGame.Throttle;
		throttle.SetBoostValue(0.5f);

		// Half a charge puts the load sprite halfway along its 180-unit travel from startValue.
		Assert.Equal(throttle.startValue + throttle.deltaValue * 0.5f, throttle.loadSprite.rectTransform.localPosition.x, 3);
		Assert.Equal(180f, throttle.deltaValue, 3);
		Assert.True(throttle.sheepIdle.gameObject.activeSelf);
		throttle.SetBoostValue(1.5f);
		Assert.Equal(1f, throttle.chargedValue);
		Assert.True(throttle.sheepActive.gameObject.activeSelf);
		Assert.False(throttle.sheepIdle.gameObject.activeSelf);

		// Hidden by hand, the active icon stays hidden when full is set again; only crossing full
		// swaps the icons, as 0.99 then brings back the idle one.
		throttle.sheepActive.gameObject.SetActive(false);
		throttle.SetBoostValue(1f);
		Assert.False(throttle.sheepActive.gameObject.activeSelf);
		throttle.SetBoostValue(0.99f);
		Assert.True(throttle.sheepIdle.gameObject.activeSelf);
	}

	[Fact]
	public void TutorialPromptTakesOnlyItsOwnMove()
	{
		GameManager game = Game.Play(false);
		Game.Until(() => GUIManager.Instance.HandlerHelp != null && GUIManager.Instance.HandlerHelp.gameObject.activeSelf, 20f);
		Assert.True(game.IsGameRunning());

		// Neither swipe is this prompt's move: time stays stopped, no duck starts and the stage
		// stays unsaved. Only the tap passes the prompt.
		Game.Swipe(0f, -1.2f);
		Game.Swipe(0f, 1.2f);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(game.Player.InputData.IsDucking);
		Assert.True(GUIManager.Instance.HandlerHelp.gameObject.activeSelf);
		Assert.False(SaveLoadManager.Instance.IsTapJumpTutorialComplete);

		Game.Tap();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(game.Player.InputData.IsJumping);
		Assert.False(GUIManager.Instance.HandlerHelp.gameObject.activeSelf);
		Assert.True(SaveLoadManager.Instance.IsTapJumpTutorialComplete);
	}

	[Fact]
	public void AShorterRoundKeepsTheSavedBestAndAddsToTheTotal()
	{
		Game.TutorialDone();
		PlayerPrefs.SetInt("topScore", 5000);
		PlayerPrefs.SetInt("totalDistanceRan", 7000);
		PlayerPrefs.Save();
		Game.Launch(Game.DataDir);
		Game.Press("bt_play");
		Game.Until(() => GUIManager.Instance.HandlerGameOver != null, 60f);
		int nDistance = (int)ScoreManager.Instance.PreviousRaceDistance;

		Assert.InRange(nDistance, 20, 4000);
		Assert.Equal(5000, PlayerPrefs.GetInt("topScore"));
		// nDistance is truncated, so the total may read one higher: a 312.6 m round can leave
		// either 7312 or 7313.
		Assert.InRange(PlayerPrefs.GetInt("totalDistanceRan"), 7000 + nDistance, 7001 + nDistance);
	}
	[Fact]
	public void BackgroundLayersStayCoveredAsTheFlockRunsEachSectionWithItsOwnPiece()
	{
		PlayWith();
		Game.ClearRoad();
		// Both positions are taken before the run for the parallax check: at a factor of 0.02, a
		// camera move of 100 units should move the roofs 2 units left.
		float fRoofsX = GameObject.Find("Roofs").transform.position.x;
		float fCameraX = Camera.main.transform.position.x;
		for (int i = 0; i < 8; i++)
		{
			Game.Seconds(1f);
			float fLeft = Camera.main.ViewportToWorldPoint(Vector3.zero).x;
			float fRight = Camera.main.ViewportToWorldPoint(Vector3.one).x;
			foreach (string strLayer in new[] { "Roofs", "Lights" })
			{
				// Sorted by their left edges, the sections must cover the view from edge to edge,
				// with no gap wider than 0.01.
				SpriteRenderer[] sections = GameObject.Find(strLayer).GetComponentsInChildren<SpriteRenderer>()
					.Where(r => r.name.StartsWith("ScenerySection")).OrderBy(r => r.bounds.min.x).ToArray();
				Assert.True(sections[0].bounds.min.x <= fLeft && sections.Last().bounds.max.x >= fRight, strLayer + " leaves the view uncovered");
				for (int j = 0; j < sections.Length; j++)
				{
					Assert.True(j == 0 || sections[j].bounds.min.x <= sections[j - 1].bounds.max.x + 0.01f, strLayer + " has a gap");
					// roofs_a carries chimney_a, lamp_post_b carries light_cone_b
					Assert.Equal(sections[j].sprite.name.Last(), sections[j].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Last());
				}
			}
		}
		// the camera ran right, so the layers moved left against it, each by its speed times the camera's move
		Assert.Equal(fRoofsX - 0.02f * (Camera.main.transform.position.x - fCameraX), GameObject.Find("Roofs").transform.position.x, 2);
	}
}
