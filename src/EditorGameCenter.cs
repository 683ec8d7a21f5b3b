/*
 * Talks to the native game-services binding for leaderboards and records each request as readable
 * text in the public gameCenterQueries list, so it can be inspected. authenticate only records the
 * outcome in bAuth, while the leaderboard screens sign the user in first when needed. The four
 * report methods send a value only when enabledToUse is set and the local user is signed in;
 * otherwise they return without sending or logging. Leaderboard IDs are the names of leaderboards
 * enum values, taken through ToString.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

//Helper class for non Android/iOS editing
public class EditorGameCenter : GameCenterBase
{
    /// <summary>
    /// Requests are only appended; nothing in this class reads or clears the list.
    /// </summary>
    public List<string> gameCenterQueries = new List<string>();

    #region Google stuff

    /// <summary>
    /// The callback runs later, so bAuth changes only when the binding reports back, not when this
    /// method returns.
    /// </summary>
    public override void authenticate()
    {
        NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) => {
            if (_success)
            {
                bAuth = true;
            }
            else
            {
                bAuth = false;
            }
        });
    }
    #endregion

    #region Leaderboards
    /// <summary>
	/// Show the leaderboard basing by chance
	/// </summary>
	public override void showNativeLeaderboard(leaderboards boardName)
    {
        // When the user is not signed in, the leaderboard is shown from inside the sign-in
        // callback, so it appears only if sign-in succeeds; a failure is logged and clears bAuth.
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) => {
                if (_success)
                {
                    bAuth = true;
                    eLeaderboardTimeScope timeScope = eLeaderboardTimeScope.ALL_TIME;

                    // Every leaderboard screen here uses the all-time scope; the callback only
                    // logs whatever error text the binding passes.
                    NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(boardName.ToString(), timeScope, (string _err) => {
                        Debug.Log(_err);
                    });

                    gameCenterQueries.Add("show leaderboard - " + boardName.ToString());
                }
                else
                {
                    Debug.Log(_error);
                    bAuth = false;
                }
            });
        }
        else
        {
            eLeaderboardTimeScope timeScope = eLeaderboardTimeScope.ALL_TIME;

            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(boardName.ToString(), timeScope, (string _error) => {
                Debug.Log(_error);
            });

        }
    }
    public override void showNativeLeaderboard()
    {
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) => {
                if (_success)
                {
                    bAuth = true;
                    eLeaderboardTimeScope timeScope = eLeaderboardTimeScope.ALL_TIME;

                    // Passes null as the ID, which this class records as showing all leaderboards.
                    NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(null, timeScope, (string _err) => {
                        Debug.Log(_err);
                    });

                    gameCenterQueries.Add("show all leaderboards");
                }
                else
                {
                    Debug.Log(_error);
                    bAuth = false;
                }
            });
        }
        else
        {
            eLeaderboardTimeScope timeScope = eLeaderboardTimeScope.ALL_TIME;

            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(null, timeScope, (string _error) => {
                Debug.Log(_error);
            });
        }
    }

    /// <summary>
    /// Report high score to the server
    /// </summary>
    /// <param name="_score"></param>
    public override void reportHighScore(long _score)
    {
        // Same guard in every report method: calls made before sign-in, or while enabledToUse is
        // false, are dropped rather than queued.
        if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            gameCenterQueries.Add("report highscore: " + _score);
            // The result arrives asynchronously; success and failure are both only logged, with no
            // retry.
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboards.highscore.ToString(), _score, (bool _success, string _error) => {
                if (_success)
                {
                    Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} finished successfully.", leaderboards.highscore.ToString()));
                    Debug.Log(string.Format("New score= {0}.", _score));
                }
                else
                {
                    Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} failed.", leaderboards.highscore.ToString()));
                    Debug.Log(string.Format("Error= {0}.", _error));
                }
            });
        }
    }

    /// <summary>
    /// Same pattern as reportHighScore, sending the given value to the challenges leaderboard.
    /// </summary>
    public override void reportChallenges(long _challengeID)
    {
        if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            gameCenterQueries.Add("report challenge: " + _challengeID);
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboards.challenges.ToString(), _challengeID, (bool _success, string _error) => {
                if (_success)
                {
                    Debug.Log(string.Format("Request to report challenges to leaderboard with GID= {0} finished successfully.", leaderboards.challenges.ToString()));
                    Debug.Log(string.Format("New score= {0}.", _challengeID));
                }
                else
                {
                    Debug.Log(string.Format("Request to report challenges to leaderboard with GID= {0} failed.", leaderboards.challenges.ToString()));
                    Debug.Log(string.Format("Error= {0}.", _error));
                }
            });
        }
    }

    public override void reportRank(long _rank)
    {
        if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            gameCenterQueries.Add("report rank: " + _rank);
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboards.ranks.ToString(), _rank, (bool _success, string _error) => {
                if (_success)
                {
                    Debug.Log(string.Format("Request to report ranks to leaderboard with GID= {0} finished successfully.", leaderboards.ranks.ToString()));
                    Debug.Log(string.Format("New ranks= {0}.", _rank));
                }
                else
                {
                    Debug.Log(string.Format("Request to report ranks to leaderboard with GID= {0} failed.", leaderboards.ranks.ToString()));
                    Debug.Log(string.Format("Error= {0}.", _error));
                }
            });
        }
    }

    public override void reportTotalProgressIncrease()
    {
        if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            // Progress is three equally weighted fractions, scaled to 100 and floored: finished
            // challenges (challengeIterator minus one over challengeAmount), unlocked characters
            // over countAll plus one, and unlocked trails over trailsCount. The float casts keep
            // these from being integer divisions. Example: 6 and 10 challenges give 0.5, 2 of 9+1
            // characters give 0.2, and 5 of 10 trails give 0.5, so 1.2 × 0.33333 × 100 is 39.9996,
            // floored to 39.
            long newProgress = Mathf.FloorToInt(((float)(ChallengesManager.challengeIterator - 1) / GameMenu.instance.challengeAmount * 0.33333f + (float)CharactersHolder.unlocked / (CharactersHolder.countAll + 1) * 0.33333f + (float)TrailSystem.instance.unlockedTrails / TrailSystem.instance.trailsCount * 0.33333f) * 100f);
            Debug.Log("new progress calculated: " + newProgress);
            gameCenterQueries.Add("report progress: " + newProgress);
            // The callback captures newProgress, so the value it logs is the one that was sent.
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboards.progress.ToString(), newProgress, (bool _success, string _error) => {
                if (_success)
                {
                    Debug.Log(string.Format("Request to report progress value: {0} to leaderboard with GID= {1} finished successfully.", newProgress, leaderboards.progress.ToString()));
                    Debug.Log(string.Format("New progress= {0}.", newProgress));
                }
                else
                {
                    Debug.Log(string.Format("Request to report progress value: {0} to leaderboard with GID= {1} failed.", newProgress, leaderboards.progress.ToString()));
                    Debug.Log(string.Format("Error= {0}.", _error));
                }
            });
        }
    }
    #endregion
}
