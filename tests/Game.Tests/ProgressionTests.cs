using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Zone colours, experience and ranks, challenge skips, free gifts and the store (gem packs, subscription).</summary>
public class ProgressionTests
{
	const string Top = "Canvas/TopBar/Content/", Screens = "Canvas/ScreenManager/", Main = "Canvas/Menu/Pages/Main/";

	static string Shown(string path) => TestKit.Line(GamePlayer.Execute("screen"), path + ": ");

	static void Press(string path) => GameObject.Find(path).GetComponent<Button>().onClick.Invoke();

	/// <summary>Premium ships still locked show the premium unlock button on their slot.</summary>
	static int PremiumLocks() => GamePlayer.Execute("screen").Split('\n').Count(l => l.Contains("PremiumUnlock(Clone)/Button/Text"));

	[Fact]
	public void ZoneGateMovesTheRunToTheNextColourAndARestartGoesBack()
	{
		TestKit.BootToMenu();
		LevelColors colors = LevelColors.instance;
		GamePlayer.Execute("call HideMenu.hide");
		TestKit.Until(() => PlayerController.zonesPassed == 1, 20);
		Assert.Equal(1, colors.getColor());
		Assert.Equal(1, StatisticsData.totalZonesPassed);
		GamePlayer.Execute("wait 1.1");
		Assert.Equal(colors.colors[1], colors.getCurrentColor());

		TestKit.Crash();
		Assert.Equal(0, colors.getColor());
		Assert.Equal(colors.colors[0], colors.getCurrentColor());
	}

	[Fact]
	public void RunAndCompletedChallengeRaiseTheRankAndTheRankScreenShows()
	{
		// An earlier session left 900 of 1000 experience on the bar.
		string save = TestKit.BootToMenu();
		StatisticsData.experience = 900;
		StatisticsData.save();
		ES2.Save(0.9f, "lastTopBarValue");
		ES2.Save(900f, "lastTopBarValueText");
		TestKit.BootToMenu(save);
		Assert.Equal("900 / 1000", Shown(Top + "Progress"));

		// The run completes the first challenge ("Play 1 run"): 2 x score + 500 are queued.
		GamePlayer.Execute("call HideMenu.hide");
		GamePlayer.Execute("wait 2");
		TestKit.Crash();
		Assert.Equal(2, ChallengesManager.challengeIterator);
		Assert.Equal(2, StatisticsData.rank);
		Assert.Equal(900 + 2 * StatisticsData.lastRunScore + 500 - 1000, StatisticsData.experience);
		Assert.Contains("design Ranks:2", GameAnalyticsSDK.GameAnalytics.events);

		// The bar fills to the top once the experience particles arrive, then the rank screen shows.
		TestKit.Until(() => ScreenManager.instance.currentScreen == ScreenManager.screenName.rank, 4);
		Assert.Equal("1000 / 1000", Shown(Top + "Progress"));
		Assert.Equal("Rookie", Shown(Screens + "RankUpScreen(Clone)/PrevRankName"));
		Assert.Equal("Cadet", Shown(Screens + "RankUpScreen(Clone)/NewRankName"));
		Assert.False(ES2.Load<bool>("RankUpToShow"));

		Press(Screens + "RankUpScreen(Clone)/Close");
		TestKit.Until(() => !TopBar.instance.isAnimating, 3);
		Assert.Equal("2", Shown(Top + "Rank"));
		Assert.Equal(StatisticsData.experience + " / 2000", Shown(Top + "Progress"));
	}

	/// <summary>
	/// The top bar fades in and out on each showing; Play within that cycle switches the bar off
	/// midway. Back in the menu the bar fades in again.
	/// </summary>
	[Fact]
	public void TheTopBarFadesInAgainAfterPlayCutItsFade()
	{
		TestKit.Boot();
		TestKit.Run("wait 1.5", "call HideMenu.hide", "wait 1.5");
		Assert.False(TopBar.instance.gameObject.activeSelf);
		TestKit.Crash();
		TestKit.Until(() => TopBar.instance.gameObject.activeInHierarchy, 5);
		GamePlayer.Execute("wait 1");
		Assert.True(TopBar.instance.currency.color.a > 0.85f);
	}

