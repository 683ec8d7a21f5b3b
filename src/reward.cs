// What experience is given for (RankSystem.addExperience / getExperience).
public enum reward
{
	buyNewSphere,
	rateUs,
	runReward,
	challengeReward,
	dailyReward
}
