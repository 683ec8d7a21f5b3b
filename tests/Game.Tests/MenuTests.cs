using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>The menu's statistics graph, gem shop and settings (graphics, language).</summary>
public class MenuTests
{
	const string Graph = "Canvas/Menu/Pages/Stats/AverageScoreGraph/", Shop = "Canvas/FullScreenSlot/GemShop(Clone)/Panel/", Settings = "Canvas/Menu/Pages/Settings/";

	static string Shown(string path) => TestKit.Line(GamePlayer.Execute("screen"), path + ": ");

	static void PlayRun()
	{
		TestKit.Run("call HideMenu.hide", "wait 2", "drag -35");
		TestKit.Until(() => GameManager.currentScene == SceneName.menu, 10);
		TestKit.Run("wait 2");
	}

	/// <summary>The graph needs two runs (it spreads them over the width by their count less one); then each run is a dot, scaled to the best.</summary>
	[Fact]
	public void AverageScoreGraphDrawsTheRunsFromTheSecondRun()
	{
		TestKit.BootToMenu();
		PlayRun();
		Assert.Null(GameObject.Find(Graph + "Line"));

		PlayRun();
		int[] runs = StatisticsData.scoreHistory.ToArray();
		float top = System.Math.Max(runs[0], runs[1]);
		Assert.Equal(new[] { new Vector2(0, runs[0] / top * 400), new Vector2(800, runs[1] / top * 400) }, GameObject.Find(Graph + "Line").GetComponent<UILineRenderer>().Points);
		Assert.Equal(2, GameObject.Find(Graph + "Dots").transform.childCount);
		Assert.Equal(top.ToString("0.0"), Shown(Graph + "Highest"));
		Assert.Equal(StatisticsData.averageScore.ToString(".0"), Shown(Graph + "AverageLine/Average"));
	}

	/// <summary>Reopened later in the session (back from a run), the graph scales by the current runs' top, as a fresh start of the same save does.</summary>
	[Fact]
	public void ReopenedGraphScalesByTheCurrentTop()
	{
		string save = TestKit.BootToMenu();
		StatisticsData.scoreHistory.AddRange(new[] { 1000, 0, 0, 0, 0, 0, 0, 0, 0 });
		PlayRun();
		PlayRun();
		string reopened = Shown(Graph + "Highest");
		TestKit.BootToMenu(save);
		Assert.Equal(Shown(Graph + "Highest"), reopened);
	}

