/*
 * Keeps one child dot per graph point under this transform. When the point count matches the
 * current dots, it only moves them; any other count destroys and rebuilds them all. On a rebuild
 * it also slides the highest label sideways to the x of the topmost point.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DotsSpawn : MonoBehaviour {

	List<RectTransform> dots = new List<RectTransform>();

	public GameObject dotPrefab;

	public Text highest;

	/// <summary>
	/// The dots list is tracked separately from the children, because destroyed children still
	/// count until frame end.
	/// </summary>
	private void spawn(Vector2[] points){
		List<GameObject> children = new List<GameObject> ();
		for (int i = 0; i < transform.childCount; i++) {
			children.Add (transform.GetChild (i).gameObject);
		}

		// Destroy is deferred to frame end.
		children.ForEach (Destroy);
		dots.Clear ();

		// highestY starts at 0, so if no point lies above 0 the label moves to x 0.
		float highestY = 0;
		Vector2 highestPoint = new Vector2();

		foreach (Vector2 p in points) {
			if (p.y > highestY) {
				highestY = p.y;
				highestPoint = p;
			}

			GameObject go = Instantiate (dotPrefab);
			go.transform.SetParent (transform);
			RectTransform rt = go.GetComponent<RectTransform> ();
			rt.anchoredPosition = p;
			rt.localScale = Vector3.one;
			dots.Add (rt);
		}

		highest.rectTransform.anchoredPosition = new Vector2 (highestPoint.x, highest.rectTransform.anchoredPosition.y);
	}

	public void setPoints(Vector2[] points){

		int dotCount = dots.Count;
		// Equal counts reuse the dots in order; any other count, including an empty array, takes
		// the rebuild path.
		if (points.Length == dotCount) {
			for (int i = 0; i < points.Length && i < dotCount; i++) {
				dots [i].anchoredPosition = points [i];
			}
		} else {
			spawn (points);
		}
	}
}
