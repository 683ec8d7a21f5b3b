using UnityEngine;

/// <summary>
/// Handles the nice average score graph.
/// Show it when we got the required runs amount. Sets it inactive otherwise.
/// </summary>
public class StatsScreen : MonoBehaviour {

    public GameObject averageScoreGraph;
    public int minimalRunsAmountForAverageScoreGraph;

    void OnEnable()
    {
        // Runs are counted from scoreHistory; with a minimum of 0 the graph always shows.
        averageScoreGraph.SetActive(StatisticsData.scoreHistory.Count >= minimalRunsAmountForAverageScoreGraph);
    }
}
