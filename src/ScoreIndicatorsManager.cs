/*
 * Places markers along the track for the player's highscore, today's best and average score, each
 * set one point past the stored value. init destroys old markers and rebuilds the list from
 * StatisticsData. It skips values of 10 or less and values within 5 of an earlier choice, sorts
 * the rest ascending and spawns one prefab per entry. Awake publishes the static instance,
 * checkScore tells callers whether a score lands on a milestone, and recolorIndicators forwards to
 * every marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreIndicatorsManager : MonoBehaviour
{
    public GameObject prefab;

    public Text scoreIndicatorText;

    public struct scoreIndicator
    {
        public string name;
        public int score;

        public scoreIndicator(string _name, int _score)
        {
            name = _name;
            score = _score;
        }
    }

    public static ScoreIndicatorsManager instance;

    public List<scoreIndicator> scores = new List<scoreIndicator>();

    public int offsetToScore = 1;

    void Awake()
    {
        instance = this;
    }

    public void init()
    {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in transform)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(child => Destroy(child));

        scores.Clear();

        // With no history there is nothing to mark, so the component disables itself and leaves
        // scores empty.
        if (GameManager.bFirstLaunch || StatisticsData.topTenScores.Count == 0)
        {
            this.enabled = false;
            return;
        }

        // Order sets priority, because checkIfCanAdd compares against entries already added: top
        // 100 is stored as 101, so a today's best of 97 is rejected (|101 - 97| = 4).
        if (checkIfCanAdd(StatisticsData.topTenScores[0]))
            scores.Add(new scoreIndicator(I2.Loc.ScriptLocalization.new_highscore_, StatisticsData.topTenScores[0] + 1));

        if (checkIfCanAdd(StatisticsData.todaysTopScore))
            scores.Add(new scoreIndicator(I2.Loc.ScriptLocalization.today_s_best_, StatisticsData.todaysTopScore + 1));

        if (checkIfCanAdd(Mathf.RoundToInt(StatisticsData.averageScore)))
            scores.Add(new scoreIndicator(I2.Loc.ScriptLocalization.above_average_, Mathf.RoundToInt(StatisticsData.averageScore) + 1));

        scores.Sort(sortIndicators);

        int i, j = scores.Count;
        for (i = 0; i < j; i++)
        {
            GameObject marker = Instantiate(prefab, transform);
            // The marker sits along local back: score 50, offset 1 and scoreInterval 2 give z =
            // -(51 * 2) = -102.
            marker.transform.localPosition = Vector3.back * (scores[i].score + offsetToScore) * PlayerController.instance.scoreInterval;
            marker.transform.localEulerAngles = Vector3.zero;
            marker.GetComponent<ScoreIndicatorController>().indicatorText = scores[i].name;
            marker.GetComponent<ScoreIndicatorController>().targetText = scoreIndicatorText;
        }
    }

    bool checkIfCanAdd(int val)
    {
        // Milestones at 10 or below are never shown.
        if (val <= 10) return false;

        int i, j = scores.Count;
        for (i = 0; i < j; i++)
        {
            if (Mathf.Abs(scores[i].score - val) <= 5)
                return false;
        }

        return true;
    }

    public bool checkScore(int val)
    {
        int i, j = scores.Count;
        for (i = 0; i < j; i++)
        {
            if (scores[i].score == val)
                return true;
        }
        return false;
    }

    static int sortIndicators(scoreIndicator x, scoreIndicator y)
    {
        // Ascending order, so the nearest milestone comes first.
        return x.score.CompareTo(y.score);
    }

    public void recolorIndicators()
    {
        ScoreIndicatorController[] indicators = GetComponentsInChildren<ScoreIndicatorController>();
        for (int i = 0; i < indicators.Length; i++)
        {
            indicators[i].recolor();
        }
    }
}
