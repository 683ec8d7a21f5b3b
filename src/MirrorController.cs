using UnityEngine;

public class MirrorController : MonoBehaviour {
	
	/// <summary>
	/// Walks both hierarchies by child index and stops when the mirror has fewer children. X and Z
	/// Euler angles are negated, and currency children are not descended into.
	/// </summary>
	public void update(Transform p, Transform _parent){		
		for(int i = p.childCount, j = 0; j < i; ++j){
			var ptr = p.GetChild(j);
			var _count = _parent.childCount;

			if (_count <= j) {
				break;
			}

			var _ptr = _parent.GetChild (j);

			_ptr.transform.localPosition = ptr.localPosition;

			var _ptrRot = ptr.rotation.eulerAngles;

			_ptrRot.x *= -1;

			_ptrRot.z *= -1;

			_ptr.transform.rotation = Quaternion.Euler(_ptrRot);

			if (ptr.CompareTag("Currency")) {
				continue;		
			}

			update (ptr, _ptr);		

		}

	}

	/// <summary>
	/// The difficulty argument is ignored. Inactive currencies are included, so all of them toggle.
	/// </summary>
	public void SetCurrencyActive(bool _enabled, int difficulty) {

		var currencies = GetComponentsInChildren<Currency> (true);
		for (int i = 0; i < currencies.Length; ++i) {
			currencies [i].gameObject.SetActive (_enabled);
		}
	}
}
