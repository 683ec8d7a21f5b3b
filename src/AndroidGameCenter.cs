#if UNITY_ANDROID
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

//Class that handles Google login and leaderboard submition
public class AndroidGameCenter : GameCenterBase
{
    void Start()
    {
        Debug.Log("Google game services enabled: " + NPBinding.GameServices.IsAvailable());

        if (GameManager.bFirstLaunch)
            return;

        if (ES2.Exists("GameCenterEnabled") && ES2.Load<bool>("GameCenterEnabled"))
        {
            enableGameCenter(true);
            authenticate();
        }
        else if (!ES2.Exists("GameCenterEnabled"))
        {
            firstAuthenticate();
        }
        else
        {
            enabled = false;
            enableGameCenter(false);
        }

    }

    public void firstAuthenticate()
    {
        NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) => {
            if (_success)
            {
                ES2.Save(true, "GameCenterEnabled");
                if (StatisticsData.topTenScores.Count > 0)
                {
                    reportHighScore(StatisticsData.topTenScores[0]);
                }
                enableGameCenter(true);
            }
            else
            {
                ES2.Save(false, "GameCenterEnabled");
                enableGameCenter(false);
            }
        });
    }
}
#endif
