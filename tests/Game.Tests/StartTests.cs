using System;
using System.IO;
using Player;
using Xunit;

public class StartTests
{
	/// <summary>
	/// The loading screen ends and the menu is reached. On a fresh install the game's first run is its
	/// tutorial (TutorialManager.StartTutorial: no "FirstLaunch" saved yet), so the menu shows after
	/// that run ends; the next start, with the same save folder, opens on the menu with the saved state.
	/// </summary>
	[Fact]
	public void StartEndsLoadingAndReachesTheMenu()
	{
		string save = TestKit.FreshSave();
		GamePlayer.Boot(save);
		GamePlayer.Execute("wait 10");
		string screen = GamePlayer.Execute("screen");
		Assert.DoesNotContain("LoadingCanvas", screen);
		Assert.Contains("GameplayCanvas/TutorialUI(Clone)/Hint: ", screen);

		GamePlayer.Execute("tap");        // the tutorial ends 10 s after the first touch
		GamePlayer.Execute("wait 15");
		Assert.Equal("False\n", GamePlayer.Execute("get TutorialManager.isTutorialOn"));
		GamePlayer.Execute("drag -35");   // steer into the obstacles' lane: the run ends
		GamePlayer.Execute("wait 10");
		screen = GamePlayer.Execute("screen");
		Assert.Equal("menu\n", GamePlayer.Execute("get GameManager.currentScene"));
		string last = TestKit.Line(screen, "Canvas/Menu/Pages/Main/LastScore: ");
		Assert.NotEqual("0", last);
		Assert.Equal(last, TestKit.Line(screen, "Canvas/Menu/Pages/Main/BestScore: "));
		Assert.NotNull(TestKit.Line(screen, "Canvas/TopBar/Content/Gems: "));
		Assert.NotNull(TestKit.Line(screen, "Canvas/TopBar/Content/Rank: "));

		GamePlayer.Execute("quit");
		GamePlayer.Boot(save);
		GamePlayer.Execute("wait 10");
		screen = GamePlayer.Execute("screen");
		Assert.DoesNotContain("LoadingCanvas", screen);
		Assert.DoesNotContain("TutorialUI", screen);
		// A later start loads the promotion, shows it and goes on when it closes.
		Assert.True(TelbetorPromoDelegate.isReady && TelbetorPromoDelegate.bHide);
		Assert.Equal("menu\n", GamePlayer.Execute("get GameManager.currentScene"));
		Assert.Equal(last, TestKit.Line(screen, "Canvas/Menu/Pages/Main/LastScore: "));
		Assert.Equal(last, TestKit.Line(screen, "Canvas/Menu/Pages/Main/BestScore: "));
	}

	/// <summary>
	/// A later start, before any run, shows the saved unlocks on the counters at once (the texts are
	/// filled in OnEnable, so the counts must be made in an Awake).
	/// </summary>
	[Fact]
	public void ALaterStartCountsTheUnlockedShipsAndTrails()
	{
		TestKit.BootToMenu();
		string screen = GamePlayer.Execute("screen");
		string ships = CharactersHolder.unlocked + "</color>/" + (CharactersHolder.countAll + 1);
		Assert.NotEqual(0, CharactersHolder.unlocked);
		Assert.Equal("<color=#ffffffff>" + ships, TestKit.Line(screen, "Canvas/Menu/Pages/Ships/ShipsCounter: "));
		Assert.Equal(ships.Replace("</color>", ""), TestKit.Line(screen, "Canvas/Menu/Pages/Stats/Pie_ships: "));
		Assert.Equal("<color=#ffffffff>1</color>/8", TestKit.Line(screen, "Canvas/Menu/Pages/Trails/TrailCounter: "));
		Assert.Equal("1/8", TestKit.Line(screen, "Canvas/Menu/Pages/Stats/Pie_trails: "));
		Assert.NotEqual("0%", TestKit.Line(screen, "Canvas/Menu/Pages/Stats/Summary/Percent: "));
	}
}
