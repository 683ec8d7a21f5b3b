/*
 * News-bar entry for a rewarded video. It qualifies only when gems are not doubled and an
 * incentivized ad is ready, fetching one otherwise. A tap shows the ad with NewsSpawn's adReward;
 * on completion playParticles animates the gems, schedules the bar's rewind after 2 seconds and
 * marks it hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideo : NewsBarBehaviour
{
    public Vector3 pos;
    ParticleAttractor particles;
    bool bHidden = false;
    bool rewardSet = false;
    bool bAdShown = false;

    public bool requirements()
    {
        var requirementMet = false;

        if (GameManager.DoubledGems)
        {
            return false;
        }

        requirementMet = Heyzap.HZIncentivizedAd.IsAvailable();

        if (!requirementMet)
        {
            // Fetching here lets a later requirements check find an ad ready.
            Heyzap.HZIncentivizedAd.Fetch();
        }

        return requirementMet;
    }

    public void actionOnTap()
    {
        ShowInterstitial.counter = -1;
        IncentivizedAd.instance.tryToShow(NewsSpawn.instance.adReward, playParticles, null);
        bAdShown = true;
    }

    public void updatedBehaviour(object go)
    {
        if (particles == null)
        {
            particles = ((GameObject)go).GetComponentInChildren<ParticleAttractor>();
        }

        if (!rewardSet)
        {
            var texts = ((GameObject)go).GetComponentsInChildren<Text>();
            foreach (var text in texts)
            {
                if (text.CompareTag("NewsBarTarget"))
                {
                    text.text = "+" + NewsSpawn.instance.adReward;
                    break;
                }
            }
            // The reward label is written once, even when no text carries the NewsBarTarget tag.
            rewardSet = true;
        }
    }

    public void unPause()
    {
    }

    void playParticles(bool val)
    {
        particles.Play(TopBar.instance.updateGems, NewsSpawn.instance.adReward, false);
        HideNewsBar.instance.Invoke("rewind", 2);
        bHidden = true;
        GameAnalyticsManager.instance.reportProgress("VideoForReward:Currency");
    }

    public bool isHidden()
    {
        return bHidden;
    }
}
