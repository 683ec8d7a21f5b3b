/*
 * Wraps the NPBinding game services in an abstract MonoBehaviour for signing in, loading top
 * scores, opening the native leaderboard screen and posting scores. Each leaderboard's global ID
 * is the name of a value in the leaderboards enum, taken with ToString. Every service call is
 * asynchronous, and results arrive later in callbacks that mostly just log. The enabledToUse flag,
 * set through enableGameCenter, gates loading and reporting, while reports also require
 * LocalUser.IsAuthenticated. bAuth holds the outcome of the most recent sign-in started here.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public abstract class GameCenterBase : MonoBehaviour
{
    /// <summary>
    /// Written by the sign-in callbacks, but the report methods below check
    /// LocalUser.IsAuthenticated rather than this flag.
    /// </summary>
    protected bool bAuth;

    /// <summary>
    /// The boards that showLeaderboard loads are created by its first call, each with its enum name
    /// as the global ID.
    /// </summary>
    Leaderboard _highscoreLeaderboard;
    Leaderboard _challengeLeaderboard;
    Leaderboard _rankLeaderboard;
    Leaderboard _progressLeaderboard;
    
    /// <summary>
    /// Receives the score array passed back by LoadTopScores, even when the load reported an error.
    /// </summary>
    public delegate void ScoreCallback(Score[] scores);

    /// <summary>
    /// Each value's name doubles as a leaderboard global ID, so renaming a value changes which
    /// service board is used.
    /// </summary>
    public enum leaderboards
    {
        highscore,
        challenges,
        ranks,
        progress
    }

    /// <summary>
    /// Starts true, so loads and reports work until enableGameCenter(false) is called; the native
    /// UI methods do not check it.
    /// </summary>
    protected bool enabledToUse = true;

    /// <summary>
    /// Returns at once; bAuth changes only when the service calls back.
    /// </summary>
    public virtual void authenticate()
    {
        NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
        {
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
    
    
    /// <summary>
    /// Loads the top scores of one board and hands them to callback; it does nothing when
    /// enabledToUse is false.
    /// </summary>
    public virtual void showLeaderboard(leaderboards boardName, ScoreCallback callback)
    {
        if (!enabledToUse)
            return;

        // Only the highscore field is tested, and all three boards are created together on the
        // first call. No progress board is created, and the switch has no progress case, so asking
        // for progress starts no load and never calls callback.
        if (_highscoreLeaderboard == null)
        {
            _highscoreLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(leaderboards.highscore.ToString());
            _challengeLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(leaderboards.challenges.ToString());
            _rankLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(leaderboards.ranks.ToString());
        }
        
        switch (boardName)
        {
            case leaderboards.highscore:
                // Each loaded value is logged, then the error string, which may be null or empty,
                // then the caller gets the array.
                _highscoreLeaderboard.LoadTopScores((Score[] _scores, Score _localUserScore, string _error) =>
                {
                    foreach (var item in _scores)
                    {
                        Debug.Log(item.Value);
                    }

                    Debug.Log(_error);
                    callback(_scores);
                });
                break;
            case leaderboards.challenges:
                _challengeLeaderboard.LoadTopScores((Score[] _scores, Score _localUserScore, string _error) =>
                {
                    foreach (var item in _scores)
                    {
                        Debug.Log(item.Value);
                    }

                    Debug.Log(_error);
                    callback(_scores);
                });
                break;
            case leaderboards.ranks:
                _rankLeaderboard.LoadTopScores((Score[] _scores, Score _localUserScore, string _error) =>
                {
                    foreach (var item in _scores)
                    {
                        Debug.Log(item.Value);
                    }

                    Debug.Log(_error);
                    callback(_scores);
                });
                break;
        }
        
    }

    /// <summary>
    /// If the local user is not signed in, sign-in runs first and the board opens only on success;
    /// a failed sign-in just logs and clears bAuth.
    /// </summary>
    public virtual void showNativeLeaderboard(leaderboards boardName)
    {
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            
            NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
            {
                if (_success)
                {
                    bAuth = true;
                    // The board is always shown with the all-time scope.
                    eLeaderboardTimeScope _scope = eLeaderboardTimeScope.ALL_TIME;

                    NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(boardName.ToString(), _scope, (string _err) =>
                    {
                        
                        Debug.Log(_err);
                    });
                    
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
            eLeaderboardTimeScope _scope = eLeaderboardTimeScope.ALL_TIME;
            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(boardName.ToString(), _scope, (string _error) =>
            {
               
                Debug.Log(_error);
            });
        }
    }

    /// <summary>
    /// Same flow as the overload above, but passes null instead of a board's global ID.
    /// </summary>
    public virtual void showNativeLeaderboard()
    {
        if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            
            NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
            {
                if (_success)
                {
                    bAuth = true;
                    eLeaderboardTimeScope _scope = eLeaderboardTimeScope.ALL_TIME;

                    NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(null, _scope, (string _err) =>
                    {
                        
                        Debug.Log(_err);
                    });
                    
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
            eLeaderboardTimeScope _scope = eLeaderboardTimeScope.ALL_TIME;
            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(null, _scope, (string _error) =>
            {
               
                Debug.Log(_error);
            });
        }
    }
    /// <summary>
    /// When disabled or signed out, the score is dropped silently, with no retry or queue.
    /// </summary>
    public virtual void reportHighScore(long _score)
    {
        
        if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            // The board is chosen by the enum name, so it must match a leaderboard ID configured
            // on the service.
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboards.highscore.ToString(), _score, (bool _success, string _error) =>
            {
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
    /// Same gating and logging as reportHighScore, aimed at the challenges board.
    /// </summary>
    public virtual void reportChallenges(long _challengeID)
    {
        if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboards.challenges.ToString(), _challengeID, (bool _success, string _error) =>
            {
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

    /// <summary>
    /// Same gating and logging as reportHighScore, aimed at the ranks board.
    /// </summary>
    public virtual void reportRank(long _rank)
    {
        if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboards.ranks.ToString(), _rank, (bool _success, string _error) =>
            {
                if (_success)
                {
                    Debug.Log(string.Format("Request to report ranks to leaderboard with GID= {0} finished successfully.",leaderboards.ranks.ToString()));
                    Debug.Log(string.Format("New ranks= {0}.", _rank));
                }
                else
                {
                    Debug.Log(string.Format("Request to report ranks to leaderboard with GID= {0} failed.",leaderboards.ranks.ToString()));
                    Debug.Log(string.Format("Error= {0}.", _error));
                }
            });
        }
    }

    /// <summary>
    /// Computes completion from game state instead of taking a value. It weighs finished
    /// challenges, unlocked characters and unlocked trails at one third each, then scales the sum
    /// to 0..100.
    /// </summary>
    public virtual void reportTotalProgressIncrease()
    {
        if (enabledToUse && NPBinding.GameServices.LocalUser.IsAuthenticated)
        {
            // Example: challengeIterator 5 and challengeAmount 10 give 0.4, unlocked 2 of countAll
            // 3 gives 2/4 = 0.5, and 1 of 4 trails gives 0.25. The sum is 1.15 / 3 ≈ 0.383, times
            // 100 is 38.3, floored to 38. Because the divisor is countAll + 1, the character term
            // stays below 1.
            long newProgress =
                Mathf.FloorToInt(
                    (
                        ((ChallengesManager.challengeIterator - 1) / (float)(GameMenu.instance.challengeAmount) * (1f / 3f)) +
                        ((float)CharactersHolder.unlocked / (float)(CharactersHolder.countAll + 1) * (1f / 3f)) +
                        ((float)TrailSystem.instance.unlockedTrails / (float)TrailSystem.instance.trailsCount * (1f / 3f))    
                        
                    ) * 100);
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

    /// <summary>
    /// The only writer of enabledToUse in the code shown here.
    /// </summary>
    protected  void enableGameCenter(bool _enabled)
    {
        enabledToUse = _enabled;
    }

    /// <summary>
    /// Sets MaxResults on a new board, which limits how many scores a load returns. showLeaderboard
    /// creates its boards with the service call directly and does not go through this helper.
    /// </summary>
    Leaderboard CreateLeaderboardWithGlobalID(string _leaderboardGID, int max_results)
    {
        Leaderboard _leaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(_leaderboardGID);
        _leaderboard.MaxResults = max_results;
        return _leaderboard;
    }
}
