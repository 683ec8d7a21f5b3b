using System;
using System.IO;
using System.Linq;
using Player;
using RenderHeads.Media.AVProVideo;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class CpsTests
{
	/// <summary>Starts on the menu (tutorial played) as a player with the CPS bar's three runs.</summary>
	static void Start(string save)
	{
		TestKit.Boot(save);
		StatisticsData.totalRuns = 3;
		GamePlayer.Execute("wait 4");
	}

	/// <summary>Back from the background the menu switches to the CPS bar; returns what tapping it printed.</summary>
	static string ResumeAndTapTheBar()
	{
		TestKit.Run("pause", "resume", "wait 0.5");
		Assert.Equal("CPS\n", GamePlayer.Execute("get NewsSpawn.currentBar.nameOfGameObject"));
		return TestKit.Printed("call CPS/NewBarController.actionOnTap");
	}

	static Transform Promo() => UnityEngine.Object.FindObjectOfType<AttachCPS>().transform;

	/// <summary>
	/// A clean save fetches the promo list from the list server, downloads
	/// both games' assets (a video; a zip unpacked for the Spine animation) and writes cps.dat; the CPS bar
	/// shows the promoted game and its tap opens the game's store page. The next start promotes from the
	/// cache, here the next game in the rotation (its ten displays reached), and downloads nothing again.
	/// </summary>
	[Fact]
	public void FetchesAndCachesThePromotedGames()
	{
		string save = TestKit.FreshSave();
		Start(save);
		string cps = Path.Combine(save, "cps");
		string[] files = { Path.Combine(cps, "skyhop", "0003", "video.mp4"), Path.Combine(cps, "blockdrop", "0001", "assets.zip"),
			Path.Combine(cps, "blockdrop", "0001", "blockdrop-spine.json"), Path.Combine(cps, "cps.dat") };
		Assert.All(files, f => Assert.True(File.Exists(f), f));
		string dat = File.ReadAllText(files[3]);
		Assert.Contains("<bundleId>com.example.skyhopper</bundleId>", dat);
		Assert.Contains("<bundleId>com.example.blockdrop</bundleId>", dat);

		Assert.Contains("OpenURL: market://details?id=com.example.skyhopper\n", ResumeAndTapTheBar());
		Assert.True(Promo().GetChild(0).GetComponent<DisplayUGUI>().enabled);

		DateTime[] written = files.Select(File.GetLastWriteTimeUtc).ToArray();
		GamePlayer.Execute("quit");
		PlayerPrefs.SetInt("gameDisplayCounter", 10);
		Start(save);
		Assert.Contains("OpenURL: market://details?id=com.example.blockdrop\n", ResumeAndTapTheBar());
		Assert.True(Promo().GetChild(0).GetComponent<SkeletonGraphic>().IsValid);
		Assert.Equal(written, files.Select(File.GetLastWriteTimeUtc).ToArray());
	}

	/// <summary>
	/// The rotation inside a session: at its tenth display the promoted video gives way to the next
	/// game's Spine animation, which showCPS then shows (the video display stays off).
	/// </summary>
	[Fact]
	public void TheRotationFromAVideoShowsTheNextGamesAnimation()
	{
		Start(TestKit.FreshSave());
		Assert.True(CPS.Instance.videoPlayer.VideoOpened);
		PlayerPrefs.SetInt("gameDisplayCounter", 10);
		TestKit.Run("call CPS.getAnimation", "wait 3", "call CPS.showCPS");
		Assert.True(CPS.Instance.maskingObject.transform.Find("blockdrop").gameObject.activeSelf);
		Assert.False(CPS.Instance.videoDisplay.enabled);
	}

	/// <summary>
	/// The display limit (reached in earlier sessions) with no game to promote, the server listing none:
	/// the rotation starts over instead of failing.
	/// </summary>
	[Fact]
	public void TheDisplayLimitWithNoGameStartsTheRotationOver()
	{
		string list = PromoListServer.dataFile, save = TestKit.FreshSave();
		PromoListServer.dataFile = Path.Combine(save, "games.json");
		File.WriteAllText(PromoListServer.dataFile, "{ \"h\": [] }");
		try
		{
			Application.persistentDataPath = save;
			PlayerPrefs.SetInt("gameDisplayCounter", 10);
			Start(save);
		}
		finally { PromoListServer.dataFile = list; }
		Assert.Empty(EngineLoop.Exceptions);
		Assert.Equal(0, PlayerPrefs.GetInt("gameDisplayCounter"));
		Assert.False(CPS.Instance.isDownloaded);
	}
}
