/*
 * Tracks the player's progress on the current challenge and persists it through ES2 keys, so it
 * survives restarts. Awake restores the saved counters, and init then loads the saved challenge or
 * asks ChallengesManager for one. Gameplay reports events to checkProgress, which, while
 * bUnlockProgress is set, routes them by objective to an event method. Each event method reads the
 * measured value from getProgress, updates progress and tests it with checkValues at run end or
 * with checkValuesWhileRun during a run. Total-type challenges measure StatisticsData totals
 * against baselines snapshotted by saveTotals, and on completion refreshData pulls the next
 * challenge from ChallengesManager.
 */
using UnityEngine;


public class ChallengeDispatcher : MonoBehaviour {

   
    public static ChallengeDispatcher instance;


    [Tooltip("Set to -1  to disable")]
    [Header("Debug")]
    public int fixedDebugIndex = -1;

    [Tooltip("Set to -1  to disable")]
    public int endlessDebugIndex = -1;

    /// <summary>
    /// Varible used for game saves during runs
    /// </summary>
    public static bool bInOneRun;


    public bool shipBuyed;

    /// <summary>
    /// Raised when a challenge completes; ChallengeProgressBar reads it to start its bar from zero,
    /// then clears it.
    /// </summary>
    public static bool bNewChallengeTrigger;
    /// <summary>
    /// Counts broken streaks of a continuous multi-run challenge, but only streaks that had at
    /// least one run done.
    /// </summary>
    public static int tries;
    /// <summary>
    /// Counts failed runs of a non-continuous multi-run challenge; such runs keep the runs already
    /// earned.
    /// </summary>
    public static int runs;
    /// <summary>
    /// Counts non-completing finished runs of challenges whose valueRuns is 1 or less.
    /// </summary>
    public static int otherRuns;


    /// <summary>
    /// The fraction toward the goal, saved under progress. It can exceed 1, because the event
    /// methods divide the measured value by the target without clamping.
    /// </summary>
    public float Progress;
    public float progress
    {
        get { return Progress; }
        set {
            Progress = value;
        }
    }

    public bool dontReward;

    public string challengeText;

    /// <summary>
    /// Holds the progress value from before checkProgressFunc overwrote it with the runs fraction.
    /// </summary>
    public float runProgress;

    public string valueType;

    public LevelSpawner levelSpawner;

    /// <summary>
    /// Runs completed toward valueRuns; saved as runsAmount.
    /// </summary>
    private int runsIterator;

    /// <summary>
    /// Baselines holding the StatisticsData totals at the last saveTotals call, so total-type
    /// progress counts only what was gained since then.
    /// </summary>
    static int savedTotalRuns;
    static int savedTotalCurrency;
    static int savedtotalBarrelRolls;
    static int savedtotalZonePassed;
    static int savedtotalScore;

    float progressPreview;
    /// <summary>
    /// 1 means the target is met, 0 not yet, -1 failed or overshot. The event methods and
    /// checkValuesForRevive set it; checkIfRevivePossible reads it.
    /// </summary>
    int challengeState;
    float valueXcalculated;
    float valueYcalculated;

    string objective = "above";
    public int valueRuns = 1;
    bool continuousRuns;
    bool revive;

    string condition;
    /// <summary>
    /// -1 means no zone condition. Otherwise only that zone index counts, and any other zone fails
    /// the challenge.
    /// </summary>
    int zoneCondition = -1;
    public string reviveCondition = "none";

    /// <summary>
    /// Per-zone counters that replace getProgress's usual sources when zoneCondition is set.
    /// </summary>
    int pointsInZone;
    int currencyInZone;
    int barrelRollsInZone;

