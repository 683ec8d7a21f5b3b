// How a news bar item becomes available: every few runs, or by its own trigger.
public enum NewsBarUnlockType
{
	Interval,
	SpecialTrigger
}
