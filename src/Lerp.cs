/*
 * Easing helpers that map delta, taken as 0 to 1, onto a curve from start to target. The float
 * overload offers five curves and clamps its result between start and target. The Vector3 overload
 * offers only quintic and quartic ease-out, applied per axis without clamping.
 */
using UnityEngine;

public static class Lerp 
{
	public static float easing(float start, float target, float delta, easingType type = easingType.outQuartic) {
		float t = delta;
		float b = start;
		float c = target - start;
		float d = 1.0f;
		float value = 0.0f;

		// The out curves expand 1 - (1 - t)^n for n of 3, 4 and 5. For start 0, target 10 and
		// delta 0.5, outCubic gives 8.75, outQuartic 9.375, outQuad 7.5 and inQuad 2.5.
		switch (type) {
		case easingType.outCubic: {
				t /= d; 
				float timeSquared = t * t;
				float timeCubed = timeSquared * t;
				value = b + c * (1.77635683940025E-15f * timeCubed * timeSquared + 1.0f * timeCubed + -3.0f * timeSquared + 3.0f * t);
				break;
			} 
		case easingType.inQuad: {
				t /= d;
				value = c * Mathf.Pow(t, 2.0f) + b;
				break;
			} 
		case easingType.outQuintic: {
				t /= d; 
				float square = t * t;
				float cube = square * t;
				value = b + c * (cube * square + -5.0f * square * square + 10.0f * cube + -10.0f * square + 5.0f * t);
				break;
			} 
		case easingType.outQuad:
			{
			t /= d;
			value = -c * t * ( t - 2 ) + b;
			break;
			}
		// Any type without a case of its own falls to outQuartic.
		case easingType.outQuartic:
		default: {
				t /= d; 
				float square = t * t;
				float cube = square * t;

				value = b + c * ( -1.77635683940025E-15f * cube * square + -1f * square * square + 4f * cube 
				                + -6f * square + 4f * t );
				break;
			}
		}

		// Keeps the result inside the range even for a delta outside 0 to 1, where the odd-power
		// curves overshoot; outCubic at 2.5 would otherwise reach 4.375 times the distance.
		return start < target ? Mathf.Clamp(value, start, target) : Mathf.Clamp(value, target, start);
	}

	public static Vector3 easing(Vector3 start, Vector3 target, float delta, easingType type = easingType.outQuartic){
		float t = delta;
		Vector3 b = start;
		Vector3 c = target - start;
		float d = 1.0f;
		Vector3 value = Vector3.zero;

		switch (type) {
		case easingType.outQuintic: {
				t /= d; 
				float square = t * t;
				float cube = square * t;
				value.x = b.x + c.x * (cube * square + -5.0f * square * square + 10.0f * cube + -10.0f * square + 5.0f * t);
				value.y = b.y + c.y * (cube * square + -5.0f * square * square + 10.0f * cube + -10.0f * square + 5.0f * t);
				value.z = b.z + c.z * (cube * square + -5.0f * square * square + 10.0f * cube + -10.0f * square + 5.0f * t);
				break;
			} 

		// Every type except outQuintic takes this quartic path, including outCubic, inQuad and
		// outQuad.
		case easingType.outQuartic:
		default: {
				t /= d; 
				float square = t * t;
				float cube = square * t;

				value.x = b.x + c.x * ( -1.77635683940025E-15f * cube * square + -1f * square * square + 4f * cube 
				                      + -6f * square + 4f * t );
				value.y = b.y + c.y * ( -1.77635683940025E-15f * cube * square + -1f * square * square + 4f * cube 
				                      + -6f * square + 4f * t );
				value.z = b.z + c.z * ( -1.77635683940025E-15f * cube * square + -1f * square * square + 4f * cube 
				                      + -6f * square + 4f * t );
				break;
			}
		}

		return value;
	}
}