    private void Awake()
    {
        instance = this;
        // Runs before init, which may ask ChallengesManager for a challenge.
        ChallengesManager.Init();

        //Checking  if player was playing a erlier then quit game .
        if (ES2.Exists("bInOneRun"))
        {
            bInOneRun = ES2.Load<bool>("bInOneRun");
        }

        if (ES2.Exists("progress"))
        {
            progress = ES2.Load<float>("progress");
        }

        if (ES2.Exists("runsAmount"))
        {
            runsIterator = ES2.Load<int>("runsAmount");
        }

        // All the totals are written together, so one key stands for them all; the zone counters
        // are saved together on every check, without the totals, so they have their own key.
        if (ES2.Exists("savedTotalCurrency"))
        {
            savedTotalCurrency = ES2.Load<int>("savedTotalCurrency");
            savedtotalBarrelRolls = ES2.Load<int>("savedtotalBarrelRolls");
            savedtotalZonePassed = ES2.Load<int>("savedtotalZonePassed");
            savedTotalRuns = ES2.Load<int>("savedTotalRuns");
            savedtotalScore = ES2.Load<int>("savedtotalScore");
        }
        if (ES2.Exists("pointsInZone"))
        {
            pointsInZone = ES2.Load<int>("pointsInZone");
            currencyInZone = ES2.Load<int>("currencyInZone");
            barrelRollsInZone = ES2.Load<int>("barrelRollsInZone");
        }

        init();

    }

    public bool checkProgress(progressType pType)
    {
        
        bool bCompleted = false;
        // While locked, events are ignored, but a run end still re-bases the totals so gains made
        // while locked do not count later. The run end reports the completion that locked this run
        // (it set runsIterator back to 0), not a multi-run step (which counted in runsIterator).
        if (bUnlockProgress)
        {
            bCompleted = checkProgressFunc(pType);
        }
        else
        {
            if (pType == progressType.EndRun)
            {
                saveTotals();
                return runsIterator == 0;
            }
            return false;
        }

        return bCompleted;
    }


    public int getRunsDone()
    {
        return runsIterator;
    }

    /// <summary>
    /// Is challenge in endless mode (more than one run).
    /// </summary>
    /// <returns></returns>
    public bool inMultipleRuns()
    {
        return valueRuns  > 1 && !isTotal();
    }

    /// <summary>
    /// Is challenge in total (total curency in prev or current runs).
    /// </summary>
    /// <returns></returns>
    public bool isTotal()
    {
        return valueType.Equals("total");
    }

    /// <summary>
    /// Get current progress value.
    /// </summary>
    /// <returns></returns>
    public int getCurrentProgress()
    {
        return getProgress();
    }

    /// <summary>
    /// This truncates while the checks round, so a target of 9.6 shows as 9 but needs 10.
    /// </summary>
    public int getTargetValue()
    {
        return (int)valueXcalculated;
    }

