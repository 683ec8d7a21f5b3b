/*
 * News-bar entry that shows a square thumbnail of the last run. It is offered when a screenshot
 * exists and the last score exceeds 80% of the first top-ten score. On its first update it copies
 * the screenshot render texture into the RawImage tagged NewsBarTarget.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareBar : NewsBarBehaviour
{
    bool startSavingProcess = false;
    bool setImageOnStart = true;

    public bool requirements ()
	{
		// Example: a last score of 850 against a first top-ten score of 1000 gives 0.85 and
		// qualifies; 800 gives exactly 0.8 and does not.
		return StatisticsData.topTenScores.Count>0 && GameManager.screenshot!=null && (float)StatisticsData.lastRunScore/(float)StatisticsData.topTenScores[0]>0.8f;
	}

	public void actionOnTap ()
	{

	}

	public void updatedBehaviour (object go)
	{
        if (setImageOnStart)
        {
            var images = ((GameObject) go).GetComponentsInChildren<RawImage>();
            foreach (var image in images)
            {
                if (image.CompareTag("NewsBarTarget"))
                {
                    Texture2D screen = new Texture2D(GameManager.screenshot.width,GameManager.screenshot.height, TextureFormat.RGB24, false);    
                    //Set Active for Reading Pixels
                    RenderTexture.active = GameManager.screenshot;
                    screen.ReadPixels(new Rect(0, 0, GameManager.screenshot.width, GameManager.screenshot.height), 0, 0);
                    screen.Apply();    
                    //Release the reference to the Source Render Texture
                    RenderTexture.active = null;    

					// Crop square screenshot
					// center square screenshot
					Color[] pixels = screen.GetPixels(0, Mathf.RoundToInt((GameManager.screenshot.height-GameManager.screenshot.width)/2f), GameManager.screenshot.width, GameManager.screenshot.width);     
					// The crop keeps a width-by-width block centered vertically; for example, a
					// 1080x1920 screenshot is read from row 420.
					Texture2D tex = new Texture2D(GameManager.screenshot.width, GameManager.screenshot.width);
					tex.SetPixels(pixels);
					tex.Apply();
					Object.Destroy(screen);

					image.texture = tex;

					setImageOnStart = false;

                    break;
                }
            }
        }
	}

	public void unPause ()
	{
	}

	public bool isHidden ()
	{
		return false;
	}
}
