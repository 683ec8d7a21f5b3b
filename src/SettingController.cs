/*
 * Loads the saved sound, music and sensitivity settings into GameManager and the menu controls at
 * start, and the control handlers save each change back through ES2. The social links first open
 * an app link. If the app pauses or loses focus within half a second, that counts as leaving the
 * app; otherwise the web URL is opened.
 */
using UnityEngine;
using System.Collections;
using VoxelBusters.NativePlugins;
using UnityEngine.UI;

public class SettingController : MonoBehaviour
{
	public Toggle music;
	public Toggle sounds;
	public Slider sensitivitySlider;

	private bool leftApp = false;
	public GameObject goPremiumButton;

	void Start()
	{
		if (ES2.Exists("bIsSoundOn"))
		{
			GameManager.bIsSoundOn = ES2.Load<bool>("bIsSoundOn");
			sounds.isOn = GameManager.bIsSoundOn;
		}
		if (ES2.Exists("bIsMusicOn"))
		{
			GameManager.bIsMusicOn = ES2.Load<bool>("bIsMusicOn");
			music.isOn = GameManager.bIsMusicOn;
		}

		// The range is set before the value below, because a Slider clamps its value to its
		// current range.
		sensitivitySlider.minValue = GameManager.instance.minSensitivity;
		sensitivitySlider.maxValue = GameManager.instance.maxSensitivity;

		if (ES2.Exists("sensitivitySetting"))
		{
			GameManager.sensitivitySetting = ES2.Load<float>("sensitivitySetting");
			sensitivitySlider.value = GameManager.sensitivitySetting;
		}
		else
		{
			// With no saved sensitivity, 1 is saved as the default, so the key exists from the
			// next start on.
			setSensitivity(1);
			sensitivitySlider.value = 1;
		}
	}

	public void rateMyApp()
	{
		NPBinding.Utility.OpenStoreLink(NPSettings.Application.StoreIdentifier);
	}

	public void openFacebook()
	{
		StartCoroutine("OpenFacebookPage");
	}

	public void toogleSound(bool state)
	{
		GameManager.bIsSoundOn = state;
		AudioManager.instance.toggleVolume(AudioManager.soundGroup.sfx, GameManager.bIsSoundOn);
		ES2.Save<bool>(state, "bIsSoundOn");
	}

	public void toogleMusic(bool state)
	{
		GameManager.bIsMusicOn = state;
		AudioManager.instance.toggleVolume(AudioManager.soundGroup.music, GameManager.bIsMusicOn);
		ES2.Save<bool>(state, "bIsMusicOn");
	}

	public void setSensitivity(float value)
	{
		GameManager.sensitivitySetting = value;
		ES2.Save<float>(value, "sensitivitySetting");
	}

	IEnumerator OpenFacebookPage()
	{
		leftApp = false;
		Application.OpenURL(GameMenu.instance.facebookPageAndroid);
		yield return new WaitForSeconds(0.5f);
		// A pause or focus loss during the wait sets leftApp, which means the app link opened; it
		// is cleared here for the next attempt.
		if (leftApp)
		{
			leftApp = false;
		}
		else
		{
			Application.OpenURL(GameMenu.instance.facebookURL);
		}
	}
	bool openTwitterCalled = false;
	public void openTwitter()
	{
		Application.OpenURL(GameMenu.instance.twitterPage);
		openTwitterCalled = true;
		Invoke("checkTwitter", 0.5f);
	}

	void checkTwitter()
	{
		// OnApplicationPause or a focus loss clears this flag, so the web page opens only if the
		// app was not left during the half second.
		if(openTwitterCalled)
			Application.OpenURL(GameMenu.instance.twitterURL);

	}

	private void OnApplicationPause(bool pauseStatus)
	{
		leftApp = true;
		openTwitterCalled = false;
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		if (!hasFocus)
		{
			leftApp = true;
			openTwitterCalled = false;
		}
	}
	public void removeAds()
	{
		ScreenManager.instance.showScreen(ScreenManager.screenName.shipUnlock);
	}
	public void restorePurchases()
	{
		IAPPurchaser.instance.RestorePurchases();
	}

	public void checkPremium()
	{
		goPremiumButton.SetActive(!GameManager.DoubledGems);
	}
}
