// Stand-in for the Heyzap ads SDK (not Heyzap): a fetch makes an ad available; show reports show, then (rewarded: the result) and hide in later frames.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static bool started;
		public static string publisherId;

		public static void Start(string publisher_id, int options)
		{
			publisherId = publisher_id;
			started = true;
			Debug.Log("[Heyzap] started");
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("[Heyzap] mediation test suite");
		}
	}

	public class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		/// <summary>Stand-in control (not Heyzap): when true, fetches fail with "fetch_failed".</summary>
		public static bool standInNoFill;

		static AdDisplayListener listener;
		static bool available;

		static HZInterstitialAd()
		{
			FrameQueue.EngineReset += () => { listener = null; available = false; };
		}

		public static void SetDisplayListener(AdDisplayListener l) { FrameQueue.CheckReset(); listener = l; }

		static void Report(string state) { if (listener != null) listener(state, "default"); }

		public static void Fetch()
		{
			FrameQueue.Later(1, () =>
			{
				if (standInNoFill) { Report("fetch_failed"); return; }
				available = true;
				Report("available");
			});
		}

		public static bool IsAvailable() { FrameQueue.CheckReset(); return available; }

		public static void Show()
		{
			if (!available) { FrameQueue.Later(1, () => Report("failed")); return; }
			available = false;
			Debug.Log("[Heyzap] interstitial shown");
			FrameQueue.Later(1, () => Report("show"));
			FrameQueue.Later(2, () => Report("hide"));
		}
	}

	public class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		/// <summary>Stand-in control (not Heyzap): when true, fetches fail with "fetch_failed".</summary>
		public static bool standInNoFill;
		/// <summary>Stand-in control (not Heyzap): when false, the player closes the video early ("incentivized_result_incomplete").</summary>
		public static bool standInWatchToEnd = true;

		static AdDisplayListener listener;
		static bool available;

		static HZIncentivizedAd()
		{
			FrameQueue.EngineReset += () => { listener = null; available = false; };
		}

		public static void SetDisplayListener(AdDisplayListener l) { FrameQueue.CheckReset(); listener = l; }

		static void Report(string state) { if (listener != null) listener(state, "default"); }

		public static void Fetch()
		{
			FrameQueue.Later(1, () =>
			{
				if (standInNoFill) { Report("fetch_failed"); return; }
				available = true;
				Report("available");
			});
		}

		public static bool IsAvailable() { FrameQueue.CheckReset(); return available; }

		public static void Show()
		{
			if (!available) { FrameQueue.Later(1, () => Report("failed")); return; }
			available = false;
			Debug.Log("[Heyzap] rewarded video shown");
			FrameQueue.Later(1, () => Report("show"));
			FrameQueue.Later(2, () =>
			{
				Report(standInWatchToEnd ? "incentivized_result_complete" : "incentivized_result_incomplete");
				Report("hide");
			});
		}
	}

	public class HZBannerShowOptions
	{
		public const string POSITION_TOP = "top";
		public const string POSITION_BOTTOM = "bottom";

		public string Position = POSITION_BOTTOM;
	}

	public class HZBannerAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		/// <summary>Stand-in state (not Heyzap): whether a banner exists and whether it is on screen.</summary>
		public static bool loaded, visible;
		public static string position;

		static AdDisplayListener listener;

		static HZBannerAd()
		{
			FrameQueue.EngineReset += () => { listener = null; loaded = false; visible = false; };
		}

		public static void SetDisplayListener(AdDisplayListener l) { FrameQueue.CheckReset(); listener = l; }

		/// <summary>The first show loads the banner and reports "loaded" a frame later; later shows only make it visible.</summary>
		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			position = options.Position;
			visible = true;
			if (loaded) return;
			FrameQueue.Later(1, () =>
			{
				loaded = true;
				if (listener != null) listener("loaded", "default");
			});
		}

		public static void Hide() { visible = false; }

		public static void Destroy()
		{
			visible = false;
			loaded = false;
		}

		/// <summary>A shown banner is 320x50 dp at the bottom or top of the screen (a phone 360 dp wide).</summary>
		public static bool GetCurrentBannerDimensions(out Rect banner)
		{
			if (!loaded || !visible)
			{
				banner = new Rect(0, 0, 0, 0);
				return false;
			}
			float density = Screen.width / 360f;
			float width = 320f * density, height = 50f * density;
			banner = new Rect((Screen.width - width) / 2f, position == HZBannerShowOptions.POSITION_TOP ? 0f : Screen.height - height, width, height);
			return true;
		}
	}
}
