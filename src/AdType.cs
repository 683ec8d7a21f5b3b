// Kind of ad a HideAd object stands for.
public enum AdType
{
	other
}
