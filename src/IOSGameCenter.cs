/*
 * Game-services component that decides at start whether to sign in, based on a choice saved
 * through ES2 under "GameCenterEnabled". On the first launch it does nothing. When a choice is
 * saved, it either enables the component and signs in, or turns both the component and reporting
 * off. When no choice is saved yet, firstAuthenticate signs in, saves the result as the choice,
 * and posts the best stored score. Its progress report is scaled ten times larger than the base
 * version.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class iOSGameCenter : GameCenterBase
{
	void Start()
	{
		Debug.Log("Google game services enabled: " + NPBinding.GameServices.IsAvailable());
		if (GameManager.bFirstLaunch)
			return;

		if (ES2.Exists("GameCenterEnabled"))
		{
			if (ES2.Load<bool>("GameCenterEnabled"))
			{
				enableGameCenter(true);
				authenticate();
			}

			else
			{
				// Turns off this MonoBehaviour as well as the reporting flag.
				enabled = false;
				enableGameCenter(false);
			}
		}
		
		else
		{
			firstAuthenticate();
		}
	}
	
	public void firstAuthenticate()
	{
			NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
			{
				if (_success)
				{
					ES2.Save(true, "GameCenterEnabled");
					// The list is checked because an empty one has no index 0. The report goes
					// through only while enabledToUse is still true, which is its initial value.
					if (StatisticsData.topTenScores.Count > 0)
						reportHighScore(StatisticsData.topTenScores[0]);
					enableGameCenter(true);
				}
				else
				{
					ES2.Save(false, "GameCenterEnabled");
					enableGameCenter(false);
				}
			});
	}
	
	/// <summary>
	/// Same formula as the base method, but the result is floored before being multiplied by 10, so
	/// it moves in steps of 10. For example, 38.3 becomes 38 and then 380.
	/// </summary>
	public override void reportTotalProgressIncrease()
	{
		if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
		{
			long newProgress =
				Mathf.FloorToInt(
					(
						((ChallengesManager.challengeIterator - 1) / (float)(GameMenu.instance.challengeAmount) * (1f / 3f)) +
						((float)CharactersHolder.unlocked / (float)(CharactersHolder.countAll + 1) * (1f / 3f)) +
						((float)TrailSystem.instance.unlockedTrails / (float)TrailSystem.instance.trailsCount * (1f / 3f))    
                        
					) * 100) * 10;
			Debug.Log("new progress calculated: " + newProgress);
            
			NPBinding.GameServices.ReportScoreWithGlobalID(leaderboards.progress.ToString(), newProgress, (bool _success, string _error) =>
			{
				if (_success)
				{
					Debug.Log(string.Format("Request to report progress value: {0} to leaderboard with GID= {1} finished successfully.",newProgress, leaderboards.progress.ToString()));
					Debug.Log(string.Format("New progress= {0}.", newProgress));
				}
				else
				{
					Debug.Log(string.Format("Request to report progress value: {0} to leaderboard with GID= {1} failed.",newProgress, leaderboards.progress.ToString()));
					Debug.Log(string.Format("Error= {0}.", _error));
				}
			});
		}
	}

}
