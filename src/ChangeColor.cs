using UnityEngine;

// counts a passed zone and changes the level colors when the player goes through it.
public class ChangeColor : MonoBehaviour {

	bool alreadyPassed;

	public void enable()
	{
		alreadyPassed = false;
	}

	void OnTriggerEnter (Collider col) {
		// Counts each zone once until enable() resets it when the piece is reused.
		if (alreadyPassed) return;

		// Requires the player's trigger collider, so other colliders on the player do not count.
		if (col.isTrigger && col.CompareTag("Player") ) {
			alreadyPassed = true;
			StatisticsData.totalZonesPassed++;
			PlayerController.zonesPassed++;

			ChallengeDispatcher.instance.checkProgress (progressType.zone);
			LevelColors.instance.LevelColorChange ();

			ScoreIndicatorsManager.instance.recolorIndicators ();
		}
		
	}
}
