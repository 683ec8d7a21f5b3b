using System.Linq;
using GameAnalyticsSDK;
using Player;
using UnityEngine;
using Xunit;

/// <summary>The plain slips of issue 6, each seen through the job it spoils.</summary>
public class SlipTests
{
	static string Get(string member) => GamePlayer.Execute("get " + member).Trim();

	static string Gems() => TestKit.Line(GamePlayer.Execute("screen"), "Canvas/TopBar/Content/Gems: ");

	/// <summary>One run: play, steer into the obstacles after S seconds, wait for the menu.</summary>
	static void PlayRun(float seconds)
	{
		TestKit.Run("call HideMenu.hide", "wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture), "drag -35", "wait 4");
		for (int i = 0; i < 8 && Get("GameManager.currentScene") != "menu"; i++) TestKit.Run("wait 0.5");
		Assert.Equal("menu", Get("GameManager.currentScene"));
	}

	// ---------------------------------------------------------------- gems and the top bar

	/// <summary>
	/// The top bar shows the stored balance: at the start, after the gems a run picked up, and after
	/// buying a challenge skip, whose analytics label names the skipped challenge. A ship the balance
	/// can't pay opens the get-more-gems screen; a second rewarded video stops the count-up the first
	/// one started, so the bar holds until the new gems land. The banner comes back after the promo.
	/// </summary>
	[Fact]
	public void TopBarShowsTheStoredBalance()
	{
		TestKit.BootToMenu();
		Assert.Equal("100", Gems());

		PlayRun(6);
		int balance = int.Parse(Get("StatisticsData.currency"));
		Assert.True(balance > 100);
		Assert.Equal(balance.ToString(), Gems());

		string iterator = int.Parse(Get("ChallengesManager.challengeIterator")).ToString("000");
		TestKit.Run("answer No", "call GameMenu.progressChallenges", "answer Buy", "wait 0.5");
		balance -= 100;
		Assert.Equal(balance.ToString(), Gems());
		Assert.Contains("design Challenges:Skipped:" + iterator, GameAnalytics.events);

		// A ship costs 150: the get-more-gems screen opens instead. Its first video's gems land
		// after a second and count up; the second video stops that count at the new balance.
		TestKit.Run("call GameMenu.buyCharacter", "wait 1");
		Assert.Equal(balance.ToString(), Get("StatisticsData.currency"));
		TestKit.Run("call GetMoreGemsScreen.getFree", "wait 1.3");
		balance += 50;
		TestKit.Run("call GetMoreGemsScreen.getFree", "wait 0.5");
		Assert.Equal(balance.ToString(), Gems());
		TestKit.Run("wait 2.5");
		Assert.Equal((balance + 50).ToString(), Gems());

		TestKit.Run("call ShowBanner.telbetorPromoShown true");
		Assert.Equal("False", Get("HeyZapInit.isBannerShown"));
		TestKit.Run("call ShowBanner.telbetorPromoShown false");
		Assert.Equal("True", Get("HeyZapInit.isBannerShown"));
	}

	// ---------------------------------------------------------------- statistics

	/// <summary>
	/// A second, lower score enters the top ten while it holds fewer than ten. The run start that
	/// lifts a graphics lockdown (20 smooth runs on profile 3) keeps profile 2, and a run after a
	/// restart reads it back.
	/// </summary>
	[Fact]
	public void StatisticsKeepTheRunsAndTheirSettings()
	{
		string save = TestKit.FreshSave();
		Application.persistentDataPath = save;
		ES2.Save(3, "lockdownGraphicsProfile");
		ES2.Save(20, "lockedDownHighFpsCount");
		TestKit.BootToMenu(save);

		PlayRun(6);
		TestKit.BootToMenu(save);
		PlayRun(0.5f);
		Assert.Equal("2", Get("DowngradeGraphics.currentGraphicsProfile"));
		int[] top = StatisticsData.topTenScores.ToArray();
		Assert.Equal(2, top.Length);
		Assert.True(top[0] > top[1]);
	}

	// ---------------------------------------------------------------- challenges

	/// <summary>Skips the current challenge as the bought skip does.</summary>
	static void Skip()
	{
		ChallengesManager.skipChallenge();
		ChallengeDispatcher.instance.refreshData(ChallengesManager.getChallengeObject());
	}

	/// <summary>
	/// After a restart the current challenge keeps its zone and its no-reward flag, and a repeating
	/// challenge whose tiers ran out stays finished, so the round after the restart passes over it.
	/// </summary>
	[Fact]
	public void ChallengeStateSurvivesARestart()
	{
		string save = TestKit.BootToMenu();
		ChallengesLists lists = ChallengesManager.chLists.challenges;
		lists.repeatingChallenges[3].zoneCondition = new System.Collections.Generic.List<int> { 2 };
		lists.repeatingChallenges[3].dontReward = true;
		// The ten fixed ones, a round of the seven repeating ones, then three more: the third (two
		// tiers) is exhausted and the fourth is current.
		for (int i = 0; i < 20; i++) Skip();
		Assert.Equal(3, lists.chID);
		Assert.Equal("2", Get("ChallengeDispatcher.zoneCondition"));
		Assert.Equal("True", Get("ChallengeDispatcher.dontReward"));

		TestKit.BootToMenu(save);
		Assert.Equal("2", Get("ChallengeDispatcher.zoneCondition"));
		Assert.Equal("True", Get("ChallengeDispatcher.dontReward"));
		lists = ChallengesManager.chLists.challenges;
		// Round to the exhausted third one: it is passed over.
		for (int i = 0; i < 6; i++) Skip();
		Assert.Equal(3, lists.chID);
	}

	/// <summary>
	/// A run ends with the challenge reported done (the score counter leaves with it) when a
	/// challenge was completed in it, and not when it made one step of a multi-run challenge (5 gems
	/// in each of 3 runs in a row), although that step locks the rest of the run.
	/// </summary>
	[Fact]
	public void ARunReportsACompletionButNotAMultiRunStep()
	{
		TestKit.BootToMenu();
		Skip();   // to "Collect 5 gems"
		TestKit.StartRun();
		for (int i = 0; i < 5; i++) GameManager.instance.collectCurrency();
		TestKit.Crash();
		Assert.Equal("True", Get("GameManager.isProgressMade"));

		for (int i = 0; i < 6; i++) Skip();
		Assert.Equal(3, ChallengeDispatcher.instance.valueRuns);
		TestKit.StartRun();
		for (int i = 0; i < 5; i++) GameManager.instance.collectCurrency();
		Assert.Equal(1, ChallengeDispatcher.instance.getRunsDone());
		TestKit.Crash();
		Assert.Equal("False", Get("GameManager.isProgressMade"));
	}

	/// <summary>
	/// A ship bought for the buy-a-ship challenge completes it; a later buy-a-ship challenge waits
	/// for a purchase of its own.
	/// </summary>
	[Fact]
	public void ABoughtShipCompletesOneChallenge()
	{
		TestKit.BootToMenu();
		ChallengesLists lists = ChallengesManager.chLists.challenges;
		lists.fixedChallenges[6].objective = "buyCharacter";   // the one after the buy-a-ship one (5)
		for (int i = 0; i < 5; i++) Skip();
		Assert.Equal(6, ChallengesManager.challengeIterator);
		TestKit.Run("call GameMenu.buyCharacter", "wait 3");
		UnityEngine.Object.FindObjectOfType<ShipUnlockScreen>().transform.Find("Close").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		TestKit.Run("wait 1");
		Assert.Equal(7, ChallengesManager.challengeIterator);

		// A run starts and ends with no purchase.
		ChallengeDispatcher.bUnlockProgress = true;
		Assert.False(ChallengeDispatcher.instance.checkProgress(progressType.EndRun));
		Assert.Equal(7, ChallengesManager.challengeIterator);
	}

	/// <summary>The day's best score keeps the best of the day, and a score after the day's end starts a new one.</summary>
	[Fact]
	public void TheDaysBestScoreKeepsTheBestUntilTheDayEnds()
	{
		ScoreHandler scores = new GameObject("Scores").AddComponent<ScoreHandler>();
		scores.setScore(50);
		scores.setScore(10);
		Assert.Equal(50, scores.todayBestScore);
		scores.lastDate = System.DateTime.Now.AddMinutes(-1);
		scores.setScore(10);
		Assert.Equal(10, scores.todayBestScore);
		Assert.True(scores.lastDate > System.DateTime.Now);
	}

	// ---------------------------------------------------------------- ships and trails

	/// <summary>
	/// A random ship is an unlocked one: with no other unlocked, the current one stays. Secret ships
	/// unlock in order across a restart, and once both are given none is. All ships owned count as a whole third of the completion.
	/// </summary>
	[Fact]
	public void ShipsUnlockAndCount()
	{
		string save = TestKit.BootToMenu();
		// Only the current ship (the free default) is unlocked.
		TestKit.Run("call CharacterSelectionManager.setRandom true");
		Assert.True(CharactersHolder.getSelectedCharacter().GetComponent<CharacterData>().bUnlocked);

		Assert.Equal("Ghost", CharactersHolder.unlockNextSphere(sphereType.secrets).GetComponent<CharacterData>().name);
		TestKit.BootToMenu(save);
		Assert.Equal("Shadow", CharactersHolder.unlockNextSphere(sphereType.secrets).GetComponent<CharacterData>().name);
		Assert.Null(CharactersHolder.unlockNextSphere(sphereType.secrets));

		foreach (CharacterGroup g in CharactersHolder.staticCharGroups)
			foreach (GameObject ship in g.charactersList) ship.GetComponent<CharacterData>().unlock();
		NPBinding.GameServices.ReportedScores.Clear();
		TestKit.Run("call GameCenterController.reportProgress", "call GameAnalyticsManager.tryToSendProgress", "wait 0.1");
		// A whole third for the ships and a third of 1 of 8 trails: 33.3 + 4.2.
		Assert.Equal(37, NPBinding.GameServices.ReportedScores.Single(s => s.LeaderboardGlobalID == "progress").Value);
		Assert.Equal(37, SummaryProgress.targetValue);
	}
}
