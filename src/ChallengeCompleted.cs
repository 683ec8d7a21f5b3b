using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The challenge-completed pop-up; ChallengesManager sets the texts of the finished challenge
/// before it shows.
/// </summary>
public class ChallengeCompleted : MonoBehaviour
{
	public static string challengesDesc;
	public static string challengesNumber;

	public Text description;
	public Text number;

	void OnEnable()
	{
		description.text = challengesDesc;
		number.text = challengesNumber;
	}
}
