// Stand-in for Unity's UnityEngine.Analytics namespace (not Unity). The scripts import the namespace
// (CPS.cs) but call nothing in it, so it holds only the Analytics class name.
namespace UnityEngine.Analytics
{
	public static class Analytics
	{
	}
}
