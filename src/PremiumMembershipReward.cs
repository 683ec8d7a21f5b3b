/*
 * Grants a premium member's gem reward from a panel. claimReward works only once: it stops the
 * particles looping, flies particles to the top bar gems icon, stores the claim time, adds the
 * gems and saves, then closes the panel after hideDelay. close plays the panel tweens backwards
 * and destroys the panel after removeDelay.
 */
using UnityEngine;
using DG.Tweening;
using System;
public class PremiumMembershipReward : MonoBehaviour
{
    public ParticleAttractor particles;
    public DOTweenAnimation[] panelAnimations;
    public ParticleSystem[] particlesToDisable;
    public float hideDelay;
    public float removeDelay;
    bool bTapped;


    public bool cheatMode;

    void Start()
    {
        panelAnimations = GetComponentsInChildren<DOTweenAnimation>();
    }

    public void claimReward() {
        if (bTapped)
            return;
        disableParticles();
        if (particles.target == null)
            particles.target = TopBar.instance.gemsIcon;

        // Must come before the save below, which overwrites the date that getReward measures from.
        int gemsToGive = getReward();

        particles.Play(TopBar.instance.updateGems, gemsToGive, true);

        ES2.Save(getCurrentTime().Ticks, "PremiumRewardDate");

        StatisticsData.increaseCurrency(gemsToGive, GameAnalyticsManager.GemsChangeEvent.premiumReward, "premiumReward");

        StatisticsData.save();

        bTapped = true;

        AudioManager.instance.playMenuSound("currencyrewardclaim");

        Invoke("close", hideDelay);
    }

    void disableParticles() {
        for ( int i=0;i<particlesToDisable.Length;i++) {
            var main = particlesToDisable[i].main;
            main.loop = false;
        }
    }

    /// <summary>
    /// Pays premiumRewardGems per whole day since the last claim: 2 days 23 hours counts as 2, and
    /// under a day gives 0. With no saved date it pays one day's worth.
    /// </summary>
    public int getReward() {
        if (ES2.Exists("PremiumRewardDate")) {
            long ticks = ES2.Load<long>("PremiumRewardDate");
            DateTime oldDateUTC = new DateTime(ticks);
            DateTime nowUTC = getCurrentTime();

            TimeSpan difference = nowUTC - oldDateUTC;
            int days = difference.Days;
            return GameManager.instance.premiumRewardGems * days;
        }
        
        return GameManager.instance.premiumRewardGems;
    }

    public void close() {
        for (int i=0;i<panelAnimations.Length;i++) {
            panelAnimations[i].DOPlayBackwards();
        }

        Invoke("removePanel", removeDelay);  
    }

    DateTime getCurrentTime() {
        return cheatMode ? DateTime.Now : UnbiasedTime.Instance.Now();
    }

    void removePanel() {
        Destroy(gameObject);
    }
}
