/*
 * Runs the gem shop screen. On enable it hides the banner, fills five price labels from the
 * purchaser's prices, and swaps the double-gems button for a checkmark when that purchase is
 * saved. It also pre-fetches a rewarded ad. A successful ad plays particles toward the top bar gem
 * icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemScreenController : MonoBehaviour {

	public static GemScreenController instance;

	public Text[] priceText;
	public GameObject doubleGemsButton;
	public GameObject doubleGemsCheckmark;

	public ParticleAttractor particles;

	private bool bFetchFailed;
	private bool bCoroutine;

	private bool bShowed;

	private int maxDelay;

	void Awake(){
		instance = this;
	}

	void OnEnable(){

		if (ShowBanner.bannerInst != null)
		{
			HeyZapInit.instance.hideBanner();
		}

		// The loop count is fixed at five, so priceText and prices each need at least five
		// entries.
		for (int i = 0; i < 5; i++) {
			priceText [i].text = IAPPurchaser.instance.prices [i];
		}

		if (ES2.Exists ("doubledGems")) {
			if (ES2.Load<bool> ("doubledGems")) {
				doubleGemsButton.SetActive (false);
				doubleGemsCheckmark.SetActive (true);
			}
		}


		IncentivizedAd.instance.fetch ();

	}

    void OnDisable()
    {
        if (ShowBanner.bannerInst != null)
        {
            ShowBanner.bannerInst.setBanner(false);
        }
    }

	public void doubleGems(){
		doubleGemsButton.SetActive (false);
		doubleGemsCheckmark.SetActive (true);
	}

	public void showAd(){
        IncentivizedAd.instance.tryToShow(NewsSpawn.instance.adReward, playParticles);
	}

	void playParticles(bool result){
		if (result) {
			AudioManager.instance.playMenuSound ("currencyrewardclaim");
			particles.target = TopBar.instance.gemsIcon;
			// The particle play call receives updateGems and the reward amount together.
			particles.Play (TopBar.instance.updateGems, NewsSpawn.instance.adReward);
		}
	}

}
