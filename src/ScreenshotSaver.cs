using UnityEngine;

/// <summary>
/// On the main camera: keeps GameManager.screenshot filled with the camera's picture while a run
/// is on, so the share screen shows the last moment of the run.
/// </summary>
public class ScreenshotSaver : MonoBehaviour
{
	// While true no new frames are taken; GameManager clears it when a run starts.
	public static bool blockAdding;

	public int downscale = 2;

	Camera cam;

	void Awake()
	{
		cam = GetComponent<Camera>();
		resetTexture();
	}

	/// <summary>
	/// Builds the texture again at the current screen size.
	/// </summary>
	public void resetTexture()
	{
		GameManager.screenshot = new RenderTexture(Screen.width / downscale, Screen.height / downscale, 24);
	}

	void LateUpdate()
	{
		if (blockAdding || GameManager.instance == null || !GameManager.instance.active)
			return;

		cam.targetTexture = GameManager.screenshot;
		cam.Render();
		cam.targetTexture = null;
	}
}
