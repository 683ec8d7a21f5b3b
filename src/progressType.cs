// What a challenge progress check is reported for (ChallengeDispatcher.checkProgress).
public enum progressType
{
	CoinUP,
	PointUP,
	barrelRoll,
	zone,
	EndRun
}
