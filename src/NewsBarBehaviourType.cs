// Which behaviour a news bar item creates (NewsBarItem.init).
public enum NewsBarBehaviourType
{
	WinASphere,
	RateUs,
	RewardedVideo,
	GiftTimer,
	OpenGift,
	RemoveAds,
	NewSphereProgress,
	ShareBar,
	DoubleGems,
	CPS,
	TelbetorSquare
}
