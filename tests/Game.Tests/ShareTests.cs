using Player;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class ShareTests
{
	static void PlayAndCrash(int seconds)
	{
		TestKit.StartRun();
		TestKit.Run("wait " + seconds, "drag -35");
		TestKit.Until(() => GameManager.currentScene == SceneName.menu && !PlayerController.bEndRun, 15);
	}

	/// <summary>
	/// A new best brings the share bar holding the run's screenshot (in its tagged RawImage); its tap shares it. Sharing renders
	/// with its own camera and switches that off, so the main camera stays and the next run starts
	/// (DowngradeGraphics sets Camera.main's profile) with the menu gone.
	/// </summary>
	[Fact]
	public void ShareBarHoldsTheScreenshotAndAShareLeavesTheNextRunWorking()
	{
		TestKit.BootToMenu();
		PlayAndCrash(2);
		PlayAndCrash(6);
		TestKit.Until(() => GamePlayer.Execute("get ShareBar/Image/RawImage.texture.width") == GameManager.screenshot.width + "\n", 3);

		TestKit.Run("press Canvas/Menu/Pages/Main/NewsBar/ShareBar", "wait 0.5");
		Assert.Single(NPBinding.Sharing.Shared);
		TestKit.StartRun();
		GamePlayer.Execute("wait 1.5");
		Assert.NotNull(Camera.main);
		Assert.DoesNotContain("Canvas/Menu/Pages/Main/", GamePlayer.Execute("screen"));
	}
}
