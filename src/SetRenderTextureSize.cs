/*
 * Copies the size and world position of the RectTransform four parents up onto this object, once,
 * at start.
 */
using UnityEngine;

public class SetRenderTextureSize : MonoBehaviour
{

	void Start()
	{
		Vector2 ancestorSize = transform.parent.parent.parent.parent.GetComponent<RectTransform>().sizeDelta;
		GetComponent<RectTransform>().sizeDelta = ancestorSize;
		transform.position = transform.parent.parent.parent.parent.position;
	}

}
