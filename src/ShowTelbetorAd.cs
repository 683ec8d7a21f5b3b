/*
 * Requests a native promo when ads are not hidden, keeping this object across scenes to receive
 * native messages. A close or no-ads reply hides daily rewards and destroys the object.
 */
using UnityEngine;

public class ShowTelbetorAd : MonoBehaviour {

	public static ShowTelbetorAd instance;
	private bool bReady = false;
	private bool bMenu = false;

	void Start()
	{
		bool hide = false;
		if (ES2.Exists ("hideAds")) {		
			hide = ES2.Load<bool> ("hideAds");		
		}

		if (hide) {
			Destroy (this.gameObject);
			return;
		}

		DontDestroyOnLoad (gameObject);
		instance = this;
		TelbetorPromo.RequestTelbetorPromo ();
	}
		
	public void OnNativeMessage (string _response)
	{
		// Both ready replies set bReady; any unrecognised reply clears it.
		switch (_response) {

		case "READY_MUTE" :
		case "READY" :
			bReady = true;
			break;
		case "NO_ADS":
		case "CLOSED_UNMUTE":
		case "CLOSED":
			ActivateDailyRewards.bHide = true;
			Destroy (gameObject);
			break;

		default :
			bReady = false;
			break;
		}
	}

	void OnLevelWasLoaded (int level)
	{
		if (level == 1) {
			bMenu = true;
		} else {
			bMenu = false;
		}
	}
}
