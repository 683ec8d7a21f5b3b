// Stand-in for I2 Localization's Localize component (not I2): nothing here gives one a term, so it has no text to put.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public void OnLocalize(bool Force = false)
		{
		}
	}
}
