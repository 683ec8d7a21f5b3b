// Which revive offer ReviveController shows after a crash.
public enum ReviveType
{
	none,
	videoScore,
	currencyScore,
	videoChallenge,
	currencyChallenge,
	premium
}
