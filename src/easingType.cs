// Ease curves of Lerp.easing.
public enum easingType
{
	outCubic,
	inQuad,
	outQuintic,
	outQuad,
	outQuartic
}
