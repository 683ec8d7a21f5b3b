using System;
using Player;
using UnityEngine;
using Xunit;

/// <summary>The trails page: selection, rank and premium locks, the preview, random trails, a restart.</summary>
public class TrailsTests
{
	static string Flown() => PlayerController.instance.ship.GetComponentInChildren<TrailRenderer>().name;

	static string Previewed() => TrailMaterialSpawner.instance.preview.shipSlot.GetComponentInChildren<TrailRenderer>().name;

	/// <summary>Taps the button of the pooled element showing trail id.</summary>
	static void Tap(int id)
	{
		Array.Find(UnityEngine.Object.FindObjectsOfType<TrailMaterialElement>(), e => e.id == id).GetComponentInChildren<UnityEngine.UI.Button>().OnPointerClick(null);
		TestKit.Run("wait 1");
	}

	static void AllShow(int id)
	{
		Assert.Equal(id, TrailMaterialElement.selectedID);
		Assert.Equal(id, TrailSystem.instance.currentTrail.id);
		Assert.Equal("Trail" + id + "(Clone)", Flown());
		Assert.Equal("Trail" + id + "(Clone)", Previewed());
	}

	/// <summary>The list starts at its bottom and scrolls to its end, where the pool shows the last trails.</summary>
	[Fact]
	public void ScrollingReachesTheLastTrails()
	{
		TestKit.BootToMenu();
		UnityEngine.UI.ScrollRect list = TrailMaterialSpawner.instance.scrollview;
		Assert.Equal(0f, list.verticalNormalizedPosition);
		TestKit.Run("scroll Canvas/Menu/Pages/Trails/Scroll -200", "wait 3");
		Assert.Equal(1f, list.verticalNormalizedPosition);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<TrailMaterialElement>(), e => e.id == 6);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<TrailMaterialElement>(), e => e.id == 7);
	}

	[Fact]
	public void TrailsAreChosenLockedPreviewedAndRandomAcrossRestarts()
	{
		string save = TestKit.BootToMenu();
		AllShow(1);
		AttachRender render = UnityEngine.Object.FindObjectOfType<AttachRender>();
		Assert.Same(render.cam.targetTexture, render.GetComponent<UnityEngine.UI.RawImage>().texture);

		Tap(2);   // a rank 2 trail at rank 1: ignored
		Tap(0);   // premium, not paid: the premium screen opens
		Assert.Equal(ScreenManager.screenName.premium, ScreenManager.instance.currentScreen);
		AllShow(1);

		TestKit.Run("call TrailSystem.unlockTrail 2", "wait 1");   // what a rank-up to 2 calls
		AllShow(2);

		// Random on: each start flies and shows the same trail, another one than before.
		TrailMaterialSpawner.instance.toggle.OnPointerClick(null);
		GamePlayer.Execute("quit");
		for (int i = 0; i < 2; i++)
		{
			int before = TrailMaterialElement.selectedID;
			TestKit.BootToMenu(save);
			Assert.NotEqual(before, TrailMaterialElement.selectedID);
			AllShow(TrailMaterialElement.selectedID);
		}

		// A pick turns random off; the run's restart keeps it and dresses the ship with it.
		int pick = 3 - TrailMaterialElement.selectedID;
		Tap(pick);
		Assert.False(TrailMaterialSpawner.instance.toggle.isOn);
		// Each showing of the page renders the preview into a texture of its own; the last one's is released.
		RenderTexture shown = UnityEngine.Object.FindObjectOfType<AttachRender>().cam.targetTexture;
		TestKit.StartRun();
		GamePlayer.Execute("drag -35");
		TestKit.Until(() => GameManager.currentScene == SceneName.menu && !PlayerController.bEndRun, 20);
		AllShow(pick);
		Assert.True(shown == null);
	}
}
