/*
 * Applies a saved skip price to the game menu at start. Each frame it shows the skip button once
 * any of the three challenge counters reaches its minimum, and hides it otherwise.
 */
using UnityEngine;

public class SkipButton : MonoBehaviour {

	public GameObject skipButton;

	void Start(){
		// Without a saved key, the menu keeps its own price.
		if (ES2.Exists ("skipChallengePrice")) {
			GameMenu.instance.skipChallengePrice = ES2.Load<int> ("skipChallengePrice");
		}
	}

	void Update(){
		if (ChallengeDispatcher.tries >= GameMenu.instance.triesMin || ChallengeDispatcher.runs >= GameMenu.instance.runsMin || ChallengeDispatcher.otherRuns >= GameMenu.instance.runsOtherMin)
        {
			skipButton.SetActive (true);
		}
        else
        {
			skipButton.SetActive (false);
		}
	}

}