	[Fact]
	public void RankUpSavedFromAnEarlierSessionShowsOnceAndTheScreenQueueGoesOn()
	{
		string save = TestKit.BootToMenu();
		ES2.Save(true, "RankUpToShow");
		TestKit.BootToMenu(save);
		Assert.Equal(ScreenManager.screenName.rank, ScreenManager.instance.currentScreen);

		Press(Screens + "RankUpScreen(Clone)/Close");
		GamePlayer.Execute("wait 1");
		Assert.Equal(ScreenManager.screenName.none, ScreenManager.instance.currentScreen);
		GamePlayer.Execute("call ScreenManager.showScreen getMoreGems");
		GamePlayer.Execute("wait 0.5");
		Assert.NotNull(GameObject.Find(Screens + "GetMoreGemsScreen(Clone)"));

		TestKit.BootToMenu(save);
		Assert.Null(GameObject.Find(Screens + "RankUpScreen(Clone)"));
		Assert.Equal(ScreenManager.screenName.none, ScreenManager.instance.currentScreen);
	}

	/// <summary>Rank 15 with both rank ships already won: the rank screen's ship panel stays empty.</summary>
	[Fact]
	public void RankScreenPastTheLastRankShipShowsNone()
	{
		string save = TestKit.BootToMenu();
		StatisticsData.rank = 15;
		StatisticsData.save();
		ES2.Save(2, "rankSpheresIterator");
		ES2.Save(true, "RankUpToShow");
		TestKit.BootToMenu(save);
		GamePlayer.Execute("wait 5");
		Assert.True(GameObject.Find(Screens + "RankUpScreen(Clone)/Spheres").activeSelf);
		Assert.Empty(EngineLoop.Exceptions);
		Assert.Equal(0, GameObject.Find(Screens + "RankUpScreen(Clone)/Spheres/Slot").transform.childCount);
	}

	/// <summary>
	/// Kind 0 is a run's score (2 per point), 1 a completed challenge (475 + 25 n), 2 a bought ship
	/// (200 n): 200 + 525 + 600 = 1325 is one rank (1000) and 325. The bar moves only when the
	/// experience particles arrive (ParticleAttractor calls TopBar.updateExp). The new bar (0.16) is
	/// above the old (0), so the bar fills plainly: the rank screen and number come at once.
	/// </summary>
	[Fact]
	public void QueuedExperienceFeedsEachKindsRewardAndTheBarWaitsForTheParticles()
	{
		TestKit.BootToMenu();
		AddExperience.addToList(new Vector2(100, 0));
		AddExperience.addToList(new Vector2(2, 1));
		AddExperience.addToList(new Vector2(3, 2));
		GamePlayer.Execute("wait 0.5");
		Assert.Equal(2, StatisticsData.rank);
		Assert.Equal(325, StatisticsData.experience);
		Assert.True(TopBar.instance.isAnimating);
		Assert.Equal("0 / 1000", Shown(Top + "Progress"));
		Assert.Equal("2", Shown(Top + "Rank"));
		Assert.Equal("Cadet", Shown(Screens + "RankUpScreen(Clone)/NewRankName"));

		TestKit.Until(() => !TopBar.instance.isAnimating, 4);
		Assert.Equal("325 / 2000", Shown(Top + "Progress"));
		Assert.False(ES2.Load<bool>("RankUpToShow"));
	}

	/// <summary>
	/// Back after a long absence (here any), the daily screen opens; its claim queues one day's reward
	/// (500) with AddExperience and closes the screen, and the bar fills with it.
	/// </summary>
	[Fact]
	public void DailyScreensClaimAddsItsExperience()
	{
		TestKit.BootToMenu();
		TestKit.Run("set GameManager.minimalSuspensionTimeInMinutes -1", "pause", "resume", "wait 0.5");
		Press(Screens + "DailyScreen(Clone)/Claim");
		GamePlayer.Execute("wait 0.5");
		Assert.Equal(500, StatisticsData.experience);
		Assert.Null(GameObject.Find(Screens + "DailyScreen(Clone)"));
		TestKit.Until(() => !TopBar.instance.isAnimating, 4);
		Assert.Equal("500 / 1000", Shown(Top + "Progress"));
	}

	/// <summary>
	/// The skip button shows once GameMenu's tries or runs threshold is met (here none are needed);
	/// its tap offers the skip. The challenge bar animates once the panel's move-in has ended.
	/// </summary>
	[Fact]
	public void SkipButtonShowsOnceTheTriesAreMetAndOffersTheSkip()
	{
		TestKit.BootToMenu();
		Assert.True(ChallengeProgressBar.instance.moveInEnded);
		Assert.Null(Shown(Main + "ChallengePanel/SkipChallenge/Text"));
		TestKit.Run("set GameMenu.triesMin 0", "wait 0.1");
		Assert.Equal("Skip", Shown(Main + "ChallengePanel/SkipChallenge/Text"));
		Press(Main + "ChallengePanel/SkipChallenge");
		Assert.Equal("Skip challenge 1", NPBinding.OpenDialogTitle);
	}

