using System.Linq;
using Heyzap;
using Player;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>The news bar's pick, the ads and the leaderboards, as the menu and the runs drive them.</summary>
public class ServicesTests
{
	/// <summary>Play from the menu and steer into the obstacles' lane; waits for the menu again.</summary>
	static void PlayARun()
	{
		TestKit.StartRun();
		TestKit.Run("wait 1", "drag -35");
		TestKit.Until(() => GameManager.currentScene == SceneName.menu && !PlayerController.bEndRun, 20);
	}

	static long[] Reported(GameCenterBase.leaderboards board) =>
		NPBinding.GameServices.ReportedScores.Where(s => s.LeaderboardGlobalID == board.ToString()).Select(s => s.Value).ToArray();

	/// <summary>
	/// A clean install's menu news bar after each run, with no new best (the share bar would win): the
	/// first available in priority order whose interval and minimal runs are met; the bar then waits its
	/// interval again. A tap on the rewarded video bar shows the video and pays its gems. Rate on the rate
	/// screen (it opens with the rate bar's run) keeps the rate bar from asking again.
	/// </summary>
	[Fact]
	public void NewsBarFollowsThePrioritiesAndTheVideoBarPays()
	{
		TestKit.BootToMenu();
		StatisticsData.topTenScores.Add(100000);
		string[] expected = { "NewSphereProgress", "GiftTimer", "RewardedVideo", "DoubleGems", "RateUs" };
		for (int run = 0; run < expected.Length; run++)
		{
			PlayARun();
			Assert.Equal(expected[run], NewsSpawn.instance.currentBar.name);
			if (expected[run] != "RewardedVideo") continue;
			int gems = StatisticsData.getCurrency();
			TestKit.Run("wait 1", "call RewardedVideo/NewBarController.actionOnTap", "wait 3");
			Assert.Equal(gems + NewsSpawn.instance.adReward, StatisticsData.getCurrency());
		}
		TestKit.Until(() => UnityEngine.GameObject.Find("Canvas/ScreenManager/RateUsScreen(Clone)") != null, 5);
		Assert.Equal("", TestKit.Run("press Canvas/ScreenManager/RateUsScreen(Clone)/Rate"));
		Assert.False(NewsSpawn.instance.currentBar.checkRequirments());
	}

	/// <summary>
	/// The banner shows in the menu once loaded. The tutorial run counts no round for the interstitial;
	/// after it, every fourth finished run shows one (ShowInterstitial.interstitialDelay).
	/// </summary>
	[Fact]
	public void BannerInTheMenuAndAnInterstitialEveryFourthRunAfterTheTutorial()
	{
		GamePlayer.Boot(TestKit.FreshSave());
		TestKit.Run("wait 10", "tap", "wait 15", "drag -35");
		TestKit.Until(() => GameManager.currentScene == SceneName.menu, 15);
		Assert.Equal(0, ShowInterstitial.counter);
		TestKit.Run("wait 2");
		Assert.True(HZBannerAd.loaded && HZBannerAd.visible);
		TestKit.Run("press Canvas/ScreenManager/RankUpScreen(Clone)/Close", "wait 1");   // the tutorial run's rank-up

		for (int run = 1; run <= 4; run++)
		{
			PlayARun();
			Assert.Equal(run == 4, ShowInterstitial.bShowed);
		}
		Assert.Equal(0, ShowInterstitial.counter);
	}

	/// <summary>
	/// Signed in once the menu is reached: a finished run reports its score, the completed first
	/// challenge the challenge number, the rank-up the rank, each with the progress (a trail unlocked by the rank too): a third each of
	/// challenges done, ships and trails unlocked (GameCenterBase.reportTotalProgressIncrease).
	/// </summary>
	[Fact]
	public void RunChallengeAndRankUpAreReportedWithTheProgress()
	{
		TestKit.BootToMenu();
		StatisticsData.experience = 900;
		PlayARun();
		Assert.Equal(new long[] { StatisticsData.lastRunScore }, Reported(GameCenterBase.leaderboards.highscore));
		Assert.Equal(new long[] { 1 }, Reported(GameCenterBase.leaderboards.challenges));
		Assert.Equal(new long[] { 2 }, Reported(GameCenterBase.leaderboards.ranks));
		// The completed challenge reports before the iterator moves on; the rank-up unlocks a trail, then reports the rank.
		int trails = TrailSystem.instance.unlockedTrails;
		long Progress(int challengesDone, int trailsUnlocked) => (long)System.Math.Floor(((float)challengesDone / GameMenu.instance.challengeAmount / 3f
			+ (float)CharactersHolder.unlocked / (CharactersHolder.countAll + 1) / 3f
			+ (float)trailsUnlocked / TrailSystem.instance.trailsCount / 3f) * 100);
		Assert.Equal(new long[] { Progress(0, trails - 1), Progress(1, trails), Progress(1, trails) }, Reported(GameCenterBase.leaderboards.progress));
	}

	/// <summary>The statistics page's Leaderboard button shows every board to the signed-in player.</summary>
	[Fact]
	public void LeaderboardButtonShowsTheBoardsAfterSignIn()
	{
		TestKit.BootToMenu();
		Assert.Contains("[GameServices] leaderboard UI (all) ALL_TIME\n", TestKit.Printed("press Canvas/Menu/Pages/Stats/Leaderboard", "wait 0.5"));
		Assert.True(NPBinding.GameServices.LocalUser.IsAuthenticated);
	}

	/// <summary>The reported scores come back from each board's top scores.</summary>
	[Fact]
	public void ReportedScoresAreLoadedFromEachBoard()
	{
		TestKit.BootToMenu();
		TestKit.Run("call GameCenterController.reportHighScore 42", "call GameCenterController.reportChallenges 3", "call GameCenterController.reportRank 2", "wait 0.5");
		var loaded = new System.Collections.Generic.Dictionary<GameCenterBase.leaderboards, long[]>();
		foreach (var board in new[] { GameCenterBase.leaderboards.highscore, GameCenterBase.leaderboards.challenges, GameCenterBase.leaderboards.ranks })
			GameCenterController.instance.gameCenter.showLeaderboard(board, scores => loaded[board] = scores.Select(s => s.Value).ToArray());
		GamePlayer.Execute("wait 0.5");
		Assert.Equal(new long[] { 42 }, loaded[GameCenterBase.leaderboards.highscore]);
		Assert.Equal(new long[] { 3 }, loaded[GameCenterBase.leaderboards.challenges]);
		Assert.Equal(new long[] { 2 }, loaded[GameCenterBase.leaderboards.ranks]);
	}

	/// <summary>Before the menu (the tutorial of a first start) the game services are not set up: a report is refused.</summary>
	[Fact]
	public void AReportBeforeSignInIsRefused()
	{
		GamePlayer.Boot(TestKit.FreshSave());
		GamePlayer.Execute("wait 4");
		Assert.Equal("False\n", GamePlayer.Execute("call GameCenterController.reportHighScore 42"));
		GamePlayer.Execute("wait 1");
		Assert.Empty(NPBinding.GameServices.ReportedScores);
	}
}
