/*
 * Drives the startup loading screen. Start keeps this object across scene loads, loads MainScene
 * after a second, and fills the progress bar until the level is loaded and minLoadingTime has
 * passed; then it raises onLoadingComplete. Other code reports readiness through the static loaded
 * flags, and DestroySelf ends the loading state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using System.Collections;

public class LoadingIndicator : MonoBehaviour 
{
	public static LoadingIndicator instance = null;
	
	[SerializeField]
	private Slider progressBar;

	[SerializeField]
	private float minLoadingTime;

	[HideInInspector]
	public float 	maxLoadingTime;

	[HideInInspector]
	public bool  	useMaxLoadingTime;

	public static bool bannerLoaded 	= false;
	public static bool interstitialLoaded 	= false;
	public static bool levelLoaded 		= false;
    public static bool cpsLoaded        = false;

	public UnityEvent onLoadingComplete;

	private static bool _loading = false;
	public static bool isLoading
	{
		get {
			return _loading;
		}
	}

	[SerializeField]
	private float progressBarAnimationSpeed = 0.5f;

	void Awake()
	{
		instance = this;
	}

	IEnumerator Start()
	{
		_loading = true;

		DontDestroyOnLoad(this.gameObject);

		yield return new WaitForSeconds (1f);
		SceneManager.LoadScene ("MainScene");

		yield return new WaitWhile (() => GameManager.instance == null);

		progressBar.value = 0f;

		float delay = 0;
		float progress = 0;
		float maxProgress = 0;

		// Each of the banner, interstitial and level flags lifts the cap by a third. Progress
		// gains at most 0.05 a frame, and the bar also stays under the elapsed fraction of
		// minLoadingTime. With only the level loaded, the cap stays near 0.33, so the loop can't
		// end until another flag arrives or the maxLoadingTime override lifts the cap to 1.
		while (!levelLoaded || delay < minLoadingTime || progress < 0.95f) {
			yield return null;
			delay += Time.unscaledDeltaTime;
			maxProgress = bannerLoaded ? 0.33333334f : 0;
			maxProgress += interstitialLoaded ? 0.33333334f : 0;
			maxProgress += levelLoaded ? 0.33333334f : 0;

			if (useMaxLoadingTime && delay > maxLoadingTime) {
				maxProgress = 1;
			}

			progress = Mathf.Clamp (progress + Mathf.Clamp(Time.unscaledDeltaTime * progressBarAnimationSpeed, 0, 0.05f), 0, maxProgress);
			progressBar.value = Mathf.Min (progress, delay / minLoadingTime);
		}

		onLoadingComplete.Invoke ();
	}

	public void DestroySelf()
	{
		TelbetorPromoDelegate.instance.forceNextStep();
		if(TutorialManager.instance && TutorialManager.instance.isTutorialOn) {
			AudioManager.instance.turnOff("menu");
			AudioManager.instance.playGameplayMusic();
		}
		Destroy (this.gameObject);
		_loading = false;
	}
}
