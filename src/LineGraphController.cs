/*
 * Plots the score history as a line with dots. Runs are averaged into groups, each group becomes
 * one point, and points are scaled so the highest group average fills the graph height. The
 * average line uses the same scale. Both calculation methods set topScore and the highest label,
 * so they run before avgLine is placed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class LineGraphController : MonoBehaviour {

	public RectTransform avgLine;
	public Text avgText;

	Vector2[] points;

	UILineRenderer lineRend;

	DotsSpawn dotsRend;

	Vector2 size;

    bool bSwitch;

    public Text highest;

    /// <summary>
    /// topScore is reset on each enable and raised by the calculation to the largest group average.
    /// </summary>
    private float topScore;

    public int minimalRuns = 2;

	void OnEnable(){
        lineRend = GetComponentInChildren<UILineRenderer> ();
        size = lineRend.GetComponent<RectTransform>().sizeDelta;

        dotsRend = GetComponentInChildren<DotsSpawn> ();
        topScore = 0;

		// The clamp yields 10 unless minimalRuns is larger. Reaching that count uses the fixed
		// ten-point layout; fewer runs give one point per run, and no history gives no points.
		if(StatisticsData.scoreHistory.Count >= Mathf.Clamp(10,minimalRuns,float.PositiveInfinity)) {
            points = calculateLines();
			lineRend.Points = points;
			dotsRend.setPoints (points);

            // topScore is 0 with no history or all-zero scores; the line then stays at the bottom.
            avgLine.anchoredPosition = Vector2.up * (topScore > 0 ? StatisticsData.averageScore/topScore * size.y : 0f);
			avgText.text = StatisticsData.averageScore.ToString(".0");
		}else{
			points = calculateLines(StatisticsData.scoreHistory.Count);
			lineRend.Points = points;
			dotsRend.setPoints (points);
			avgLine.anchoredPosition = Vector2.up * (topScore > 0 ? StatisticsData.averageScore/topScore * size.y : 0f);
			avgText.text = StatisticsData.averageScore.ToString(".0");

		}
	}

    /// <summary>
    /// Splits the history into ten equal, possibly fractional groups of groupCount runs. divider
    /// carries the fractional offset, so a run straddling a boundary is split between two groups.
    /// For example, 15 runs give groupCount 1.5: group 0 is (run0 + half of run1) / 1.5, group 1 is
    /// (half of run1 + run2) / 1.5, and group 2 starts at run3.
    /// </summary>
    Vector2[] calculateLines()
    {

        List<Vector2> list = new List<Vector2>();

        // Ten points across the width leave nine gaps.
        float distance = size.x / 9f;

        float groupCount = StatisticsData.scoreHistory.Count / 10f;

        int upperLimit = Mathf.CeilToInt(StatisticsData.scoreHistory.Count / 10f);
        int lowerLimit = Mathf.FloorToInt(StatisticsData.scoreHistory.Count / 10f);

        float divider = 0;

        for (int i = 0; i < 10; i++)
        {
            int index = i * lowerLimit + Mathf.FloorToInt(divider);

            float tempRunSum = StatisticsData.scoreHistory[index] * (1 - (divider - Mathf.Floor(divider)));
            // Whole runs up to the partial run at the group's end, run floor((i + 1) * groupCount).
            for (int j = 1; j < lowerLimit + Mathf.FloorToInt(divider + (groupCount - Mathf.Floor(groupCount))) - Mathf.FloorToInt(divider); j++)
            {
                tempRunSum += StatisticsData.scoreHistory[index + j];
            }

            divider += groupCount - Mathf.Floor(groupCount);

            // The bounds check drops a partial run that would lie past the end of the history.
            if (StatisticsData.scoreHistory.Count > i * lowerLimit + lowerLimit + Mathf.FloorToInt(divider))
            {
                tempRunSum += StatisticsData.scoreHistory[i * lowerLimit + lowerLimit + Mathf.FloorToInt(divider)] * (divider - Mathf.Floor(divider));
            }

            // Dividing by groupCount turns each group sum into a per-run average.
            tempRunSum /= groupCount;
                

            if (topScore < tempRunSum)
            {
                topScore = tempRunSum;
            }

            list.Add(new Vector2(i * distance, tempRunSum));
        }

        for (int i = 0; i < 10; i++)
        {
            // A second pass scales each point to pixels; with topScore 0, every point sits at
            // height 0.
            list[i] = new Vector2(list[i].x, topScore > 0 ? list[i].y / topScore * size.y : 0f);
        }

        highest.text = topScore.ToString("0.0");

        return list.ToArray();

    }

    /// <summary>
    /// Uses the same grouping for lineAmount points. OnEnable passes the run count itself, so
    /// groupCount is 1, divider stays 0 and each point is one run's score. For example, 4 runs give
    /// points at x 0, w/3, 2w/3 and w.
    /// </summary>
    Vector2[] calculateLines(int lineAmount)
    {

        List<Vector2> list = new List<Vector2>();

        // One run gives lineAmount 1; its one point stands at x 0.
        float distance = size.x / Mathf.Max(lineAmount-1, 1);

        float groupCount = StatisticsData.scoreHistory.Count / (float)lineAmount;

        int upperLimit = Mathf.CeilToInt(StatisticsData.scoreHistory.Count / (float)lineAmount);
        int lowerLimit = Mathf.FloorToInt(StatisticsData.scoreHistory.Count / (float)lineAmount);

        float divider = 0;

        for (int i = 0; i < lineAmount; i++)
        {
            int index = i * lowerLimit + Mathf.FloorToInt(divider);

            float tempRunSum = StatisticsData.scoreHistory[index] * (1 - (divider - Mathf.Floor(divider)));
            for (int j = 1; j < lowerLimit; j++)
            {
                tempRunSum += StatisticsData.scoreHistory[index + j];
            }

            divider += groupCount - Mathf.Floor(groupCount);

            if (StatisticsData.scoreHistory.Count > i * lowerLimit + upperLimit + Mathf.FloorToInt(divider))
            {
                tempRunSum += StatisticsData.scoreHistory[i * lowerLimit + upperLimit + Mathf.FloorToInt(divider)] * (divider - Mathf.Floor(divider));
            }

            tempRunSum /= groupCount;


            if (topScore < tempRunSum)
            {
                topScore = tempRunSum;
            }

            list.Add(new Vector2(i * distance, tempRunSum));
        }

        for (int i = 0; i < lineAmount; i++)
        {
            list[i] = new Vector2(list[i].x, topScore > 0 ? list[i].y / topScore * size.y : 0f);
        }

        highest.text = topScore.ToString("0.0");

        return list.ToArray();

    }
}
