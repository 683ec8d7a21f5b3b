using System;
using System.Collections.Generic;
using Player;
using VoxelBusters.NativePlugins;
using Xunit;

public class NotificationTests
{
	static readonly List<CrossPlatformNotification> Scheduled = NPBinding.NotificationService.ScheduledNotifications;

	/// <summary>One run: it starts from the menu, steers into an obstacle and ends back on the menu.</summary>
	static void PlayARun()
	{
		TestKit.Run("call HideMenu.hide", "wait 2", "drag -35", "wait 4");
		Assert.Equal("menu\n", GamePlayer.Execute("get GameManager.currentScene"));
	}

	/// <summary>
	/// The question comes when the menu is back after the first run. With yes, going to the background
	/// schedules the daily reminder a day later, at 20:00 at the latest; coming back cancels it.
	/// </summary>
	[Fact]
	public void AfterTheFirstRunYesSchedulesTheReminderOnPauseAndResumeCancelsIt()
	{
		TestKit.BootToMenu();
		Assert.Null(NPBinding.OpenDialogTitle);
		PlayARun();
		Assert.Equal("Allow notifications", NPBinding.OpenDialogTitle);
		Assert.Equal("", GamePlayer.Execute("answer Yes"));

		DateTime before = DateTime.Now;
		GamePlayer.Execute("pause");
		DateTime after = DateTime.Now;
		CrossPlatformNotification reminder = Assert.Single(Scheduled);
		Assert.Equal(I2.Loc.ScriptLocalization.notification_daily, reminder.AlertBody);
		DateTime Expected(DateTime now) => now.AddDays(1).Hour >= 20 ? now.Date.AddDays(1).AddHours(20) : now.AddDays(1);
		Assert.InRange(reminder.FireDate, Expected(before), Expected(after));

		GamePlayer.Execute("resume");
		Assert.Empty(Scheduled);
	}

	/// <summary>With no, going to the background schedules nothing, and the next run does not ask again.</summary>
	[Fact]
	public void NoSchedulesNothingAndIsNotAskedAgain()
	{
		TestKit.BootToMenu();
		PlayARun();
		Assert.Equal("", GamePlayer.Execute("answer No"));
		GamePlayer.Execute("pause");
		Assert.Empty(Scheduled);
		GamePlayer.Execute("resume");
		PlayARun();
		Assert.Null(NPBinding.OpenDialogTitle);
	}
}