	/// <summary>
	/// A claimed gift's bar counts down to the next gift and comes back claimable: Play claims it.
	/// The gift's clock is the device's, so the test moves the next gift's time to now.
	/// </summary>
	[Fact]
	public void AGiftReadyAgainInTheSameSessionIsClaimedByPlay()
	{
		TestKit.BootToMenu();
		void Due() => typeof(FreeGiftSystem).GetField("timer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, System.DateTime.Now);
		Due();
		GamePlayer.Execute("wait 0.5");
		Press(Main + "NewsBar/OpenGift");
		GamePlayer.Execute("wait 0.5");
		Assert.Equal(150, StatisticsData.getCurrency());

		Due();
		TestKit.Run("wait 0.5", "call HideMenu.hide", "wait 0.5");
		Assert.Equal(210, StatisticsData.getCurrency());
		Assert.Equal(2, FreeGiftSystem.freeGiftID);
	}

	[Fact]
	public void GemPackAddsItsGemsWhenTheStoreAnswersPaid()
	{
		TestKit.BootToMenu();
		int before = StatisticsData.getCurrency();
		StandInStore.answerPaid = true;
		try
		{
			GamePlayer.Execute("call IAPPurchaser.BuyGems 1");
			GamePlayer.Execute("wait 0.1");
		}
		finally { StandInStore.answerPaid = false; }
		Assert.Equal(before + 300, StatisticsData.getCurrency());
		Assert.Equal(before + 300, ES2.LoadArray<int>("statData")[0]);
		Assert.Contains("business USD 1 Consumable gems_pack_2 IAPMenu", GameAnalyticsSDK.GameAnalytics.events);
		Assert.Contains("resource Source Gems 300 iap gems_pack_2", GameAnalyticsSDK.GameAnalytics.events);
		Assert.NotEqual((before + 300).ToString(), Shown(Top + "Gems"));
		GamePlayer.Execute("wait 1.2");
		Assert.Equal((before + 300).ToString(), Shown(Top + "Gems"));
	}

	[Fact]
	public void SubscriptionFromThePremiumScreenUnlocksPremiumOnlyWhenPaid()
	{
		TestKit.BootToMenu();
		Assert.Equal(2, PremiumLocks());
		Press("Canvas/Menu/Pages/Settings/GoPremium");
		GamePlayer.Execute("wait 0.5");
		Press(Screens + "GoPremiumScreen(Clone)/GoPremium");
		GamePlayer.Execute("wait 0.5");
		Press(Screens + "PremiumScreen(Clone)/Buy");
		// The store takes the focus: its return skips the subscription check once.
		Assert.True(GameManager.instance.buyEvent);
		GamePlayer.Execute("wait 0.1");
		TestKit.Run("pause", "resume");
		Assert.False(GameManager.instance.buyEvent);
		Assert.False(GameManager.DoubledGems);
		Assert.Equal(2, PremiumLocks());

		StandInStore.answerPaid = true;
		try
		{
			Press(Screens + "PremiumScreen(Clone)/Buy");
			GamePlayer.Execute("wait 0.1");
		}
		finally { StandInStore.answerPaid = false; }
		Assert.True(GameManager.DoubledGems);
		Assert.True(ES2.Load<bool>("HasUnlockedPremium"));
		Assert.Equal(0, PremiumLocks());
		Assert.Contains("business USD 1 Subscription premium_membership IAPMenu", GameAnalyticsSDK.GameAnalytics.events);
	}

	/// <summary>
	/// GameManager.Start asks before the store has answered; the answer, when it comes, decides:
	/// an owned subscription keeps premium at the start, a lapsed one takes it away.
	/// </summary>
	[Fact]
	public void StartFollowsTheStoresSubscriptionAnswer()
	{
		string save = TestKit.FreshSave();
		StandInStore.answerPaid = true;
		try { TestKit.BootToMenu(save); }
		finally { StandInStore.answerPaid = false; }
		Assert.True(GameManager.DoubledGems);
		Assert.True(GameManager.HideAds);
		Assert.Equal(0, PremiumLocks());

		TestKit.BootToMenu(save);
		Assert.False(GameManager.DoubledGems);
		Assert.False(GameManager.HideAds);
		Assert.Equal(2, PremiumLocks());
	}
}