    /// <summary>
    /// Check challenge progress
    /// </summary>
    bool checkProgressFunc(progressType pType)
    {
        bool bChalengeCompleted = false;
        bool isRunCompleted = false;

        // Each in-run event counts only for the matching objective; EndRun is judged for every
        // objective.
        switch (pType)
        {
            case progressType.CoinUP:
                if (objective.Equals("currency"))
                {
                    bChalengeCompleted = coinUpEvent(false);
                }
                break;

            case progressType.PointUP:
                if (objective.Equals("score"))
                {
                    bChalengeCompleted = pointUpEvent(false);
                }
                break;

            case progressType.barrelRoll:
                if (objective.Equals("barrelRoll"))
                {
                    bChalengeCompleted = barrelRollEvent(false);
                }
                break;
            case progressType.zone:
                if (objective.Equals("zone"))
                {
                    bChalengeCompleted = zonePassedEvent(false);
                }
                break;

            case progressType.EndRun:
                // endRunEvent uses checkValues, so exact and between targets can complete only
                // here.
                bChalengeCompleted = endRunEvent();
                printData();
                // Total challenges span runs, so a run end is not treated as a finished run for
                // them.
                if (!isTotal()) isRunCompleted = true;
                break;
        }

        bool bCompleted = false;

        // Multi-run challenges show runs done instead of in-run progress. With valueRuns 3 and
        // runsIterator 1, progress becomes 0.333, and the fraction the event just set moves to
        // runProgress.
        if (valueRuns > 1)
        {
            runProgress = progress;
            progress = (float)runsIterator / valueRuns;
        }

        if (bChalengeCompleted)
        {
            // One more run is earned; the challenge completes only when runsIterator reaches
            // valueRuns.
            if (valueRuns > 1)
            {
                runsIterator++;

                if (runsIterator >= valueRuns)
                {
                    bCompleted = true;
                }
                else
                {
                    progress = (float)runsIterator / valueRuns;
                    // Locks checkProgress, so later events in this run add no second step; this
                    // run's EndRun then returns false because runsIterator is nonzero.
                    bUnlockProgress = false;
                    ES2.Save(progress, "progress");
                    ES2.Save(runsIterator, "runsAmount");
                }
            }
            else
            {
                bCompleted = true;
            }
        }
  
        else if (isRunCompleted && valueRuns > 1 && continuousRuns)
        {
            if(runsIterator>0)
            tries++;
            runsIterator = 0;
            progress = 0;
            ES2.Save(progress, "progress");
            ES2.Save(runsIterator, "runsAmount");
        }
        else if (isRunCompleted && valueRuns > 1 && !continuousRuns)
        {
            runs++;
        }
        else if(isRunCompleted)
            otherRuns++;
        // The zone counters are written on every check, so quitting mid-run keeps them.
        ES2.Save(pointsInZone, "pointsInZone");
        ES2.Save(currencyInZone, "currencyInZone");
        ES2.Save(barrelRollsInZone, "barrelRollsInZone");

        // Totals are rebased and the zone counters zeroed before the next challenge loads, so the
        // new one starts from nothing; bNewChallengeTrigger tells the bar to restart.
        if (bCompleted)
        {
            saveTotals();
            pointsInZone = 0;
            currencyInZone = 0;
            barrelRollsInZone = 0;
            refreshData(ChallengesManager.reportProgress());
            bUnlockProgress = false;
            runsIterator = 0;
            progress = 0;
            bNewChallengeTrigger = true;
            ES2.Save(progress, "progress");
            ES2.Save(runsIterator, "runsAmount");
        }
        // Run state is persisted at every run end, whichever branch ran above.
        if (pType == progressType.EndRun)
        {
            ES2.Save(progress, "progress");
            ES2.Save(runsIterator, "runsAmount");
        }
        return bCompleted;
    }

    int getProgress()
    {
        // An objective with no matching case yields 0.
        int val = 0;

        switch (objective)
        {
            case "currency":
                // For total, the value is the growth since the last saveTotals: totalCurrency 150
                // against a baseline of 100 gives 50. Otherwise it is the current run's count.
                if (valueType.Equals("total"))
                {
                    val = StatisticsData.totalCurrency - savedTotalCurrency;
                }
                else
                {
                    val = StatisticsData.currencyBuff;
                }
                // A zone condition overrides both sources with the in-zone counter.
                if (zoneCondition >= 0) val = currencyInZone;
                break;



            case "score":
                if (valueType.Equals("total"))
                {
                    val = StatisticsData.totalScore - savedtotalScore;
                }
                else
                {
                    val = PlayerController.score;
                }
                if (zoneCondition >= 0) val = pointsInZone;
                break;

            case "barrelRoll":
                if (valueType.Equals("total"))
                {
                    val = StatisticsData.totalBarrelRolls - savedtotalBarrelRolls;
                }
                else
                {
                    val = PlayerController.barrelRolls;
                }
                if (zoneCondition >= 0) val = barrelRollsInZone;
                break;

            case "zone":
                if (valueType.Equals("total"))
                {
                    val = StatisticsData.totalZonesPassed - savedtotalZonePassed;
                }
                else
                {
                    val = PlayerController.zonesPassed;
                }
                break;

            // The run objective always measures against the baseline, whatever valueType is.
            case "run":
                val = StatisticsData.totalRuns - savedTotalRuns;
                break;
        }
        return val;

    }

