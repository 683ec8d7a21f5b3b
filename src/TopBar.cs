using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contains top bar stuff.
/// </summary>
public class TopBar : MonoBehaviour
{
    public static TopBar instance;

    public Text currency;
    public Transform gemsIcon;
    public Transform expHandle;
    public Slider experience;
    public Text rank;
    public Text progress;

    public bool paused;
    float lastValue;
    int lastTextValue;
    float newValue;
    public float particleModifier;
    bool bSwitch;
    bool bComplete;
    bool willAnimate;
    private static int lastGems;
    private static SceneName lastScene;
    int previousGems = -1;
    int currentGems;
    public bool IsOpeningRankScreen { get; set; }


    bool rankChanged;

    // animation when game resumed and showing top bar
    public AnimateAnchoredUI animateAnchoredUi;
    public bool isAnimating;

    private void Awake()
    {
        instance = this;
        animateAnchoredUi = GetComponentInChildren<AnimateAnchoredUI>();
    }
    /// <summary>
    /// Each enable clears the rank flag and waits for particles again.
    /// </summary>
    void OnEnable()
    {
        rankChanged = false;
        particleModifier = 0;
    }

    void Start()
    {
        if (ES2.Exists("lastTopBarValue"))
        {
            // The saved bar value is what was last shown; the bar starts there and animates toward
            // the current progress later.
            lastValue = ES2.Load<float>("lastTopBarValue");
            lastTextValue = (int)ES2.Load<float>("lastTopBarValueText");
        }

        lastScene = GameManager.currentScene;
        float[] rankProgress = RankSystem.instance.getRankProgress();

        FadeTopBar topBarFader = GetComponent<FadeTopBar>();
        // The bar fades in only when the saved value differs from the current progress.
        if (!Mathf.Approximately(lastValue, rankProgress[0]) && topBarFader != null)
        {
            topBarFader.startFadeIn();
        }

        // Coming from gameplay, the slide-in animation is skipped.
        if (lastScene == SceneName.gameplay)
        {
            animateAnchoredUi.completeImmediately();
        }


        currency.text = StatisticsData.getCurrency().ToString();
        experience.value = lastValue;
        rank.text = StatisticsData.rank.ToString();
        progress.text = lastTextValue + " / " + rankProgress[2];
        // lastGems is the base the next gem count animation starts from.
        lastGems = StatisticsData.getCurrency();

        currentGems = lastGems;

        willAnimate = false;

    }

    /// <summary>
    /// Resets the lastTopBarValue = lastTopBarValue, newvalue = lastvalue and new gems value (so it wont trigger new animation next time a gem is collected).
    /// </summary>
    public void restartData()
    {
        instance = this;
        if (ES2.Exists("lastTopBarValue"))
        {
            lastValue = ES2.Load<float>("lastTopBarValue");
            lastTextValue = (int)ES2.Load<float>("lastTopBarValueText");
        }

        currentGems = lastGems;

        particleModifier = 0;
        rankChanged = false;
    }

    ///<summary> Updates UI.</summary>
    public void restart()
    {
        // Set progress bar and level number
        float[] rankProgress = RankSystem.instance.getRankProgress();
        FadeTopBar topBarFader = GetComponent<FadeTopBar>();
        if (!Mathf.Approximately(lastValue, rankProgress[0]) && topBarFader != null)
        {
            topBarFader.startFadeIn();
        }
        currency.text = StatisticsData.getCurrency().ToString();
        experience.value = lastValue;
        rank.text = StatisticsData.rank.ToString();
        progress.text = lastTextValue + " / " + rankProgress[2];
    }

    void Update()
    {
        // one time text update for currency
        if (previousGems != currentGems)
        {
            // The currency text is only rewritten when the shown count changes.
            currency.text = currentGems.ToString();
            previousGems = currentGems;
        }
    }

    /// <summary> Stops gems animation. Props when bank screen is open so when it closes TopBar gems count wont play animation. </summary>
    public void stopGemsAnimations()
    {
        StopCoroutine("animateGems");
        currentGems = StatisticsData.getCurrency();
        lastGems = currentGems;
    }

    /// <summary> Instantly sets lastGems = currentGems = StatisticsData.getCurrency(), causing no animation play. </summary>
    public void refreshGems()
    {
        currentGems = StatisticsData.getCurrency();
        lastGems = StatisticsData.getCurrency();
    }

    public void complete()
    {
        bComplete = true;
    }

    /// <summary> Triggers exp bar / gem animations if range is greater than 0.</summary>
    public void startAnimProgress()
    {
        newValue = RankSystem.instance.getRankProgress()[0];

        // Equal values mean nothing to animate and nothing is saved.
        if (Mathf.Approximately(lastValue, newValue))
        {
            return;
        }

        willAnimate = true;

        // The target is saved before animating so a resumed session starts from it.
        ES2.Save(newValue, "lastTopBarValue");
        ES2.Save(RankSystem.instance.getRankProgress()[1], "lastTopBarValueText");

        StartCoroutine(start(0.5f));
    }

