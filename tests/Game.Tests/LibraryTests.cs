using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

/// <summary>The game's calls into DOTween, ES2 and the native dialogs in the jobs that use them (the unpaid purchase: ProgressionTests).</summary>
public class LibraryTests
{
	static GameObject Fade() => (GameObject)typeof(GameplayCanvasController).GetField("fade", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameplayCanvasController.instance);

	/// <summary>
	/// At a run's end the menu comes back only when the fade's fadeIn tween completes (its onComplete
	/// clears GameMenu.halted), and the fadeOut tween's onComplete puts the fade away for the next run.
	/// </summary>
	[Fact]
	public void RunEndWaitsForTheFadeTweenToReachTheMenu()
	{
		TestKit.BootToMenu();
		TestKit.Run("call HideMenu.hide", "wait 3", "drag -35");
		for (int i = 0; i < 600 && !Fade().activeSelf; i++) EngineLoop.Frame();
		GameObject fade = Fade();
		Assert.True(PlayerController.bEndRun && fade.activeSelf);

		EngineLoop.Run(0.4f);
		Assert.Equal(SceneName.gameplay, GameManager.currentScene);
		EngineLoop.Run(0.2f);
		Assert.Equal(SceneName.menu, GameManager.currentScene);
		Assert.True(GameMenu.instance.isActiveAndEnabled);
		Assert.False(GameMenu.instance.halted);
		EngineLoop.Run(0.6f);
		Assert.True(fade == null);
		Assert.False(Fade().activeSelf);
	}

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
	/// asks to quit, and only "Quit" quits.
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
		TestKit.Escape();
		TestKit.Run("answer Quit");
		Assert.True(EngineLoop.QuitRequested);
	}
}
