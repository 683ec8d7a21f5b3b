/*
 * Offers gems for a rewarded ad, hides the get-more button at start when gems are already doubled,
 * and hands off to the premium screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetMoreGemsScreen : MonoBehaviour {

	public static GetMoreGemsScreen instance;

	public ParticleAttractor particles;

	public Button closeButton;

	public GameObject getMoreButton;

	void Start(){
		instance = this;

		if (GameManager.DoubledGems) {
			getMoreButton.SetActive (false);
		}
	}

	public void moveIn(){
		AudioManager.instance.playMenuSound ("mainmenusweepin");
	}

	public void moveOut(){
		AudioManager.instance.playMenuSound ("mainmenusweepout");
	}

	public void getFree(){
        IncentivizedAd.instance.tryToShow(NewsSpawn.instance.adReward, response);
	}

	/// <summary>
	/// On success, the reward plays as particles toward the top bar gem icon; a failed ad does
	/// nothing.
	/// </summary>
	void response(bool result){
		if (result) {
			particles.target = TopBar.instance.gemsIcon;
			particles.Play (TopBar.instance.updateGems, NewsSpawn.instance.adReward);
			AudioManager.instance.playMenuSound ("currencyrewardclaim");
		}
	}

	public void showIAP(){
		// The close button's listeners run first, then the premium screen opens.
		closeButton.onClick.Invoke ();
		ScreenManager.instance.showPremiumScreen ();
	}

}
