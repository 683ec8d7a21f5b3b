using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterDataTrails {

	// used for the trail position in the ship
	public GameObject position;
	// do we move the render position?
	public bool containsTrailRenderer;
	// list of all current trail renderers (if containsTrailRenderer is true)
	List<TrailRenderer> trails = new List<TrailRenderer>();
	// by how much we multiply the original scale
	public float width = 1.0f;
	// by how much we multiply the original scale
	public float scale = 1.0f;
	// because of how the trail getter works is better to fix if I didn't change scale but just went back to the original value.
	float previousWidthDelta = 0;

	// gets the current trail renderes and processes the scale
	public void refresh(){

		trails.Clear ();
		// Collects renderers from the whole hierarchy under position, including nested children.
		getTrailRenderers (position.transform, ref trails);
		position.transform.localScale = Vector3.one * scale;
	}

	// used to change the trails width. This is done at a certain interval and though at the "message" level.
	public void changeWidth(float deltaWidth){

		if (trails.Count > 0) {
			for(int i = 0; i < trails.Count; i++){
				// Destroyed renderers are removed in place, with i stepped back so the next item
				// is not skipped.
				if (trails [i] == null) {
					trails.RemoveAt (i);
					i--;
					continue;
				}
				// A jump of more than 0.4 from the last width is ignored and the previous width
				// kept. The held value then becomes the new reference.
				if(previousWidthDelta > 0 && System.Math.Abs(previousWidthDelta - deltaWidth) > 0.4f)
					deltaWidth = previousWidthDelta;
				
				trails[i].startWidth = deltaWidth * width;
			}
		} else if (containsTrailRenderer) {
			refresh ();
		}

		previousWidthDelta = deltaWidth;

	}

	// gets all trail renderes recursively
	void getTrailRenderers(Transform target, ref List<TrailRenderer> trailRend){

		// Each match is added before its children are searched, so the list is in depth-first
		// pre-order.
		if (target.GetComponent<TrailRenderer> () != null) {
			trailRend.Add (target.GetComponent<TrailRenderer> ());
		}
		
		for (int i = 0; i < target.childCount; i++) {
			getTrailRenderers (target.GetChild(i), ref trailRend);
		}
	}

}
