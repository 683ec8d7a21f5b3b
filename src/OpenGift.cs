/*
 * News-bar entry for claiming a ready free gift. On first update it clones the bar's
 * ParticleAttractor and caches the Reward text. A tap grants FreeGiftSystem's reward once, flies
 * particles to the gems icon and saves. After the tap the bar shows the countdown to the next gift
 * or, with none left, rewinds and hides itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OpenGift : NewsBarBehaviour
{
	/// <summary>
	/// Static, so the tapped state is shared by every instance; requirements clears it.
	/// </summary>
	static bool bTapped = false;
	public Vector3 pos;
	bool bHidden = false;
	ParticleAttractor particles;

	Transform particlesPosition;

	public Text rewardText;

	Text timer;

	public bool requirements ()
	{
		bool requirementMet = false;
		bTapped = false;

		if (FreeGiftSystem.anyMoreGifts ()) {
			if (FreeGiftSystem.getGiftState ()) {
				requirementMet = true;
			}
		}

		return requirementMet;
	}

	public void actionOnTap ()
	{
		// Blocks repeat claims until requirements resets the flag.
		if (bTapped)
			return;
		if (particles.target == null)
			particles.target = TopBar.instance.gemsIcon;

		var reward = FreeGiftSystem.getReward();
        rewardText.text = "+" + reward;
        if(particlesPosition != null)
		particles.transform.position = particlesPosition.position;
		particles.Play (TopBar.instance.updateGems, reward, true);
		StatisticsData.increaseCurrency(reward, GameAnalyticsManager.GemsChangeEvent.reward, "freeGift");
		StatisticsData.save ();
		bTapped = true;
		AudioManager.instance.playMenuSound("currencyrewardclaim");
	}

	private bool gemUpdate(float percent)
	{
		return false;
	}

	public void updatedBehaviour(object go)
	{
		if(particles == null){
		ParticleAttractor particle = ((GameObject)go).GetComponentInChildren<ParticleAttractor> ();

		// The clone keeps its world pose under the bar's root and is the one that plays; the
		// original only supplies the start position.
		GameObject attractorCopy = UnityEngine.Object.Instantiate (particle.gameObject, particle.transform.root, true);

		particlesPosition = particle.transform;
		particles = attractorCopy.GetComponent<ParticleAttractor> ();

		}
		if (rewardText == null) {
			GameObject _go = (GameObject) go; 
			for (int i = 0; i < _go.transform.childCount; ++i) {
				var child = _go.transform.GetChild (i);
				if (child.name.Equals ("Reward")) {
					rewardText = child.transform.GetChild (0).GetComponent<Text> ();
					break;
				}
			}
		}

		if (bTapped && FreeGiftSystem.anyMoreGifts ()) {
			GameObject _go = go as GameObject;
			_go.GetComponent<Button> ().enabled = false;
			if (timer == null) {
				var texts = _go.GetComponentsInChildren<Text> ();
				foreach (var text in texts) {
					if (text.CompareTag ("NewsBarTarget")) {
						timer = text;
						timer.text = FreeGiftSystem.getCounterString ();
					}
				}
			} else {
				timer.text = FreeGiftSystem.getCounterString ();
				// Calling requirements here also resets the static bTapped, so this branch is left
				// on the next update.
				if (FreeGiftSystem.getGiftState () && NewsSpawn.instance != null && this.requirements()) {
					NewsSpawn.instance.setGiftTimer ();
				}
			}

		} else if (bTapped && !FreeGiftSystem.anyMoreGifts ()) {	
			hideAll (go);
		} else {
			// The next gift comes back on the same bar, so its button takes taps again.
			((GameObject)go).GetComponent<Button> ().enabled = true;
		}
	}

	void hideAll (object go)
	{
		HideNewsBar.instance.rewind ();
		bHidden = true;
		bTapped = false;
		// The particle clone is moved under the root's first child before the bar object is
		// deactivated.
		particles.transform.SetParent (particles.transform.root.GetChild (0));
		(go as GameObject).SetActive (false);
	}

	public void unPause ()
	{

	}

	public bool isHidden ()
	{
		return bHidden;
	}
}