    bool coinUpEvent(bool bEndRun)
    {

        if (!bEndRun)
        {
            // Currency goes into the zone tally only during a run and only while the player is in
            // the target zone.
            if (zoneCondition >= 0 && zoneCondition == PlayerController.zonesPassed)
            {
                currencyInZone++;
            }
        }

        int currentValue = getProgress();

        // valueXcalculated is a float, so this is a real fraction: 30 of 40 gives 0.75. A target
        // of 0 gives infinity, or NaN for 0 of 0.
        progress = currentValue / valueXcalculated;
        if (zoneCondition >= 0)
        {
            // Any zone other than zoneCondition, whether before it or after it, marks the
            // challenge failed and reports no completion.
            if (zoneCondition < PlayerController.zonesPassed || zoneCondition > PlayerController.zonesPassed)
            {
                challengeState = -1;
                return false;
            }
        }

        if (bEndRun)
        {
            return checkValues(currentValue);
        }
        else
        {

            // The revive state is refreshed on every in-run event; only above and total targets
            // can complete while running.
            checkValuesForRevive(currentValue);

            return checkValuesWhileRun(currentValue);
        }
    }

    bool pointUpEvent(bool bEndRun)
    {

        if (!bEndRun)
        {
            if (zoneCondition >= 0 && zoneCondition == PlayerController.zonesPassed)
            {
                pointsInZone++;
            }
        }


        int currentValue = getProgress();
        // During a run, a total score challenge adds the running score: 200 gained since the
        // baseline plus a score of 50 gives 250. This is skipped at run end and under a zone
        // condition.
        if (zoneCondition == -1 && !bEndRun && valueType.Equals("total"))
        {
            currentValue += PlayerController.score;
        }
        progress = currentValue / valueXcalculated;

        // Collecting any currency in this run fails a dontCollectCurrency challenge.
        if (condition.Equals("dontCollectCurrency") && StatisticsData.currencyBuff > 0)
        {
            challengeState = -1;
            return false;
        }
        if (zoneCondition >= 0)
        {
            if (zoneCondition < PlayerController.zonesPassed || zoneCondition > PlayerController.zonesPassed)
            {
                challengeState = -1;
                return false;
            }
        }

        if (bEndRun)
        {
            return checkValues(currentValue);
        }
        else
        {
            checkValuesForRevive(currentValue);
            return checkValuesWhileRun(currentValue);
        }
    }

    bool barrelRollEvent(bool bEndRun)
    {

        if (!bEndRun)
        {
            if (zoneCondition >= 0 && zoneCondition == PlayerController.zonesPassed)
            {
                barrelRollsInZone++;
            }
        }


        int currentValue = getProgress();
           
        progress = currentValue / valueXcalculated;

        if (condition.Equals("dontCollectCurrency") && StatisticsData.currencyBuff > 0)
        {
            challengeState = -1;
            return false;
        }
        if (zoneCondition >= 0)
        {
            if (zoneCondition < PlayerController.zonesPassed || zoneCondition > PlayerController.zonesPassed)
            {
                challengeState = -1; 
                return false;
            }
        }

        if (bEndRun)
        {
            return checkValues(currentValue);
        }
        else
        {
            checkValuesForRevive(currentValue);
            return checkValuesWhileRun(currentValue);
        }

    }

    bool zonePassedEvent(bool bEndRun)
    {
        // There is no zone counter here: zone challenges read zonesPassed or the total directly.
        int currentValue = getProgress();
        progress = currentValue / valueXcalculated;
        if (condition.Equals("dontCollectCurrency") && StatisticsData.currencyBuff > 0)
        {
            challengeState = -1;
            return false;
        }

        if (bEndRun)
        {
            return checkValues(currentValue);
        }
        else
        {
            checkValuesForRevive(currentValue);

            return checkValuesWhileRun(currentValue);
        }
    }

