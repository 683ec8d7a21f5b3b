using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu panel showing the current challenge.
/// </summary>
public class ChallengePanel : MonoBehaviour
{
	public static ChallengePanel instance;

	public Text description;
	public Text number;

	void Awake()
	{
		instance = this;
	}

	// The menu comes back after each run, so the panel shows the challenge that follows a completed
	// one.
	void OnEnable()
	{
		if (ChallengeDispatcher.instance != null)
		{
			setValues();
		}
	}

	public void setValues()
	{
		description.text = ChallengeDispatcher.instance.challengeText;
		number.text = ChallengesManager.challengeIterator.ToString();
	}
}
