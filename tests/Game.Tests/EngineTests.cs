using UnityEngine;
using Xunit;

/// <summary>The game's own code on the engine stand-in: a rule that needs no scene.</summary>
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
}