    bool runsEvent()
    {
        // Called only at run end, through endRunEvent.
        int currentValue = StatisticsData.totalRuns - savedTotalRuns;
        progress = currentValue / valueXcalculated;

        return checkValues(currentValue);
    }

    public void shipBought()
    {
        if (isBuyCharacterChallenge())
        {
           
        }
    }

    bool winSphereEvent()
    {
        return shipBuyed;
    }

    bool endRunEvent()
    {
        bool bRaecieveReward = false;

        // Re-evaluates the objective under end-of-run rules; an objective with no case never
        // completes.
        switch (objective)
        {
            case "barrelRoll":
                bRaecieveReward = barrelRollEvent(true);
                break;

            case "zone":
                bRaecieveReward = zonePassedEvent(true);
                break;

            case "currency":
                bRaecieveReward = coinUpEvent(true);
                break;

            case "score":
                bRaecieveReward = pointUpEvent(true);
                break;

            case "run":
                bRaecieveReward = runsEvent();
                break;

            case "buyCharacter":
                bRaecieveReward = winSphereEvent();
                if (bRaecieveReward)
                {
                    // Totals are rebased and the flag cleared, so the purchase is not counted
                    // again.
                    saveTotals();
                    shipBuyed = false;
                }
                break;
            default:
                break;
        }



        return bRaecieveReward;
    }

    bool checkValues(int comparedValue)
    {
        bool returnValue = false;

        // Targets are rounded before comparison, and any other valueType never completes.
        switch (valueType)
        {
            case "exact":
                // valueXcalculated 9.6 needs exactly 10.
                returnValue = comparedValue == Mathf.RoundToInt(valueXcalculated);
                break;
            case "between":
                // Inclusive at both ends: X 5 and Y 8 accept 5 through 8.
                returnValue = (Mathf.RoundToInt(valueXcalculated) <= comparedValue && comparedValue <= Mathf.RoundToInt(valueYcalculated));
                break;
            case "total":
            case "above":
                returnValue = comparedValue >= Mathf.RoundToInt(valueXcalculated);
                break;
        }
        return returnValue;
    }

    bool checkValuesWhileRun(int comparedValue)
    {
        bool returnValue = false;

        // Only open-ended targets can complete mid-run; exact and between wait for run end.
        switch (valueType)
        {
            case "total":
            case "above":
                returnValue = comparedValue >= Mathf.RoundToInt(valueXcalculated);
                break;
        }
        return returnValue;
    }

    void checkValuesForRevive(int comparedValue)
    {
        switch (valueType)
        {
            // Overshooting an exact target fails it (-1); staying below it keeps it open (0).
            case "exact":
                if (comparedValue == Mathf.RoundToInt(valueXcalculated))
                    challengeState = 1;
                else if (comparedValue > Mathf.RoundToInt(valueXcalculated))
                    challengeState = -1;
                else if (comparedValue < Mathf.RoundToInt(valueXcalculated))
                    challengeState = 0;
                break;
            case "between":
                if ((Mathf.RoundToInt(valueXcalculated) <= comparedValue && comparedValue <= Mathf.RoundToInt(valueYcalculated)))
                    challengeState = 1;
                else if (comparedValue > Mathf.RoundToInt(valueYcalculated))
                    challengeState = -1;
                else if (comparedValue < Mathf.RoundToInt(valueXcalculated))
                    challengeState = 0;
                break;
            case "total":
            case "above":
                if (comparedValue >= Mathf.RoundToInt(valueXcalculated))
                    challengeState = 1;
                else
                    challengeState = 0;
                break;
        }
        // The fraction used by the progressPercent revive rule; it is computed even when valueType
        // matched no case.
        progressPreview = comparedValue / valueXcalculated;

    }

