/*
 * On each enable, shows the current challenge text, adding runs done out of runs required for
 * multi-run challenges, and shows its progress on the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetChallengeBar : MonoBehaviour {

    public Text description;
    public Slider progress;

    void OnEnable() {
        string text = ChallengeDispatcher.instance.challengeText;

        if (ChallengeDispatcher.instance.inMultipleRuns()) {
            text += " (" + ChallengeDispatcher.instance.getRunsDone() + "/" + ChallengeDispatcher.instance.valueRuns + ")";
        }

        description.text = text;
        progress.value = ChallengeDispatcher.instance.progress;
    }

}
