/*
 * Holds one repeating challenge as per-stage lists indexed by id, plus the calculated X, Y and
 * zone values that the challenge lists write back onto it.
 */
using UnityEngine; 
using System.Collections.Generic; 
using System.Linq; 

[System.Serializable]
public class EndlessChallenge
{
	public string challengeText;

	public string objective = "above";

	public List<float> valueX;

	public List<float> minValueX = new List<float> (Enumerable.Repeat (0.0f, 10));
	public List<int> valueRuns = new List<int> (Enumerable.Repeat (1, 10));


	public List<int> zoneCondition = new List<int> ();
	public int zoneConditionCalculated = -1;

	public List<float> valueY;


	public string valueType = "none";

	public float valueXcalculated;
	public float valueYcalculated;


	public string dynamicType;

	public int roundValueToNearest = 1; 

	public string condition;

	public bool continuousRuns;

	public bool revive;

	public string reviveCondition = "none";

	public bool dontReward = false;

	/// <summary>
	/// Current stage, saved under Endless plus the list position; the challenge counts as finished
	/// once it reaches the valueX count.
	/// </summary>
	public int id;

	public bool finished;
}
