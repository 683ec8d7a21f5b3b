using UnityEngine;

/* USED FOR POST-PRODUCTION, sets the background color to the fog color, so the fog can take on bloom, color correction etc*/

[ExecuteInEditMode] //SHOW IN EDITOR, NOT ONLY IN GAME
public class BackroundToFogColor : MonoBehaviour {

	Camera thisCamera;

	/// <summary>
	/// Needs a Camera on the same object.
	/// </summary>
	void Awake(){
		thisCamera = GetComponent<Camera> ();
	}
	// Use this for initialization
	void Start () {
		thisCamera.backgroundColor = RenderSettings.fogColor;
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Call after changing the fog color at runtime, since Start applies it only once.
	/// </summary>
	public void updateColor(){
		thisCamera.backgroundColor = RenderSettings.fogColor;


	}
}
