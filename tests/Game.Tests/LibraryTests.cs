using Player;
using UnityEngine;
using Xunit;

/// <summary>The game's calls into ES2 and the native dialogs in the jobs that use them (the unpaid purchase: MenuTests).</summary>
public class LibraryTests
{
	/// <summary>Sound and sensitivity set on the settings page are saved with ES2 and come back on the next start.</summary>
	[Fact]
	public void SettingsSurviveARestart()
	{
		string save = TestKit.BootToMenu();
		SettingController settings = Object.FindObjectOfType<SettingController>();
		settings.sounds.isOn = false;
		settings.sensitivitySlider.value = 1.25f;

		GamePlayer.Boot(save);
		GamePlayer.Execute("wait 1.5");
		settings = Object.FindObjectOfType<SettingController>();
		Assert.False(GameManager.bIsSoundOn);
		Assert.False(settings.sounds.isOn);
		Assert.True(GameManager.bIsMusicOn && settings.music.isOn);
		Assert.Equal(1.25f, GameManager.sensitivitySetting);
		Assert.Equal(1.25f, settings.sensitivitySlider.value);
	}

	/// <summary>
	/// GameMenu's native dialogs: "Buy" on the skip-challenge dialog needs more gems than the price (an
	/// equal balance opens the gem screen instead; SlipTests pays a skip); Back closes an open screen, else
	/// asks to quit, and Cancel stays (MenuTests quits).
	/// </summary>
	[Fact]
	public void MenuDialogAnswersReachGameMenu()
	{
		TestKit.BootToMenu();
		int challenge = ChallengesManager.challengeIterator;
		Assert.Equal(100, StatisticsData.getCurrency());
		TestKit.Run("call GameMenu.progressChallenges", "answer Buy", "wait 0.5");
		Assert.Equal(ScreenManager.screenName.getMoreGems, ScreenManager.instance.currentScreen);
		Assert.Equal(100, StatisticsData.getCurrency());
		Assert.Equal(challenge, ChallengesManager.challengeIterator);

		TestKit.Escape();
		Assert.Null(NPBinding.OpenDialogTitle);
		TestKit.Run("wait 1");
		Assert.True(ScreenManager.instance.isManagerEmpty());

		TestKit.Escape();
		Assert.Equal("Quit game?", NPBinding.OpenDialogTitle);
		TestKit.Run("answer Cancel");
		Assert.False(EngineLoop.QuitRequested);
	}
}
