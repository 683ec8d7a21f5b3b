/*
 * Holds the single GameCenterBase in use and forwards score reports to it. The component is added
 * only once the tutorial manager exists, the tutorial is off and the menu scene is current. Until
 * then every report method returns false and drops its value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so any later script can reach the controller through it.
	/// </summary>
	public static GameCenterController instance;
	
	public GameCenterBase gameCenter;

	void Awake()
	{
		instance = this;
	}

	IEnumerator Start()
	{
		// The condition is checked again each frame, and the component is added the first frame it
		// holds.
		yield return new WaitUntil(() => TutorialManager.instance && !TutorialManager.instance.isTutorialOn && GameManager.currentScene == SceneName.menu);
		// The added type must derive from GameCenterBase for this assignment to compile.
		gameCenter = gameObject.AddComponent<AndroidGameCenter>();
	}
	
	/// <summary>
	/// Returns true once the call has been forwarded, not when the report has succeeded, since
	/// reporting is asynchronous.
	/// </summary>
	public bool reportHighScore(long _score)
	{
		if (gameCenter == null)
			return false;
		
		gameCenter.reportHighScore(_score);
		return true;
    }

    public bool reportChallenges(long _challenges)
    {
        if (gameCenter == null)
	        return false;
        
        gameCenter.reportChallenges(_challenges);
        return true;
    }

    /// <summary>
    /// Also recomputes and posts total progress, because rank changes feed into it.
    /// </summary>
    public bool reportRank(long _rank)
    {
        if (gameCenter == null)
	        return false;
        
        gameCenter.reportRank(_rank);
        gameCenter.reportTotalProgressIncrease();
        return true;
    }

    public bool reportProgress()
    {
        if (gameCenter == null)
	        return false;
        
        gameCenter.reportTotalProgressIncrease();
        return true;
    }       
}