	/// <summary>
	/// From ten runs on the graph has ten points, each the average of a tenth of the runs: of 25, two and
	/// a half, the runs on a boundary shared by their halves. Runs that all scored 0 lie on the bottom.
	/// </summary>
	[Fact]
	public void GraphAveragesEachTenthOfTheRunsAndDrawsRunsOfNoScore()
	{
		string save = TestKit.BootToMenu();
		StatisticsData.scoreHistory = Enumerable.Repeat(10, 25).ToList();
		StatisticsData.scoreHistory[4] = 110;
		StatisticsData.save();
		TestKit.BootToMenu(save);
		// The second point holds runs 2 (half), 3 and 4: (5 + 10 + 110) / 2.5 = 50; the others 10.
		Assert.Equal("50.0", Shown(Graph + "Highest"));
		Assert.Equal(new[] { 80f, 400f, 80f, 80f, 80f, 80f, 80f, 80f, 80f, 80f }, GameObject.Find(Graph + "Line").GetComponent<UILineRenderer>().Points.Select(p => p.y));

		// With 14 runs the fifth point holds run 5 (0.4) and run 6 once: 140 / 1.4 = 100.
		StatisticsData.scoreHistory = Enumerable.Repeat(0, 14).ToList();
		StatisticsData.scoreHistory[6] = 140;
		StatisticsData.save();
		TestKit.BootToMenu(save);
		Assert.Equal("100.0", Shown(Graph + "Highest"));

		StatisticsData.scoreHistory = new List<int> { 0, 0 };
		StatisticsData.averageScore = 0;
		StatisticsData.save();
		TestKit.BootToMenu(save);
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(800, 0) }, GameObject.Find(Graph + "Line").GetComponent<UILineRenderer>().Points);
		Assert.Equal(0f, GameObject.Find(Graph + "AverageLine").GetComponent<RectTransform>().anchoredPosition.y);
	}

	/// <summary>The top bar's gems open the shop: the store's prices, a pack the store refuses, gems for a video; double gems leads to the premium screen.</summary>
	[Fact]
	public void GemShopShowsThePricesAndGivesGemsOnlyForTheVideoWhenUnpaid()
	{
		TestKit.BootToMenu();
		int gems = StatisticsData.getCurrency();
		TestKit.Run("press Canvas/TopBar/Content/GemsIcon", "wait 0.5");
		for (int i = 0; i < 5; i++) Assert.Equal("$0.01", Shown(Shop + "Pack" + i + "/Price"));

		TestKit.Run("press " + Shop + "Pack4", "wait 0.1");
		Assert.Equal(new[] { "gems_pack_5" }, StandInStore.purchaseRequests);
		Assert.Equal(gems, StatisticsData.getCurrency());
		TestKit.Run("press " + Shop + "Video", "wait 3");
		Assert.Equal(gems + NewsSpawn.instance.adReward, StatisticsData.getCurrency());

		TestKit.Run("press " + Shop + "DoubleGems", "wait 1");
		Assert.Null(GameObject.Find(Shop));
		Assert.Equal(ScreenManager.screenName.premium, ScreenManager.instance.currentScreen);
	}

	/// <summary>
	/// Up and Down step through the graphics profiles (from the first launch's profile, the one a run would
	/// use) and save the choice; a language button changes the game's texts, and the language stays after a restart.
	/// </summary>
	[Fact]
	public void SettingsPickTheGraphicsProfileAndTheLanguage()
	{
		string save = TestKit.BootToMenu();
		Assert.Equal("Very low", Shown(Settings + "Graphics/Text"));
		TestKit.Run("press " + Settings + "Graphics/Down", "press " + Settings + "Graphics/Down", "press " + Settings + "Graphics/Down", "press " + Settings + "Graphics/Down", "press " + Settings + "Graphics/Up");
		Assert.Equal("High", Shown(Settings + "Graphics/Text"));
		Assert.Equal(750, Camera.main.farClipPlane);
		Assert.Equal(1, ES2.Load<int>("graphicsProfile"));

		TestKit.Run("press " + Settings + "Language/German");
		TestKit.Escape();
		Assert.Equal("Spiel beenden?", NPBinding.OpenDialogTitle);
		TestKit.Run("answer Abbrechen");

		TestKit.BootToMenu(save);
		TestKit.Escape();
		Assert.Equal("Spiel beenden?", NPBinding.OpenDialogTitle);
		TestKit.Run("answer Beenden");
		Assert.True(EngineLoop.QuitRequested);
	}

	/// <summary>Restore purchases asks the store for the owned purchases; the unpaid store has none, so premium stays locked.</summary>
	[Fact]
	public void RestorePurchasesFindsNothingOnAnUnpaidStore()
	{
		TestKit.BootToMenu();
		Assert.Contains("RestorePurchases continuing: True\n", TestKit.Printed("press " + Settings + "RestorePurchases", "wait 0.5"));
		Assert.False(GameManager.DoubledGems);
	}

	/// <summary>A session with no run keeps the saved graphics step: the settings row names it, and the quit saves nothing over it.</summary>
	[Fact]
	public void ASessionWithNoRunKeepsTheSavedGraphicsStep()
	{
		string save = TestKit.FreshSave();
		Application.persistentDataPath = save;
		ES2.Save(2, "graphicsProfile");
		ES2.Save(true, "upgradedGraphicProfile");
		TestKit.BootToMenu(save);
		Assert.Equal("Medium", Shown(Settings + "Graphics/Text"));
		TestKit.Run("quit");
		Assert.Equal(2, ES2.Load<int>("graphicsProfile"));
		Assert.True(ES2.Load<bool>("upgradedGraphicProfile"));
	}
}
