/*
 * News-bar entry offered until the "hideAds" flag read through ES2 is true, with a missing key
 * counting as false; a tap opens the shipUnlock screen.
 */
using UnityEngine;

public class RemoveAds : NewsBarBehaviour {
	public RemoveAds()
	{

	}

	public bool requirements()
	{
		var requirmentMet = true;

		if (ES2.Exists ("hideAds"))
			requirmentMet = !ES2.Load<bool> ("hideAds");

		return requirmentMet;
	}

	public void actionOnTap()
	{
		ScreenManager.instance.showScreen (ScreenManager.screenName.shipUnlock);
	}

	public void updatedBehaviour(object go)
	{
	}

	public void unPause()
	{

	}

	public bool isHidden()
	{
		return false;
	}

}