    /// <summary> Starts and animates exp bar / gem animation. Depends whether rank increased. </summary>
    IEnumerator start(float time)
    {
        if (GameManager.instance.active)
        {
            // Nothing animates during active gameplay.
            yield break;
        }

        float targetValue = RankSystem.instance.getRankProgress()[1];
        float maxValue = RankSystem.instance.getRankProgress()[2];
        isAnimating = true;

        // A new value below the old one means the rank rolled over; the else branch fills to full,
        // shows the rank screen, then fills anew.
        if (lastValue.CompareTo(newValue) < 0)
        {
            yield return new WaitWhile(() => paused);
            // The fill waits until updateExp reports the particles arrived.
            yield return new WaitWhile(() => particleModifier <= 0);

            AudioManager.instance.playMenuSoundCont("xpbar");

            progress.gameObject.SetActive(true);
            float f = 0f;
            while (f <= 1f)
            {
                f += Time.unscaledDeltaTime;
                experience.value = Mathf.Lerp(lastValue, newValue, f);
                progress.text = Mathf.RoundToInt(Mathf.Lerp(lastTextValue, targetValue, f)) + " / " + maxValue;
                yield return null;
            }

            AudioManager.instance.fadeMenuSoundCont();
        }
        else
        {
            IsOpeningRankScreen = true;
            rankChanged = true;
            // what was
            string previousMaxValueText = progress.text.Split('/')[1].Substring(1);
            int previousMax = int.Parse(previousMaxValueText);
			yield return new WaitWhile(() => particleModifier <= 0);
			progress.gameObject.SetActive(true);
            AudioManager.instance.playMenuSoundCont("xpbar");

            float f = lastValue;
            // The fill runs from the old value up to full.
            while (f <= 1f)
            {
                f += Time.unscaledDeltaTime;
                experience.value = f;
                progress.text = Mathf.RoundToInt(Mathf.Lerp(0, previousMax, f)) + " / " + previousMaxValueText;
                yield return null;
            }

            AudioManager.instance.fadeMenuSoundCont();

            if (!GameManager.instance.active)
            {
                ScreenManager.instance.showScreen(ScreenManager.screenName.rank);
                bSwitch = true;
                // paused is cleared elsewhere when the rank screen is done.
                paused = true;
            }
			float[] expProgress = RankSystem.instance.getRankProgress();

			progress.text = previousMax + " / " + previousMax;
            yield return new WaitWhile(() => paused);

            IsOpeningRankScreen = false;

            // reset rank text
            rank.text = StatisticsData.rank.ToString();
            // smooth fill from left to right with new values
            f = 0f;
            // The new fill only advances while particleModifier is positive; the step scales with
            // newValue so the fill takes about a third of a second. A new value of 0 skips the fill.
            while (f < newValue)
            {
                if(particleModifier>0)
                    f += Time.unscaledDeltaTime * newValue * 3;
                experience.value = f;
                progress.text = Mathf.RoundToInt(Mathf.Lerp(0, maxValue, f)) + " / " + maxValue;
                yield return null;
            }
        }

        experience.value = newValue;
        progress.text = ((int)targetValue) + " / " + maxValue;

        isAnimating = false;
        bComplete = false;
        willAnimate = false;
        restartData();

        // The UI is refreshed only after the progress text is hidden.
        yield return new WaitWhile(() => progress.gameObject.activeSelf);
        restart();
    }

    public void updateGems(float val)
    {
        // When used in OnComplete listener it gets val parametr but not uses it
        StartCoroutine("animateGems");
    }

    IEnumerator animateGems()
    {
        AudioManager.instance.playMenuSound("ticker");

        // Counts from lastGems to the current balance over one unscaled second.
        for (float f = 0f; f < 1f; f += Time.unscaledDeltaTime)
        {
            currentGems = Mathf.RoundToInt(Mathf.Lerp(lastGems, StatisticsData.getCurrency(), f));
            yield return null;
        }
        currentGems = StatisticsData.getCurrency();
        lastGems = currentGems;
    }

    public void updateExp(float val)
    {
        // Any positive value releases the waits in start.
        particleModifier = 1f;
    }

    public int getGemDiffernce()
    {
        return StatisticsData.getCurrency() - lastGems;
    }

    void OnDisable()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.stopMenuSoundCont();
        }
    }

    public bool checkIfRankChanged()
    {
        //if rank is not increased on this game
        if (!rankChanged)
        {
            //but resume process of last time was not complete, because the player closed the game during it
            if (newValue < lastValue && willAnimate)
            {
                return true;
            }

            return false;
        }

        //Rank was already increased on this game, no need to check last games progress
        return true;
    }

    /// <summary> Smoothly hides top bar. </summary>
    public void hide()
    {
        animateAnchoredUi.rewind();
    }
    /// <summary>Smoothly shows top bar.</summary>
    public void show()
    {
        animateAnchoredUi.move();
    }
}
