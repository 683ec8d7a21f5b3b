/*
 * Clears this object's children on Start. Then, if CPS.Instance reports isDownloaded, it places a
 * clone of getCPS() under it with the source's local x/y position (z 0) and x/y scale (z 1),
 * activates the clone, and initializes its SkeletonGraphic or else enables its DisplayUGUI.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using RenderHeads.Media.AVProVideo;

public class AttachCPS : MonoBehaviour {
	void Start() {
		// Children are gathered first and destroyed afterwards, so the transform being iterated is
		// not altered mid-loop.
		var childrenToDestroy = new List<GameObject>();

		foreach (Transform child in transform)
		{
			childrenToDestroy.Add(child.gameObject);
		}

		childrenToDestroy.ForEach(x =>
		{
            Destroy(x);
		});

		if (CPS.Instance.isDownloaded) {
			var cps = CPS.Instance.getCPS();
			var go = Instantiate (cps);

			go.transform.SetParent (transform);

			go.GetComponent<RectTransform>().localPosition = new Vector3(cps.GetComponent<RectTransform>().localPosition.x, cps.GetComponent<RectTransform>().localPosition.y, 0);

			go.GetComponent<RectTransform>().localScale = new Vector3(cps.GetComponent<RectTransform> ().localScale.x, cps.GetComponent<RectTransform> ().localScale.y, 1);

			go.SetActive (true);

		    if (go.GetComponent<SkeletonGraphic>())
		    {
                go.GetComponent<SkeletonGraphic>().Initialize(true);
            }
            else if (go.GetComponent<DisplayUGUI>())
		    {
		        go.GetComponent<DisplayUGUI>().enabled = true;
		    }
		}
	}
}
