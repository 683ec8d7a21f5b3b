using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The game's own code on the engine stand-in: a rule that needs no scene, and the loading scene's frames.</summary>
public class EngineTests
{
	/// <summary>The premium screen's run-count schedule: start 15, then gaps growing by 15 (15, 45, 90, 150, 225).</summary>
	[Fact]
	public void PremiumScreenScheduleStartsAt15WithGrowingGaps()
	{
		GameManager gm = EngineLoop.NewPrefab("GameManager").AddComponent<GameManager>();
		foreach (int runs in new[] { 15, 45, 90, 150, 225 }) Assert.True(gm.IsPremiumIntervalCount(runs), runs + " runs");
		foreach (int runs in new[] { 0, 14, 16, 30, 44, 46, 60, 75, 89, 91, 120, 149, 151, 224 }) Assert.False(gm.IsPremiumIntervalCount(runs), runs + " runs");
	}

	/// <summary>
	/// LoadingIndicator's Start coroutine loads MainScene after its 1 s wait and stays (DontDestroyOnLoad);
	/// the loading screen goes only once the level is loaded and its minimum time (2 s in the scene) has passed.
	/// </summary>
	[Fact]
	public void LoadingScreenLoadsMainSceneAfterOneSecondAndEndsAfterItsMinimumTime()
	{
		GamePlayer.Boot(TestKit.FreshSave());
		EngineLoop.Run(0.95f);
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		Assert.Null(GameManager.instance);
		EngineLoop.Run(0.1f);
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameManager.instance);
		Assert.True(LoadingIndicator.instance != null && LoadingIndicator.isLoading);

		EngineLoop.Run(1.9f);
		Assert.True(LoadingIndicator.instance != null && LoadingIndicator.isLoading);
		float left = 0;
		while (LoadingIndicator.isLoading && left < 10)
		{
			EngineLoop.Frame();
			left += EngineLoop.FrameTime;
		}
		Assert.False(LoadingIndicator.isLoading);
		Assert.True(LoadingIndicator.instance == null);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
