/*
 * Each time it is enabled, fills a Text label with an unlocked/total count for the stat chosen in
 * the inspector. It writes nothing when GameMenu has no live instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetStatValues : MonoBehaviour
{
    Text textVal;

    public pieChartStats stat;

    private void OnEnable()
    {
        if (!GameMenu.instance)
            return;

        textVal = GetComponent<Text>();

        switch (stat)
        {
            case pieChartStats.trails:
                textVal.text = TrailSystem.instance.unlockedTrails + "/" + TrailSystem.instance.trailsGroup.list.Count;
                break;
            case pieChartStats.challenges:
                // The iterator is one past the completed count, so an iterator of 5 with 20
                // challenges shows 4/20.
                textVal.text = (ChallengesManager.challengeIterator - 1) + "/" + GameMenu.instance.challengeAmount;
                break;
            case pieChartStats.ships:
                textVal.text = CharactersHolder.unlocked + "/" + (CharactersHolder.countAll + 1);
                break;
        }
    }

    public enum pieChartStats
    {
        challenges,
        ships,
        trails
    }
}