    public bool checkIfRevivePossible()
    {
        // The zone rule first refreshes challengeState from the current value; the other rules use
        // the state left by the last event.
        if(reviveCondition.Equals("progressZone")){
            checkValuesForRevive(getProgress());
        }
        // A revive is possible only while the challenge is open (state 0) and one rule holds.
        // progressPercent needs a preview of at least 0.7 and below 1. progressRun needs at most
        // half the runs left but at least one; valueRuns 5 allows it with 2 or 1 runs left.
        // progressZone needs the player in the condition zone.
        if (challengeState == 0 && (
            (reviveCondition.Equals("progressPercent")  && (progressPreview >= 0.7f) && (progressPreview < 1)) ||
            (reviveCondition.Equals("progressRun")      && (valueRuns - runsIterator <= Mathf.FloorToInt(valueRuns * 0.5f))  && (valueRuns - runsIterator > 0)) ||
              (reviveCondition.Equals("progressZone")   && (zoneCondition == PlayerController.zonesPassed))
                                    ))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Snapshots the current totals as baselines and persists them, which zeroes every total-type
    /// measurement.
    /// </summary>
    void saveTotals()
    {
        savedTotalCurrency = StatisticsData.totalCurrency;
        savedtotalBarrelRolls = StatisticsData.totalBarrelRolls;
        savedtotalZonePassed = StatisticsData.totalZonesPassed;
        savedTotalRuns = StatisticsData.totalRuns;
        savedtotalScore = StatisticsData.totalScore;

        ES2.Save(savedTotalCurrency, "savedTotalCurrency");
        ES2.Save(savedtotalBarrelRolls, "savedtotalBarrelRolls");
        ES2.Save(savedtotalZonePassed, "savedtotalZonePassed");
        ES2.Save(savedTotalRuns, "savedTotalRuns");
        ES2.Save(savedtotalScore, "savedtotalScore");
    }

    public void refreshData(object newChall)
    {

        // Matches exact types only; any other object leaves these fields unchanged, although the
        // text, the flags and the save below still run.
        if (newChall.GetType() == typeof(Challenge))
        {
            Challenge chall = newChall as Challenge;

                valueXcalculated = chall.valueXcalculated;
                valueYcalculated = chall.valueYcalculated;
                objective = chall.objective;

                // valueRuns is a float in Challenge; the cast truncates, so 2.7 becomes 2.
                valueRuns = (int)chall.valueRuns;
                valueType = chall.valueType;
                continuousRuns = chall.continuousRuns;
                revive = chall.revive;
                dontReward = chall.dontReward;
                // Null conditions become none, so the Equals calls in the event methods always
                // have a string.
                condition = (chall.condition) ?? "none";
                reviveCondition = chall.reviveCondition;

                // Plain challenges never carry a zone condition.
                zoneCondition = -1;
        }
        else if (newChall.GetType() == typeof(EndlessChallenge))
        {
            EndlessChallenge chall = newChall as EndlessChallenge;
            int index = chall.id;

            valueXcalculated = chall.valueXcalculated;
            valueYcalculated = chall.valueYcalculated;
            objective = chall.objective;

            // Endless challenges hold a runs value per id.
            valueRuns = chall.valueRuns[index];


            valueType = chall.valueType;
            continuousRuns = chall.continuousRuns;
            dontReward = chall.dontReward;

            revive = chall.revive;
            condition = (chall.condition) ?? "none";
            reviveCondition = chall.reviveCondition;

            zoneCondition = chall.zoneConditionCalculated;
        }

        challengeText = ChallengesManager.getChallenge();

        // bInOneRun marks a challenge that is decided within one run: valueRuns of 1 and not
        // total.
        if (valueRuns == 1 && valueType != "total")
        {
            bInOneRun = true;
        }
        else
        {
            bInOneRun = false;
        }

        // Persisted so init can restore this challenge after a restart.
        saveChallengeData();

        if (CharactersHolder.instance)
        {
            int charPrice = CharactersHolder.instance.getCharacterPrice();
            // A buy-character challenge tops the currency up to the character's price: 320 against
            // a price of 500 adds 180.
            if (isBuyCharacterChallenge() && StatisticsData.getCurrency() < charPrice)
            {
                StatisticsData.increaseCurrency(charPrice - StatisticsData.getCurrency());
                StatisticsData.save();
            }
        }
    }

    /// <summary>
    /// Save data for game saves
    /// </summary>
    void saveChallengeData()
    {

        ES2.Save(challengeText, "challengeText");
        ES2.Save(valueXcalculated, "valueXcalculated");
        ES2.Save(valueYcalculated, "valueYcalculated");
        ES2.Save(objective, "objective");
        ES2.Save(valueRuns, "valueRuns");
        ES2.Save(valueType, "valueType");
        ES2.Save(continuousRuns, "continuousRuns");
        ES2.Save(revive, "revive");
        ES2.Save((condition) ?? "none", "condition");
        ES2.Save(reviveCondition, "reviveCondition");
        ES2.Save(bInOneRun, "bInOneRun");
        ES2.Save(zoneCondition, "zoneCondition");
        ES2.Save(dontReward, "dontReward");
    }

    /// <summary>
    /// Load data from game saves
    /// </summary>
    void loadChallengeData()
    {

        // Reads the same keys saveChallengeData writes, expecting all of them to exist; init
        // checks for them through valueXcalculated.
        challengeText = ES2.Load<string>("challengeText");
        valueXcalculated = ES2.Load<float>("valueXcalculated");
        valueYcalculated = ES2.Load<float>("valueYcalculated");
        objective = ES2.Load<string>("objective");
        valueRuns = ES2.Load<int>("valueRuns");
        valueType = ES2.Load<string>("valueType");
        continuousRuns = ES2.Load<bool>("continuousRuns");
        revive = ES2.Load<bool>("revive");
        condition = ES2.Load<string>("condition");
        reviveCondition = ES2.Load<string>("reviveCondition");
        bInOneRun = ES2.Load<bool>("bInOneRun");
        zoneCondition = ES2.Load<int>("zoneCondition");
        dontReward = ES2.Load<bool>("dontReward");

    }

    void printData()
    {
    }


    void init()
    {

        // valueXcalculated stands for the whole saved challenge set, since saveChallengeData
        // writes all of those keys together.
        if (ES2.Exists("valueXcalculated"))
        {
            loadChallengeData();
        }
        else
        {
            refreshData(ChallengesManager.getChallengeObject());
        }
    }

    public int getRunsLeft()
    {
        return (valueRuns - runsIterator);
    }

    public void resetOneRunChallenge()
    {
        // A single-run, non-total challenge restarts its bar from zero each run.
        if (valueRuns == 1 && !isTotal())
        {
            progress = 0;
            progressPreview = 0;
            ES2.Save(progress, "progress");
        }

    }

    public bool isBuyCharacterChallenge ()
    {
        return objective.Equals("buyCharacter");
    }

    public void ifShouldShowTopBar()
    {
        // Unlocks progress and marks the ship bought, so the EndRun check completes the challenge
        // through winSphereEvent before the pop-up and panel show it.
        if (isBuyCharacterChallenge())
        {
            bUnlockProgress = true;
            shipBuyed = true;
            checkProgress(progressType.EndRun);
            GameplayCanvasController.instance.enablePopUp(true, true);
            ChallengePanel.instance.setValues();
        }
    }

    /// <summary>
    /// Starts unlocked. It is cleared after each counted run step or completion and set again by
    /// ifShouldShowTopBar.
    /// </summary>
    public static bool bUnlockProgress = true;
}
