/*
 * Counts calls to init and shows an interstitial ad on every interstitialDelay-th call (default 4)
 * when one is available, otherwise fetching another. The global audio listener is muted while the
 * ad shows and unmuted when the display listener reports "hide". When ads are hidden, the object
 * deactivates itself.
 */
using UnityEngine;
using System.Collections;
using Heyzap;

public class ShowInterstitial : MonoBehaviour {

	private bool hideAds;	
	public static int counter;

	public int interstitialDelay = 4;
	public static ShowInterstitial instance = null;
	public static bool bShowed;
	public static bool isShowingNow;
	

	//SHOW INTERSTITIAL ON EVERY 4 ROUNDS
	

    void Awake(){
		instance = this;

		//ha eltűnik a HZ reklámja a portalhoz kell
		HZInterstitialAd.SetDisplayListener(InterstitialListener);
	}

	public void init(){
		isShowingNow = false;

		hideAds = GameManager.HideAds;
		if (hideAds) {
			this.gameObject.SetActive (false);
			bShowed = false;
			return;
		}
		counter ++;
		// The counter is not reset on an unavailable ad, so with a delay of 4 the ad shows at the
		// first call from the fourth on that finds one ready.
		if (counter >= interstitialDelay && isInterstitialAvailable()) {
			Debug.Log("show interstitial");
			counter = 0;
			MuteAudio();
			isShowingNow = true;
			HZInterstitialAd.Show ();
			bShowed = true;
		}  else {
			HZInterstitialAd.Fetch ();
			bShowed = false;
		}
	}

	bool isInterstitialAvailable()
	{
		return HZInterstitialAd.IsAvailable ();
	}

	IEnumerator OnApplicationPause(bool pauseStatus) {	

		if (!pauseStatus) {
			yield return null; //apple miatt kell kicsit kesonbb
			bShowed = false;
		}
	}

	void UnmuteAudio(){
		AudioListener.volume = 1.0f;
	}

	void MuteAudio(){
		AudioListener.volume = 0f;
	}

	//intersztitial hirdetethez (HeyZap)
	void InterstitialListener(string adstate, string adTag)
	{
		switch (adstate)
		{
		case "hide":
			isShowingNow  = false;
			UnmuteAudio ();

			break;
		case "available":
		case "fetch_failed":
			// Both outcomes mark loading as finished.
			LoadingIndicator.interstitialLoaded = true;
			break;
		}
	}
}
