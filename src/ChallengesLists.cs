/*
 * Tracks which challenge the player is on and turns it into display text and target values. Fixed
 * challenges run once, in order. After the last one, chID switches to indexing the repeating list,
 * where each entry moves through stages via its own id until every entry is finished.
 * reportProgress writes progress to ES2 keys and loadProgress reads them back. calculateValues
 * stores valueXcalculated and related fields on the challenge object and processText reads them,
 * so getChallengeObject must run before getChallenge to show current numbers.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChallengesLists {

	public List<Challenge> fixedChallenges;
	public List<EndlessChallenge> repeatingChallenges;
	/// <summary>
	/// Index into fixedChallenges until bFixedDone is set, then into repeatingChallenges.
	/// </summary>
	public int chID;
	public bool bFixedDone;
	public bool bAllDone;

	private bool bCalc = true;

	private object currentChallenge;

	public float savedValX;
	public float savedValY;
	public float savedTotal;

	#region utility functions

	// used when starting the game (and ending a run). This way we know which challenge and progress we are at.
	public void loadProgress(){
		if (ES2.Exists("AllDone")) {
			bAllDone = ES2.Load<int> ("AllDone") != 0;
		}

		if (!bAllDone) {
			if (ES2.Exists ("ChallengeID")) {
				chID = ES2.Load<int> ("ChallengeID");
			}

			if (ES2.Exists ("FixedDone")) {
				bFixedDone = ES2.Load<int> ("FixedDone") != 0;
			}

			// Stops at the first missing stage key, so later entries keep their serialized id; an
			// entry whose stage has passed its last valueX counts as finished.
			for (int i = 0; ES2.Exists ("Endless" + i) && i < repeatingChallenges.Count; i++) {
				repeatingChallenges [i].id = ES2.Load<int> ("Endless" + i);
				repeatingChallenges [i].finished = repeatingChallenges [i].id >= repeatingChallenges [i].valueX.Count;
			}
		}
	}

	// returns the current challenge to be shown depending on it's type
	public string getChallenge(){

		string text;

		if (!bAllDone) {
			// Uses the valueXcalculated already stored on the challenge; this method does not
			// recompute it.
			if (!bFixedDone) {
				text = processText (fixedChallenges [chID], chID);
			} else {
				text = processText (repeatingChallenges [chID], chID);
			}
		} else {
			text = "done";
		}
		return text;
	}

	// returns the current challenge to be shown depending on it's type but as an object (useful for checking dynamic values
	public object getChallengeObject(){

		object challenge;

		if (!bAllDone) {
			if (!bFixedDone) {
				challenge = calculateValues (fixedChallenges [chID]);
			} else {
				challenge = calculateValues (repeatingChallenges [chID]);
			}
		} else {
			challenge = null;
		}

		return challenge;
	}

	// mark the current challenge as being done and move onto the next. returns the next challenge
	public object reportProgress(){

		// A fixed challenge has a single stage: mark it and step on; past the end, chID restarts
		// at 0 for the repeating list.
		if (!bFixedDone) {
			fixedChallenges [chID].finished = true;
			chID++;
			if (fixedChallenges.Count <= chID) {
				chID = 0;
				bFixedDone = true;
			}
		}else {
			// Advances this entry's stage and saves it under the entry's position in the list.
			repeatingChallenges [chID].id++;
			ES2.Save (repeatingChallenges [chID].id, "Endless" + chID);
			if (repeatingChallenges [chID].id >= repeatingChallenges [chID].valueX.Count) {
				repeatingChallenges [chID].finished = true;
			}
			int startChID = chID;
			// Moves to the next unfinished entry, wrapping around: with three entries, start 1 and
			// entry 2 finished, the search goes 2, then 0, and stops at 0.
			chID = (chID + 1) % repeatingChallenges.Count;
			while (repeatingChallenges [chID].finished) {
				chID = (chID + 1) % repeatingChallenges.Count;

				// Arriving back at the start while it is still finished means every entry is done;
				// the state is saved and a boxed false is returned instead of a challenge.
				if (chID == startChID && repeatingChallenges [chID].finished) {
					bAllDone = true;
					ES2.Save (chID, "ChallengeID");
					ES2.Save (bFixedDone ? 1 : 0, "FixedDone");
					ES2.Save (bAllDone ? 1 : 0, "AllDone");
					return false;
				}
			}
		}
		ES2.Save (chID, "ChallengeID");
		ES2.Save (bFixedDone ? 1 : 0, "FixedDone");

		// Recalculates the values for the new current challenge.
		return getChallengeObject ();
	}

	#endregion
	#region private methods

	// add's the relevant values to the challenge text. Instead of doing a format function we are doing a Replace to make sure the values don't accidentally get replaced.
	string processText(object _challenge, int id){
		string text;
		// Fixed text and its zone names are localized; endless text and zone names are used as
		// stored.
		if (_challenge.GetType () == typeof(Challenge)) {
			Challenge challenge = _challenge as Challenge;
			text = I2.Loc.ScriptLocalization.Get ("challenges/" + challenge.challengeText);
			int valueTemp = (int)challenge.valueXcalculated;

			if (challenge.objective.Equals ("zone")) {
				string zone = ChallengeDispatcher.instance.levelSpawner.zonesNames[Mathf.Clamp (valueTemp, 0, ChallengeDispatcher.instance.levelSpawner.zonesNames.Count - 1)];
				zone = I2.Loc.ScriptLocalization.Get (zone);
				text = text.Replace ("[valueX]", zone);
			} else {
				text = text.Replace ("[valueX]", valueTemp.ToString ());
			}
			// [valueRuns] stays in the text when only one run is needed.
			if (challenge.valueRuns > 1) {
				text = text.Replace ("[valueRuns]", challenge.valueRuns.ToString ());
			}
		} else {
			EndlessChallenge challenge = _challenge as EndlessChallenge;
			text = challenge.challengeText;
			int valueTempX = (int)challenge.valueXcalculated;
			int valueTempY = (int)challenge.valueYcalculated;
			int zoneCondi = 0;
			// Zone index is the best zone reached plus the stage's condition, clamped to 0..5:
			// condition 2 with topZonePassed 4 gives zonesNames[5].
			if (challenge.zoneCondition != null && challenge.zoneCondition.Count > 0)
				zoneCondi = Mathf.Clamp (challenge.zoneCondition[Mathf.Clamp(challenge.id, 0, challenge.zoneCondition.Count - 1)] + StatisticsData.topZonePassed, 0, 5);

			if (challenge.objective.Equals ("zone")) {
				text = text.Replace ("[valueX]", ChallengeDispatcher.instance.levelSpawner.zonesNames[Mathf.Clamp (valueTempX, 0, ChallengeDispatcher.instance.levelSpawner.zonesNames.Count - 1)]);
			} else {
				text = text.Replace ("[valueX]", valueTempX.ToString ());
			}
			text = text.Replace ("[valueY]", valueTempY.ToString ());
			if (challenge.zoneCondition.Count > 0)
				text = text.Replace ("[zoneName]", ChallengeDispatcher.instance.levelSpawner.zonesNames[zoneCondi]);
			if (challenge.valueRuns.Count > 1) {
				text = text.Replace ("[valueRuns]", challenge.valueRuns[challenge.id].ToString ());
			}
		}
		return text;
	}

	// processes the dynamic values
	object calculateValues(object _challenge){

		if (_challenge == null) {
			return null;
		}

		if (_challenge.GetType () == typeof(Challenge)) {

			Challenge challenge = _challenge as Challenge;
			// this is the easy one

			int valueTempX = challenge.valueX;

			if (challenge.objective.Equals ("zone")) {
				// Zone objectives hold a 1-based zone, so valueX 3 becomes name index 2.
				valueTempX = Mathf.Clamp(valueTempX - 1, 0, ChallengeDispatcher.instance.levelSpawner.zonesNames.Count - 1);
			}

			challenge.valueXcalculated = valueTempX;

			bCalc = false;

			return challenge;
		} else {
			EndlessChallenge challenge = (EndlessChallenge)_challenge;
			float valueTempX = challenge.valueX[challenge.id];
			// A whole-number stage value is added to the stat and a fractional one multiplies it:
			// 5 with averageScore 120.4 gives 125.4, and 1.5 with 120 gives 180.
			if (Mathf.Approximately (challenge.valueX [challenge.id] % 1, 0)) {
				valueTempX = challenge.valueX [challenge.id] + getProperStat (challenge.dynamicType, false);
			} else {
				valueTempX = challenge.valueX [challenge.id] * getProperStat (challenge.dynamicType, true);
			}
			valueTempX = Mathf.Clamp (valueTempX, 0, System.Single.PositiveInfinity);
			int valueTempXint = Mathf.RoundToInt (valueTempX);
			// Worked example: 125.4 rounds to 125, and rounding to the nearest 10 gives 130 before
			// the minValueX floor applies.
			valueTempX = roundTo (valueTempXint, challenge.roundValueToNearest);
			float minValue = challenge.minValueX [Mathf.Clamp (challenge.id, 0, challenge.minValueX.Count - 1)];
			valueTempX = Mathf.Clamp (valueTempX, minValue, System.Single.PositiveInfinity);

			if (challenge.objective.Equals ("zone")) {
				valueTempX = Mathf.Clamp (valueTempX - 1, 0, ChallengeDispatcher.instance.levelSpawner.zonesNames.Count - 1);
			}

			challenge.valueXcalculated = valueTempX;

			if (challenge.valueY.Count > 0) {
					// With X 130 and valueY 0 the sum is clamped to 131; roundTo(131, 10, 131)
					// would floor to 130, which is below the minimum, so it rounds up to 140.
					float valueTempY = challenge.valueY [challenge.id] + valueTempX;

					// Y is an offset on top of X and always ends at least one above it. The
					// rounding overload below never floors beneath X + 1.
					valueTempY = Mathf.Clamp(valueTempY, valueTempX + 1, System.Single.PositiveInfinity);
					int valueTempYint = Mathf.RoundToInt (valueTempY);
					valueTempY = roundTo (valueTempYint, challenge.roundValueToNearest, (int)valueTempX + 1);
					challenge.valueYcalculated = valueTempY;
			}

			// -1 means this stage has no zone condition.
			challenge.zoneConditionCalculated = -1;
			if (challenge.zoneCondition != null && challenge.zoneCondition.Count > 0) {
					challenge.zoneConditionCalculated = Mathf.Clamp (StatisticsData.topZonePassed + challenge.zoneCondition[Mathf.Clamp(challenge.id, 0, challenge.zoneCondition.Count - 1)], 0, 5);
			}

			bCalc = false;
			return challenge;
		}
	}

	float getProperStat(string name, bool bMultiply){
		switch (name) {
		case "averageScore":
			return StatisticsData.averageScore;
		case "averageTopCurrency":
			return StatisticsData.averageTopCurrency;
		case "averageTopScore":
			return StatisticsData.averageTopScore;
		case "averageCurrency":
			return StatisticsData.averageCurrency;
		case "averageBarrelRolls":
			return StatisticsData.averageBarrelRolls;
		case "averageTopBarrelRolls":
			return StatisticsData.averageTopBarrelRolls;
		case "topZonePassed":
			return StatisticsData.topZonePassed;
		}
		// Unknown names return the identity for the operation, leaving the stage value unchanged.
		return bMultiply ? 1 : 0;
	}

	int roundTo(int val, int round){
		// Rounds to the nearest multiple of round, with halves going up: 123 by 10 gives 120, and
		// 125 gives 130.
		if (round / 2f > val % round) {
			return Mathf.FloorToInt ((float)val / round) * round;
		} else {
			return Mathf.CeilToInt ((float)val / round) * round;
		}
	}

	int roundTo(int val, int round, int min){
		// A floor below min falls back to the next multiple up.
		if (round / 2f > val % round && Mathf.FloorToInt ((float)val / round) * round >= min) {
			return Mathf.FloorToInt ((float)val / round) * round;
		} else {
			return Mathf.CeilToInt ((float)val / round) * round;
		}
	}
	#endregion
}
