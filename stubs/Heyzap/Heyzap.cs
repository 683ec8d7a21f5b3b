// Stand-in for the Heyzap ads SDK (not Heyzap): a fetch makes an ad available; show reports show, then (rewarded: the result) and hide in later frames.
using System;
using StandIns;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisher_id, int options)
		{
			Debug.Log("[Heyzap] started");
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("[Heyzap] mediation test suite");
		}
	}

	/// <summary>Shared by the interstitial and rewarded stand-ins (not Heyzap): one ad unit that a fetch fills a frame later.</summary>
	internal class AdUnit
	{
		readonly string name;
		Action<string, string> listener;
		bool available;
		internal bool noFill;

		internal AdUnit(string name)
		{
			this.name = name;
			FrameQueue.EngineReset += () => { listener = null; available = false; };
		}

		internal void SetDisplayListener(Action<string, string> l) { FrameQueue.CheckReset(); listener = l; }

		void Report(string state) { if (listener != null) listener(state, "default"); }

		internal void Fetch()
		{
			FrameQueue.Later(1, () =>
			{
				if (noFill) { Report("fetch_failed"); return; }
				available = true;
				Report("available");
			});
		}

		internal bool IsAvailable() { FrameQueue.CheckReset(); return available; }

		/// <summary>Reports "show" a frame later, then the closing states; "failed" when no ad was fetched.</summary>
		internal void Show(params string[] closing)
		{
			if (!available) { FrameQueue.Later(1, () => Report("failed")); return; }
			available = false;
			Debug.Log("[Heyzap] " + name + " shown");
			FrameQueue.Later(1, () => Report("show"));
			FrameQueue.Later(2, () => { foreach (string state in closing) Report(state); });
		}
	}

	public class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static readonly AdUnit ad = new AdUnit("interstitial");

		public static void SetDisplayListener(AdDisplayListener l) { ad.SetDisplayListener(new Action<string, string>(l)); }

		public static void Fetch() { ad.Fetch(); }

		public static bool IsAvailable() { return ad.IsAvailable(); }

		public static void Show() { ad.Show("hide"); }
	}

	public class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static readonly AdUnit ad = new AdUnit("rewarded video");

		/// <summary>Stand-in control (not Heyzap): when true, fetches fail with "fetch_failed".</summary>
		public static bool standInNoFill { get { return ad.noFill; } set { ad.noFill = value; } }

		public static void SetDisplayListener(AdDisplayListener l) { ad.SetDisplayListener(new Action<string, string>(l)); }

		public static void Fetch() { ad.Fetch(); }

		public static bool IsAvailable() { return ad.IsAvailable(); }

		/// <summary>The player watches the video to the end.</summary>
		public static void Show() { ad.Show("incentivized_result_complete", "hide"); }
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
