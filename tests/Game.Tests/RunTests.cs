using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A run from the menu (HideMenu.hide) to its end: flying and scoring, steering and the barrel roll,
/// the crash into a chunk's obstacle, then game over or a revive (video, gems) or a skipped revive.
/// </summary>
public class RunTests
{
	const float StartZ = -20f;   // the player's place in the scene (Scenes.BuildPlayer): the run's metre 0

	/// <summary>Into the lane of the obstacles on the right (x 1..7) until the ship hits one.</summary>
	static void Crash()
	{
		GamePlayer.Execute("drag -35");
		TestKit.Until(() => !GameManager.instance.active, 15);
	}

	static void BackToMenu()
	{
		TestKit.Until(() => GameManager.currentScene == SceneName.menu && !PlayerController.bEndRun, 15);
	}

	static bool Shows(string path) => GamePlayer.Execute("screen").Contains(path);

	/// <summary>
	/// The chunk pool's slots against the track: every pooled chunk on the track holds its slot (else it
	/// could be laid a second time). Returns, per zone, the slots taken with no chunk of them on the
	/// track: those LevelSpawner.insertChunk's gate fit takes and drops when it lays the end of a zone.
	/// </summary>
	static int[] SlotsOffTrack()
	{
		ChunkPool pool = LevelSpawner.instance.chunkPool;
		var objects = (List<List<GameObject>>)typeof(ChunkPool).GetField("objects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pool);
		var taken = (List<bool[]>)typeof(ChunkPool).GetField("slotTaken", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pool);
		int[] offTrack = new int[objects.Count];
		for (int d = 0; d < objects.Count; d++)
		{
			int onTrack = 0, takenCount = 0;
			foreach (GameObject o in objects[d])
			{
				ChunkController c = o.GetComponent<ChunkController>();
				if (!c.CurrentlyActive) continue;
				onTrack++;
				Assert.True(taken[d][c.slot], o.name + " is on the track, its slot is free");
			}
			foreach (bool t in taken[d]) if (t) takenCount++;
			offTrack[d] = takenCount - onTrack;
		}
		return offTrack;
	}

	/// <summary>
	/// No revive offered: the run ends, StatisticsData records it (a run, its score as the best, the gems
	/// picked up added to the balance), the menu comes back and starts the next run. Along the way: one
	/// point per scoreInterval (10) metres from the start, and the pool's slots follow the chunks on the
	/// track, the gate fit's one aside (ChunkController reports only pooled chunks).
	/// </summary>
	[Fact]
	public void WithoutReviveTheRunEndsIsRecordedAndTheNextStarts()
	{
		TestKit.BootToMenu();
		int gems = StatisticsData.getCurrency(), picked = StatisticsData.totalCurrency;
		TestKit.StartRun();
		for (int i = 0; i < 32; i++)
		{
			GamePlayer.Execute("wait 0.25");
			Assert.All(SlotsOffTrack(), n => Assert.InRange(n, 0, 1));
			float z = PlayerController.instance.transform.position.z;
			Assert.Equal(Mathf.FloorToInt((StartZ - z) / 10), PlayerController.score);
			Assert.Equal(PlayerController.score.ToString(), GameManager.instance.scoreCounter.text);
		}
		Crash();
		int score = PlayerController.score;
		Assert.True(PlayerController.bEndRun);
		BackToMenu();
		Assert.Equal(1, StatisticsData.totalRuns);
		Assert.Equal(score, StatisticsData.topTenScores[0]);
		Assert.True(StatisticsData.totalCurrency > picked);
		Assert.Equal(gems + StatisticsData.totalCurrency - picked, StatisticsData.getCurrency());
		Assert.Contains("Canvas/Menu/Pages/Main/BestScore: " + score + "\n", GamePlayer.Execute("screen"));

		TestKit.StartRun();
		Assert.InRange(PlayerController.score, 0, score - 1);
	}

	/// <summary>The pooled chunks on the track, in the order the ship meets them.</summary>
	static string LaidChunks() => string.Join(" ", LevelSpawner.instance.GetComponentsInChildren<ChunkController>().Where(c => c.CurrentlyActive).OrderByDescending(c => c.transform.position.z).Select(c => c.name));

	/// <summary>
	/// A run after the first shuffles the pool's lists (ChunkPool.onStartShuffle), so it lays another
	/// order of chunks; each chunk frees the slot it was taken from, so while chunks are laid and leave
	/// the track (the next zone's end is not laid yet) the slots taken off the track stay as many, and
	/// none runs out.
	/// </summary>
	[Fact]
	public void TheNextRunLaysAnotherChunkOrderAndThePoolFollowsIt()
	{
		TestKit.BootToMenu();
		TestKit.StartRun();
		string first = LaidChunks();
		Crash();
		BackToMenu();
		TestKit.StartRun();
		Assert.NotEqual(first, LaidChunks());
		int[] offTrack = SlotsOffTrack();
		GamePlayer.Execute("wait 8");
		Assert.Equal(offTrack, SlotsOffTrack());
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>With every slot of every zone taken, the pool has no chunk to give: the track goes on with freshly loaded chunks.</summary>
	[Fact]
	public void ATakenPoolLaysFreshlyLoadedChunks()
	{
		TestKit.BootToMenu();
		TestKit.StartRun();
		for (int d = 0; d < 3; d++) for (int i = 0; i < 15; i++) LevelSpawner.instance.setChunkActive(true, d, i);
		int pieces = LevelSpawner.instance.transform.childCount;
		GamePlayer.Execute("wait 6");
		Assert.Empty(EngineLoop.Exceptions);
		Assert.True(LevelSpawner.instance.transform.childCount > pieces);
	}

	/// <summary>
	/// GameManager.alwaysShowRevive: the crash opens the revive screen; the video accepts it, the run goes
	/// on from the revive chunk with the screen and its countdown gone, and the ship can crash again
	/// (PlayerAfterReviveState gives the tag back); the next revive screen's skip ends the run.
	/// </summary>
	[Fact]
	public void ReviveByVideoContinuesTheRunAndSkipEndsIt()
	{
		TestKit.BootToMenu();
		GamePlayer.Execute("set GameManager.alwaysShowRevive true");
		TestKit.StartRun();
		Crash();
		Assert.True(Shows("GameplayCanvas/Revive/VideoScreen/WatchVideo/Text: Revive"));
		int score = PlayerController.score;

		GamePlayer.Execute("call PlayVideoForRevive.watchVideo");
		TestKit.Until(() => GameManager.instance.active, 5);
		float z = PlayerController.instance.transform.position.z, revive = LevelSpawner.instance.revivePosition;
		Assert.InRange(z, revive - 100, revive);   // on the revive chunk (100 long, from revivePosition on)
		GamePlayer.Execute("wait 2");
		Assert.False(Shows("GameplayCanvas/Revive/"));
		Assert.False(PlayerController.bEndRun);
		TestKit.Until(() => PlayerController.score > score, 5);

		Crash();
		Assert.True(Shows("GameplayCanvas/Revive/VideoScreen/Skip/Text: No thanks"));
		GamePlayer.Execute("call ReviveSkipButton.OnSkipPress");
		GamePlayer.Execute("wait 0.1");
		Assert.True(PlayerController.bEndRun);
		BackToMenu();
		Assert.Equal(1, StatisticsData.totalRuns);
	}

	/// <summary>
	/// The revive screens are the same objects for every offer: a second offer shows the score of its own
	/// crash, and its video revives too.
	/// </summary>
	[Fact]
	public void ASecondReviveWorksAndShowsItsOwnScore()
	{
		TestKit.BootToMenu();
		StatisticsData.topTenScores.Add(500);
		GamePlayer.Execute("set GameManager.alwaysShowRevive true");
		TestKit.StartRun();
		int score = -1;
		for (int i = 0; i < 2; i++)
		{
			TestKit.Until(() => PlayerController.score > score, 10);
			Crash();
			score = PlayerController.score;
			Assert.True(Shows("GameplayCanvas/Revive/ChallengeScreen/Score: " + score + "\n"));
			GamePlayer.Execute("call PlayVideoForRevive.watchVideo");
			TestKit.Until(() => GameManager.instance.active, 5);
		}
	}

	/// <summary>
	/// A score marker at speed (400 m/s, 6.7 m a frame: more than the 3 m its trigger and the ship's
	/// overlap): the best's marker shows its label one point past the record (counted from the run's
	/// start), and the label goes away again.
	/// </summary>
	[Fact]
	public void TheBestScoreMarkerFiresOnePointPastItAtSpeed()
	{
		TestKit.BootToMenu();
		StatisticsData.topTenScores.Add(40);
		TestKit.StartRun();
		PlayerController.speed = -400f;
		GameObject label = ScoreIndicatorsManager.instance.scoreIndicatorText.gameObject;
		for (int i = 0; i < 120 && !label.activeInHierarchy; i++) EngineLoop.Frame();
		Assert.True(Shows("GameplayCanvas/ScoreIndicatorText: New highscore!"));
		Assert.InRange(PlayerController.score, 41, 42);
		// The label shows at full alpha and fades out; gone, it has its colour back for the next marker.
		Text text = ScoreIndicatorsManager.instance.scoreIndicatorText;
		Assert.True(text.color.a > 0.9f);
		TestKit.Until(() => !label.activeInHierarchy, 5);
		Assert.Equal(1f, text.color.a);
	}

	/// <summary>The challenge pop-up of a run (any phone but an iPhone X) is 81 high and lifted by 40.</summary>
	[Fact]
	public void TheChallengePopUpIsLiftedBy40()
	{
		TestKit.BootToMenu();
		RectTransform popUp = (RectTransform)GameplayCanvasController.instance.transform.Find("SmallPopUp(Clone)");
		Assert.Equal(new Vector2(0, 40), popUp.anchoredPosition);
		Assert.Equal(new Vector2(0, 81), popUp.sizeDelta);
	}

	/// <summary>
	/// Play while the challenge panel still slides in: the panel slides back out, and Play is armed
	/// again only by the menu's next slide-in, as after any Play.
	/// </summary>
	[Fact]
	public void PlayDuringThePanelsSlideInIsArmedAgainByTheNextSlideIn()
	{
		TestKit.Boot();
		for (int i = 0; i < 300 && (GameMenu.instance == null || GameMenu.instance.challengePanel.transform.localPosition.y > -300); i++) EngineLoop.Frame();
		RectTransform panel = (RectTransform)GameMenu.instance.challengePanel.transform;
		Assert.True(panel.anchoredPosition.y < -300);
		GamePlayer.Execute("call HideMenu.hide");
		GamePlayer.Execute("wait 1.5");
		Assert.True(GameManager.instance.active);
		Assert.Equal(-600f, panel.anchoredPosition.y);
		FieldInfo armed = typeof(HideMenu).GetField("bClickOnce", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True((bool)armed.GetValue(HideMenu.instance));
		Crash();
		BackToMenu();
		TestKit.Until(() => !(bool)armed.GetValue(HideMenu.instance), 5);
	}

	/// <summary>
	/// The revive ReviveController offers by itself (3 challenges done, a score above 80% of a best of at
	/// least 30), with no video to show: for gems, when the balance holds the price.
	/// </summary>
	static void CrashWhereAGemReviveIsDue(int gems)
	{
		TestKit.BootToMenu();
		ChallengesManager.challengeIterator = 3;
		StatisticsData.topTenScores.Clear();
		StatisticsData.topTenScores.Add(30);
		StatisticsData.deacreaseCurrency(StatisticsData.getCurrency() - gems, GameAnalyticsManager.GemsChangeEvent.progression, "test");
		TestKit.StartRun();
		TestKit.Until(() => PlayerController.score > 24, 10);
		Crash();
	}

	[Fact]
	public void ReviveByGemsContinuesTheRun()
	{
		Heyzap.HZIncentivizedAd.standInNoFill = true;
		try
		{
			CrashWhereAGemReviveIsDue(120);
			Assert.True(Shows("GameplayCanvas/Revive/CurrencyScreen/Pay/Text: 50 gems"));
			GamePlayer.Execute("call PayForRevive.pay");
			Assert.Equal(70, StatisticsData.getCurrency());
			Assert.True(ReviveInfo.reviveCalled);   // as after a video: the ReviveInfo screen goes on
			TestKit.Until(() => GameManager.instance.active, 5);
			GamePlayer.Execute("wait 2");
			Assert.False(Shows("GameplayCanvas/Revive/"));
			Assert.False(PlayerController.bEndRun);
		}
		finally { Heyzap.HZIncentivizedAd.standInNoFill = false; }
	}

	/// <summary>With fewer gems than the price (50), no revive is offered: the run ends.</summary>
	[Fact]
	public void WithoutEnoughGemsNoReviveIsOffered()
	{
		Heyzap.HZIncentivizedAd.standInNoFill = true;
		try
		{
			CrashWhereAGemReviveIsDue(49);
			Assert.False(Shows("GameplayCanvas/Revive/"));
			Assert.True(PlayerController.bEndRun);
			Assert.Equal(49 + StatisticsData.currencyBuff, StatisticsData.getCurrency());
		}
		finally { Heyzap.HZIncentivizedAd.standInNoFill = false; }
	}

	/// <summary>
	/// DowngradeGraphics steps the profile when the app quits (OnDestroy): a session's runs at 60 fps are above
	/// upgradeFPSLimit, so the first launch's profile goes one up, is saved, and the next session's run applies it.
	/// </summary>
	[Fact]
	public void QuitSavesAGraphicsStepTheNextSessionApplies()
	{
		string save = TestKit.BootToMenu();
		int first = DowngradeGraphics.instance.firstLaunchGraphicsProfile;
		TestKit.StartRun();
		TestKit.Run("wait 2", "quit");
		Assert.Equal(first - 1, ES2.Load<int>("graphicsProfile"));

		TestKit.BootToMenu(save);
		TestKit.StartRun();
		Assert.Equal(DowngradeGraphics.instance.settings[first - 1].renderDistance, Camera.main.farClipPlane);
		TestKit.Run("wait 2", "quit");
		Assert.Equal(first - 2, ES2.Load<int>("graphicsProfile"));
	}

	/// <summary>The glide into the gameplay view runs the whole scene switch curve, also one two seconds long: the camera ends at the gameplay position.</summary>
	[Fact]
	public void TheCameraGlidesToTheGameplayPositionOnATwoSecondCurve()
	{
		TestKit.BootToMenu();
		CameraMenuAnimation.instance.sceneSwitchCurve = AnimationCurve.Linear(0, 0, 2, 1);
		TestKit.StartRun();
		TestKit.Run("wait 2");
		Assert.InRange(Vector3.Distance(CameraMenuAnimation.instance.currentPosition, CameraMenuAnimation.instance.gameplayPosition), 0, 0.2f);
	}

	/// <summary>
	/// A lockdown stored by an earlier slow run: its profile is the current one for the run, and the run is
	/// measured, so a smooth one counts toward lifting it; the run start after the last count lifts it one step.
	/// </summary>
	[Fact]
	public void ALockedDownProfileIsCurrentAndSmoothRunsLiftIt()
	{
		string save = TestKit.FreshSave();
		Application.persistentDataPath = save;
		ES2.Save(3, "lockdownGraphicsProfile");
		ES2.Save(19, "lockedDownHighFpsCount");
		ES2.Save(2, "graphicsProfile");
		TestKit.BootToMenu(save);
		TestKit.StartRun();
		Assert.Equal(3, DowngradeGraphics.instance.currentGraphicsProfile);
		TestKit.Run("wait 2", "quit");
		Assert.Equal(20, ES2.Load<int>("lockedDownHighFpsCount"));

		TestKit.BootToMenu(save);
		TestKit.StartRun();
		Assert.Equal(2, DowngradeGraphics.instance.currentGraphicsProfile);
		Assert.Equal(-1, ES2.Load<int>("lockdownGraphicsProfile"));
	}

	/// <summary>A slow run after an upgrade, on the last profile (picked in the settings), locks down that profile, and the next run starts on it.</summary>
	[Fact]
	public void ASlowRunOnTheLastProfileLocksDownThatProfile()
	{
		string save = TestKit.BootToMenu();
		int last = DowngradeGraphics.instance.settings.Length - 1;
		ES2.Save(true, "upgradedGraphicProfile");
		ES2.Save(last, "graphicsProfile");
		GamePlayer.Execute("set DowngradeGraphics.downgradeFPSLimit 100");
		TestKit.StartRun();
		TestKit.Run("wait 2", "quit");
		Assert.Equal(last, ES2.Load<int>("lockdownGraphicsProfile"));

		TestKit.BootToMenu(save);
		TestKit.StartRun();
		Assert.Empty(EngineLoop.Exceptions);
		Assert.Equal(DowngradeGraphics.instance.settings[last].renderDistance, Camera.main.farClipPlane);
	}

	/// <summary>
	/// A slow drag steers (the ship's x follows, no roll); one fast frame of a sweep (200 px, above
	/// MinXSpeed) is one barrel roll, counted for the run and in StatisticsData.
	/// </summary>
	[Fact]
	public void DragSteersAndAFastSweepRolls()
	{
		TestKit.BootToMenu();
		TestKit.StartRun();
		GamePlayer.Execute("drag 20");
		GamePlayer.Execute("wait 1");
		Assert.InRange(PlayerController.instance.transform.position.x, -2.3f, -1f);
		Assert.Equal(0, PlayerController.barrelRolls);

		Vector2 centre = new Vector2(540, 960);
		Input.SetTouch(TouchPhase.Began, centre);
		EngineLoop.Frame();
		Input.SetTouch(TouchPhase.Moved, centre + new Vector2(200, 0));
		EngineLoop.Frame();
		Input.SetTouch(TouchPhase.Ended, centre + new Vector2(200, 0));
		EngineLoop.Frame();
		Input.ClearTouch();
		GamePlayer.Execute("wait 0.5");
		Assert.Equal(1, PlayerController.barrelRolls);
		Assert.Equal(1, StatisticsData.totalBarrelRolls);
	}
}
