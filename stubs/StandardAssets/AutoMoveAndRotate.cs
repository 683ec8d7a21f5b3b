// Stand-in for Unity Standard Assets' AutoMoveAndRotate (not Standard Assets): the component the character screen turns on and off; nothing here sets its rates, so it has nothing to move.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class AutoMoveAndRotate : MonoBehaviour
	{
	}
}
