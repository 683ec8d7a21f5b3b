/*
 * A serializable record of one challenge's settings and computed targets;
 * ChallengeDispatcher.refreshData copies its fields into the live dispatcher state.
 */
using UnityEngine;

[System.Serializable]
public class Challenge
{
    public string challengeText;
    public string objective = "above";
    public int valueX;
    public float minValueX;

    public float valueY;
    public float valueRuns = 1;
    public string valueType = "none";
    public int roundValueToNearest = 1;
    public bool continuousRuns;
    public bool revive;

    public float valueXcalculated;
    public float valueYcalculated;

    public string dynamicType;
    public string condition;

    public string reviveCondition = "none";

    public bool dontReward;

    public bool finished;
}
