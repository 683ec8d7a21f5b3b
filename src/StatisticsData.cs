/*
 * Keeps player statistics in static fields that survive scene loads and are persisted with ES2.
 * Awake either loads the per-key lists and a packed statData array or, when no save exists, seeds
 * currency from startGemsAmount and saves at once. addScore folds one run into the running
 * average, today's totals and a descending top-ten list, then calls addCurrency, save and the high
 * score report. addBarrelRolls and addZonePassed keep their own top-ten lists the same way. A
 * "today" window that ends at the next local midnight resets the daily totals once it has passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StatisticsData : MonoBehaviour
{
    /// <summary>
    /// Private; read through getCurrency and changed only by the increase and decrease methods or
    /// by loading.
    /// </summary>
    static int currency = 0;
    public static int totalScore = 0;
    /// <summary>
    /// Used only when no save exists, as the starting currency.
    /// </summary>
    public int startGemsAmount;

    public static float averageScore = 0f;
    public static int averageTopScore = 0;
    
    public static int todaysTopScore = 0;
    public static int todaysTotalScore = 0;
    public static int totalCurrency = 0;
    public static float averageCurrency = 0f;
    public static float averageTopCurrency = 0f;
    public static int totalBarrelRolls = 0;
    public static int totalZonesPassed = 0;
    public static float averageBarrelRolls = 0f;
    public static float averageZonePassed = 0f;
    public static float averageTopBarrelRolls = 0f;
    public static float averageTopZonePassed = 0f;
    public static int totalRuns = 0;
    public static int lastRunScore = 0;
    public static int experience = 0;
    public static int rank = 1;
    public static int topZonePassed = 0;

    public static List<int> topTenScores = new List<int>();
    public static List<int> topTenBarrelRolls = new List<int>();
    public static List<int> topTenZonesPassed = new List<int>();
    public static List<int> topTenCurrencyScored = new List<int>();
    public static List<int> scoreHistory = new List<int>();

    public static DateTime todayScoreRemainingTime;
    public static int currencyBuff = 0;
    public static bool bNewHighscore = false;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The topTenScores key stands for the whole save; the other keys are loaded without their
        // own check.
        if (ES2.Exists("topTenScores"))
        {
            int[] arr = ES2.LoadArray<int>("topTenScores");
            topTenScores = arr.ToList();
            arr = ES2.LoadArray<int>("scoreHistory");
            scoreHistory = arr.ToList();
            arr = ES2.LoadArray<int>("topTenCurrencyScored");
            topTenCurrencyScored = arr.ToList();
            arr = ES2.LoadArray<int>("topTenBarrelRolls");
            topTenBarrelRolls = arr.ToList();
            arr = ES2.LoadArray<int>("topTenZonesPassed");
            topTenZonesPassed = arr.ToList();

            // Index order must match the list built in save(); averages are stored as hundredths,
            // so 1234 loads as 12.34.
            arr = ES2.LoadArray<int>("statData");
            currency = arr[0];
            totalScore = arr[1];
            averageScore = arr[2] / 100f;
            averageTopScore = arr[3];
            todaysTopScore = arr[4];
            todaysTotalScore = arr[5];
            totalCurrency = arr[6];
            averageCurrency = arr[7] / 100f;
            averageTopCurrency = arr[8] / 100f;
            totalBarrelRolls = arr[9];
            averageBarrelRolls = arr[10] / 100f;
            averageTopBarrelRolls = arr[11] / 100f;
            totalRuns = arr[12];
            lastRunScore = arr[13];
            experience = arr[14];
            rank = arr[15];
            totalZonesPassed = arr[16];
            averageZonePassed = arr[17] / 100f;
            averageTopZonePassed = arr[18] / 100f;
            topZonePassed = arr[19];
            todayScoreRemainingTime = new DateTime(ES2.Load<long>("RemainingDate"));
            // When the saved deadline has passed, today's values reset and the deadline moves to
            // the coming midnight.
            if (todayScoreRemainingTime.CompareTo(DateTime.Now) < 0)
            {
                todayScoreRemainingTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                todayScoreRemainingTime = todayScoreRemainingTime.AddDays(1);

                todaysTopScore = 0;
                todaysTotalScore = 0;
            }
        }
        else
        {
            currency = startGemsAmount;
            todayScoreRemainingTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            todayScoreRemainingTime = todayScoreRemainingTime.AddDays(1);
            save();
        }
    }

    public static void addScore(int score)
    {
        // Expects totalRuns to already count this run: an average of 10 over 3 runs plus a score
        // of 22 with totalRuns = 4 gives (10 * 3 + 22) / 4 = 13.
        averageScore = ((averageScore * (totalRuns - 1)) + score) / totalRuns;
        AddExperience.addToList(new Vector2(score, 0f));
        totalScore += score;
        lastRunScore = score;

        addCurrency();

        scoreHistory.Add(score);

        // Same rollover as in Awake; the first run of a new day becomes both today's best and
        // today's total.
        if (todayScoreRemainingTime.CompareTo(DateTime.Now) < 0)
        {
            todayScoreRemainingTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            todayScoreRemainingTime = todayScoreRemainingTime.AddDays(1);

            todaysTopScore = score;
            todaysTotalScore = score;
        }
        else
        {
            if (todaysTopScore < score)
            {
                todaysTopScore = score;
            }
            todaysTotalScore += score;
        }

        // topTenScores stays in descending order, capped at 10. A score enters if the list has
        // fewer than 10 entries or it beats the current lowest entry.
        if (topTenScores.Count > 0)
        {
            if (topTenScores.Count < 10 || score > topTenScores[topTenScores.Count - 1])
            {
                // Only a strictly higher score than the current first entry counts as a new
                // highscore; a tie does not.
                if (score > topTenScores[0])
                {
                    bNewHighscore = true;
                }
                else
                {
                    bNewHighscore = false;
                }
                topTenScores.Add(score);
                topTenScores.Sort();
                topTenScores.Reverse();
                if (topTenScores.Count > 10)
                {
                    topTenScores.RemoveAt(topTenScores.Count - 1);
                }

                int sum = 0;
                foreach (int i in topTenScores)
                {
                    sum += i;
                }
                // Integer division truncates: a sum of 95 over 10 entries gives 9.
                averageTopScore = sum / topTenScores.Count;
            }
            else
            {
                bNewHighscore = false;
            }
        }
        else
        {
            // The very first recorded score is not flagged as a new highscore.
            bNewHighscore = false;
            topTenScores.Add(score);
            topTenScores.Sort();
            topTenScores.Reverse();
            averageTopScore = score;
        }
        save();
        // Reported only after the statistics are saved.
        GameCenterController.instance.reportHighScore(score);
    }

    public static void addCurrency()
    {
        if (topTenCurrencyScored.Count > 0)
        {
            // Unlike topTenScores there is no entry test: the value is always added and sorted,
            // and if it ranks eleventh the trim removes it again.
            topTenCurrencyScored.Add(currencyBuff);
            topTenCurrencyScored.Sort();
            topTenCurrencyScored.Reverse();
            if (topTenCurrencyScored.Count > 10)
            {
                topTenCurrencyScored.RemoveAt(topTenCurrencyScored.Count - 1);
            }

            int sum = 0;
            foreach (int i in topTenCurrencyScored)
            {
                sum += i;
            }
            averageTopCurrency = (float)sum / topTenCurrencyScored.Count;
            // The overall average comes from the running total and the run count, not from the
            // list.
            averageCurrency = (float)totalCurrency / totalRuns;
        }
        else
        {
            topTenCurrencyScored.Add(currencyBuff);
            // The first recorded run sets both averages to its own value.
            averageCurrency = currencyBuff;
            averageTopCurrency = currencyBuff;
        }
    }

    public static void addBarrelRolls(int barrelRollsPerRun)
    {
        if (topTenBarrelRolls.Count > 0)
        {
            // Same add, sort descending, trim to 10 and average pattern as addCurrency.
            topTenBarrelRolls.Add(barrelRollsPerRun);
            topTenBarrelRolls.Sort();
            topTenBarrelRolls.Reverse();
            if (topTenBarrelRolls.Count > 10)
            {
                topTenBarrelRolls.RemoveAt(topTenBarrelRolls.Count - 1);
            }

            int sum = 0;
            foreach (int i in topTenBarrelRolls)
            {
                sum += i;
            }
            averageTopBarrelRolls = (float)sum / topTenBarrelRolls.Count;
            averageBarrelRolls = (float)totalBarrelRolls / totalRuns;
        }
        else
        {
            topTenBarrelRolls.Add(barrelRollsPerRun);
            averageBarrelRolls = barrelRollsPerRun;
            averageTopBarrelRolls = barrelRollsPerRun;
        }
    }

    public static void addZonePassed(int zonesPassedPerRun)
    {
        // The best value is kept apart from the list, so it survives even if the list is trimmed.
        if (zonesPassedPerRun > topZonePassed)
        {
            topZonePassed = zonesPassedPerRun;
        }

        if (topTenZonesPassed.Count > 0)
        {
            topTenZonesPassed.Add(zonesPassedPerRun);
            topTenZonesPassed.Sort();
            topTenZonesPassed.Reverse();
            if (topTenZonesPassed.Count > 10)
            {
                topTenZonesPassed.RemoveAt(topTenZonesPassed.Count - 1);
            }

            int sum = 0;
            foreach (int i in topTenZonesPassed)
            {
                sum += i;
            }
            averageTopZonePassed = (float)sum / topTenZonesPassed.Count;
            // Divides by totalRuns, so the run should already be counted, as in addScore.
            averageZonePassed = (float)totalZonesPassed / totalRuns;
        }
        else
        {
            topTenZonesPassed.Add(zonesPassedPerRun);
            averageZonePassed = zonesPassedPerRun;
            averageTopZonePassed = zonesPassedPerRun;
        }
    }

    public static void printAll()
    {

    }

    public static void save()
    {
        // Each list is saved under the same key that Awake loads.
        ES2.Save(topTenScores.ToArray(), "topTenScores");
        ES2.Save(scoreHistory.ToArray(), "scoreHistory");
        ES2.Save(topTenBarrelRolls.ToArray(), "topTenBarrelRolls");
        ES2.Save(topTenZonesPassed.ToArray(), "topTenZonesPassed");
        ES2.Save(topTenCurrencyScored.ToArray(), "topTenCurrencyScored");

        List<int> statData = new List<int>();
        statData.Add(currency);
        statData.Add(totalScore);
        // The cast truncates, so an average of 12.345 is stored as 1234 and reloads as 12.34.
        statData.Add((int)(averageScore * 100));
        statData.Add(averageTopScore);
        statData.Add(todaysTopScore);
        statData.Add(todaysTotalScore);
        statData.Add(totalCurrency);
        statData.Add((int)(averageCurrency * 100));
        statData.Add((int)(averageTopCurrency * 100));
        statData.Add(totalBarrelRolls);
        statData.Add((int)(averageBarrelRolls * 100));
        statData.Add((int)(averageTopBarrelRolls * 100));
        statData.Add(totalRuns);
        statData.Add(lastRunScore);
        statData.Add(experience);
        statData.Add(rank);
        statData.Add(totalZonesPassed);
        statData.Add((int)(averageZonePassed * 100));
        statData.Add((int)(averageTopZonePassed * 100));
        statData.Add(topZonePassed);
        ES2.Save(statData.ToArray(), "statData");

        // The deadline is stored as ticks and rebuilt in Awake with new DateTime(ticks).
        ES2.Save(todayScoreRemainingTime.Ticks, "RemainingDate");
    }

    public static void deacreaseCurrency(int amount, GameAnalyticsManager.GemsChangeEvent eventName, string itemID)
    {
        // Refreshes the gem display and reports the change as a sink; the new balance is persisted
        // only by the next save().
        currency -= amount;
        TopBar.instance.refreshGems();
        GameAnalyticsManager.instance.reportGemsChange(amount, GameAnalyticsSDK.GAResourceFlowType.Sink, eventName, itemID);
    }

    public static void increaseCurrency(int amount, GameAnalyticsManager.GemsChangeEvent eventName, string itemID)
    {
        currency += amount;
        // Reports the change as a source but does not refresh the gem display.
        GameAnalyticsManager.instance.reportGemsChange(amount, GameAnalyticsSDK.GAResourceFlowType.Source, eventName, itemID);
    }

    public static void increaseCurrency(int amount)
    {
        // Changes the balance without any analytics report or display refresh.
        currency += amount;
    }

    public static int getCurrency()
    {
        return currency;
    }
}
