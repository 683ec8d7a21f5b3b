// Stand-in for Unity's UnityEngine.Assertions (not Unity). As in Unity by default, a failed
// assertion is logged as an error, not thrown.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null)
		{
			if (!condition) Debug.LogError("Assertion failed. Value was False" + (message != null ? "\n" + message : ""));
		}
	}
}
