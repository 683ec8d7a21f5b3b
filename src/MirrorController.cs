/*
 * Copies a source hierarchy's layout onto a mirror hierarchy, pairing children by index. Local
 * position is copied and the world rotation's X and Z Euler angles are negated. Recursion stops at
 * children tagged Currency, and pairing stops where the mirror runs out of children.
 */
using UnityEngine;

public class MirrorController : MonoBehaviour {
	
	public void update(Transform source, Transform mirrored){		
		for(int i = source.childCount, j = 0; j < i; ++j){
			var sourceChild = source.GetChild(j);
			var mirroredCount = mirrored.childCount;

			if (mirroredCount <= j) {
				break;
			}

			var mirroredChild = mirrored.GetChild (j);

			mirroredChild.transform.localPosition = sourceChild.localPosition;

			var mirroredRotation = sourceChild.rotation.eulerAngles;

			mirroredRotation.x *= -1;

			mirroredRotation.z *= -1;

			mirroredChild.transform.rotation = Quaternion.Euler(mirroredRotation);

			if (sourceChild.CompareTag("Currency")) {
				continue;		
			}

			update (sourceChild, mirroredChild);		

		}

	}

	/// <summary>
	/// difficulty is not used; every Currency below, inactive ones included, gets the same active
	/// state.
	/// </summary>
	public void SetCurrencyActive(bool _enabled, int difficulty) {

		var currencies = GetComponentsInChildren<Currency> (true);
		for (int i = 0; i < currencies.Length; ++i) {
			currencies [i].gameObject.SetActive (_enabled);
		}
	}
}
