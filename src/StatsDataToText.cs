/*
 * Mirrors one StatisticsData value, chosen by the data field, into the Text on the same object.
 * Start caches the Text and Update rewrites it every frame, so changes show without any event.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets text from StatisticsData file.
/// </summary>
public class StatsDataToText : MonoBehaviour
{
    private UnityEngine.UI.Text textComponent;
    /// <summary>
    /// This enum value is picked in the inspector; a value with no case leaves the text unchanged.
    /// </summary>
    public StatData data;
	void Start () 
    {
        textComponent = GetComponent<Text>();
	}
	
	void Update () 
    {
#region set stat values
        switch (data)
	    {
            case StatData.averageScore:
                // F1 keeps one decimal, so an average of 12.345 shows as 12.3.
                textComponent.text = StatisticsData.averageScore.ToString("F1");
                break;
            case StatData.bestScore:
                // The first entry of topTenScores is taken as the best score; an empty list shows
                // 0 instead of being indexed.
                if (StatisticsData.topTenScores.Count > 0)
                {
                    textComponent.text = (StatisticsData.topTenScores[0]).ToString ();
                }
                else
                {
                    textComponent.text = "0";
                }
                break;
            case StatData.runs:
                textComponent.text = (StatisticsData.totalRuns).ToString ();
                break;
            case StatData.totalCurrency:
                textComponent.text = (StatisticsData.totalCurrency).ToString();
                break;
            case StatData.totalBarrelRolls:
                textComponent.text = (StatisticsData.totalBarrelRolls).ToString();
                break;
            case StatData.totalScore:
                textComponent.text = (StatisticsData.totalScore).ToString();
                break;
	    }
        #endregion
	}

    public enum StatData
    {
        runs,
        totalScore ,
        bestScore,
        averageScore,
        totalCurrency,
        totalBarrelRolls
    }
}
