using Player;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// StartTests covers the finished tutorial (the menu, then the next start on the menu). A crash before
	/// the tutorial is finished starts it over (PlayerController.afterCrash -> resetTutorial: a fade, a
	/// new run, the hints again) instead of ending it, and does not count it as played: the next start
	/// plays the tutorial again.
	/// </summary>
	[Fact]
	public void ACrashStartsTheTutorialOverAndItStaysUnplayed()
	{
		string save = TestKit.FreshSave();
		GamePlayer.Boot(save);
		GamePlayer.Execute("wait 4");
		GamePlayer.Execute("drag -35");   // into the tutorial chunk's obstacle
		GamePlayer.Execute("wait 1");
		int before = int.Parse(GamePlayer.Execute("get PlayerController.score"));
		GamePlayer.Execute("wait 4");
		Assert.InRange(int.Parse(GamePlayer.Execute("get PlayerController.score")), 1, before - 1);
		Assert.Equal("True\n", GamePlayer.Execute("get GameManager.instance.active"));
		Assert.Equal("True\n", GamePlayer.Execute("get TutorialManager.isTutorialOn"));
		Assert.Equal("tutorial\n", GamePlayer.Execute("get GameManager.currentScene"));
		Assert.Contains("GameplayCanvas/TutorialUI(Clone)/Hint: ", GamePlayer.Execute("screen"));

		GamePlayer.Execute("quit");
		GamePlayer.Boot(save);
		GamePlayer.Execute("wait 4");
		Assert.Equal("tutorial\n", GamePlayer.Execute("get GameManager.currentScene"));
		Assert.Contains("GameplayCanvas/TutorialUI(Clone)/Hint: ", GamePlayer.Execute("screen"));
	}
}
