/*
 * Signs in through Unity's Social API on Start and keeps its object alive across scene loads. On
 * success it loads achievements and reports "Achievement01" as complete. The static helpers report
 * scores and achievements and open the leaderboard UI. LoadScores and LoadAchievements start an
 * asynchronous load but return right away.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class IOSGameCenterInit : MonoBehaviour
{    
	void Start() 
	{
		DontDestroyOnLoad(gameObject);
		
		Social.localUser.Authenticate(ProcessAuthentication);
	}
	
	void ProcessAuthentication(bool success) 
	{
		if (success)
		{
			Debug.Log ("Authenticated, checking achievements");
			
			// Request loaded achievements, and register a callback for processing them
			Social.LoadAchievements(ProcessLoadedAchievements);
		}
		else
			Debug.Log ("Failed to authenticate");
	}
    
	void ProcessLoadedAchievements(IAchievement[] achievements)
	{
		if (achievements.Length == 0)
			Debug.Log ("Error: no achievements found");
		else
			Debug.Log ("Got " + achievements.Length + " achievements");
        
		// This runs whether or not any achievements were found, and 100.0 marks the achievement
		// fully complete.
		Social.ReportProgress("Achievement01", 100.0, result => {
			if (result)
				Debug.Log ("Successfully reported achievement progress");
			else
				Debug.Log ("Failed to report achievement");
		});
	}
    
	public static void showLeaderBoard ()
	{
		Social.ShowLeaderboardUI();
	}
    
	public static void ReportScore (long score, string leaderboardID)
	{
		Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboardID);
		Social.ReportScore (score, leaderboardID, success => {
			Debug.Log (success ? "Reported score successfully" : "Failed to report score");
		});
	}
    
	/// <summary>
	/// Returns the array held by scores_empty when Social.LoadScores returns. The callback replaces
	/// it only if it runs before that point; a later callback changes only the local variable and
	/// logs.
	/// </summary>
	public static IScore[] LoadScores (string leaderBoardID)
	{
		IScore[] scores_empty = new IScore[0];
		Social.LoadScores(leaderBoardID, scores => {
			if (scores.Length > 0) {
				Debug.Log ("Got " + scores.Length + " scores");
				string myScores = "Leaderboard:\n";
				foreach (IScore score in scores)
					myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
				Debug.Log (myScores);
				scores_empty = scores;
			}
			else
				Debug.Log ("No scores loaded");
		});
		
		return scores_empty;
	}
    
	public static void ReportAchievement (string achievementID)
	{
		IAchievement achievement = Social.CreateAchievement();
		achievement.id = achievementID;
		// Setting 100 reports the achievement as fully completed.
		achievement.percentCompleted = 100;
		achievement.ReportProgress(result => {
			if (result)
				Debug.Log ("Successfully reported progress");
			else
				Debug.Log ("Failed to report progress");
		});
	}
    
	/// <summary>
	/// Follows the same pattern as LoadScores: the returned array is the empty one unless the
	/// callback has already run.
	/// </summary>
	public static IAchievement[] LoadAchievements ()
	{
		IAchievement[] achievements_empty = new IAchievement[0];
		Social.LoadAchievements (achievements => {
			if (achievements.Length > 0) {
				Debug.Log ("Got " + achievements.Length + " achievement instances");
				string myAchievements = "My achievements:\n";
				foreach (IAchievement achievement in achievements)
					myAchievements += "\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
				Debug.Log (myAchievements);
				achievements_empty = achievements;
			}
			else
				Debug.Log ("No achievements returned");
		});
		
		return achievements_empty;
	} 
}
