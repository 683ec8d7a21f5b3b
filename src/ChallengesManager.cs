using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ChallengesManager {

	public static ChallengesRoot chLists;

	public static int challengeIterator = 0;

	// called once when the game starts. Initializes the class so you can use the static methods. Used to prepare and load the previous session progress
	public static void Init(){

		// Reads challenges.json from Resources. A missing file throws here.
		TextAsset rawFile = Resources.Load("challenges") as TextAsset;
		chLists = JsonUtility.FromJson <ChallengesRoot> (rawFile.text);

		// Must run before loadProgress and any value calculation, because older JSON entries can
		// have empty valueRuns/minValueX lists that are indexed by tier id.
		updateMissingChallengeEntries ();

		chLists.challenges.loadProgress ();

		if (ES2.Exists ("challengeIterator")) {
			challengeIterator = ES2.Load<int> ("challengeIterator");
		} else {
			// The counter is one-based for display and analytics labels.
			challengeIterator = 1;
		}

	}

	// returns the current challenge to show to the player
	public static string getChallenge(){

		return chLists.challenges.getChallenge ();
	}

	// returns the current challenge as an object (this allows to access other values like valueX etc
	public static object getChallengeObject(){
		return chLists.challenges.getChallengeObject ();
	}

	// moves to the next challenge without rewarding the current one
	public static void skipChallenge(){
		// The skip advances exactly like a completion but gives no popup or experience. The
		// iterator is reported before it is incremented.
		chLists.challenges.reportProgress ();
		ChallengeDispatcher.tries = 0;
		ChallengeDispatcher.runs = 0;
		ChallengeDispatcher.otherRuns = 0;
		ChallengeDispatcher.instance.progress = 0;
		GameCenterController.instance.reportChallenges (challengeIterator);
		GameCenterController.instance.reportProgress ();
		GameAnalyticsManager.instance.reportProgress ("Challenges:Skipped:" + challengeIterator.ToString ("000"));
		challengeIterator++;
		ES2.Save (challengeIterator, "challengeIterator");
	}

	// report progress for the current (last) challenge and move to the next one. Returns the next challenge
	public static object reportProgress(){
		ChallengeDispatcher.tries = 0;
		ChallengeDispatcher.runs = 0;
		ChallengeDispatcher.otherRuns = 0;

		object nextChallenge = null;

		ChallengeCompleted.challengesDesc = ChallengeDispatcher.instance.challengeText;
		// The captured texts describe the finished challenge, so they must be read before chLists
		// advances.
		ChallengeCompleted.challengesNumber = I2.Loc.ScriptLocalization.completed_challenge + challengeIterator.ToString ("D");
		if(GameplayCanvasController.instance != null)
			GameplayCanvasController.instance.enablePopUp (!PlayerController.bEndRun);

		if (!ChallengeDispatcher.instance.dontReward) {
			AddExperience.addToList (new Vector2 (challengeIterator, 1));
		}
		// The result can be false when all challenges are done; see
		// ChallengesLists.reportProgress.
		nextChallenge = chLists.challenges.reportProgress ();
		GameCenterController.instance.reportChallenges (challengeIterator);
		GameCenterController.instance.reportProgress ();
		GameAnalyticsManager.instance.reportProgress ("Challenges:Completed:" + challengeIterator.ToString ("000"));
		challengeIterator++;
		ES2.Save (challengeIterator, "challengeIterator");

		return nextChallenge;
	}

	static void updateMissingChallengeEntries(){
		List<EndlessChallenge> repeatingChallenges = chLists.challenges.repeatingChallenges;
		int length = repeatingChallenges.Count;
		for (int i = 0; i < length; i++) {
			EndlessChallenge challenge = repeatingChallenges [i];
			if (challenge.valueRuns.Count == 0)
				challenge.valueRuns = new List<int> (Enumerable.Repeat (1, 10));
			if (challenge.minValueX.Count == 0)
				challenge.minValueX = new List<float> (Enumerable.Repeat (0.0f, 10));
		}
	}

}
