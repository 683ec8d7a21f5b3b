/*
 * Builds a shareable score image and opens the native share sheet. saveScreenshot shows the
 * screenshot holder and localizes the share text with the last run score and the game link. A
 * coroutine then renders this camera into a 500x500 texture framing GameManager.screenshot, writes
 * it as screenshot.png under persistentDataPath, hands it to the share sheet and hides the holder
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using VoxelBusters.NativePlugins;

[RequireComponent(typeof(Camera))]
public class SaveScreenshot : MonoBehaviour {

    string SaveFolder;

    public RawImage screenshotSlot;

    Camera thisCamera;

    public Text score;

    RectTransform rt;

    string shareText = "OMG! I scored [score] points in #Rush ! Can you beat my score? [link]!";
    public string linkToGame = "http://link.example/game";

    private void Awake()
    {
        thisCamera = GetComponent<Camera>();

        rt = screenshotSlot.GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        if (string.IsNullOrEmpty(SaveFolder))
        {
            SaveFolder = Application.persistentDataPath;
        }
    }

	[ContextMenu("save screenshot")]
    public void saveScreenshot()
    {
        screenshotSlot.transform.parent.gameObject.SetActive(true);

        gameObject.SetActive(true);

        // The localized string replaces the default, and it must contain the [score] and [link]
        // markers for the replacements below to apply.
        shareText = I2.Loc.ScriptLocalization.Get("shareText");

        shareText = shareText.Replace("[score]", StatisticsData.lastRunScore.ToString());
        shareText = shareText.Replace("[link]", linkToGame);

        score.text = StatisticsData.lastRunScore.ToString();
        StartCoroutine(save());
    }

    IEnumerator save()
    {
        RenderTexture finalTex = new RenderTexture(500, 500, 24, RenderTextureFormat.ARGB32);
        thisCamera.targetTexture = finalTex;

        // The two yielded frames let the UI take the new texture and size before the camera
        // renders.
        yield return null;
        screenshotSlot.texture = GameManager.screenshot;
        //set the ratio propperly on the raw image
        float ratio = (float)GameManager.screenshot.height / (float)GameManager.screenshot.width;
        float height = rt.rect.width * ratio;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        rt.localScale = Vector3.one;

        yield return null;

        thisCamera.Render();

        // reading pixels
        Texture2D newTex = new Texture2D(finalTex.width, finalTex.height, TextureFormat.RGB24, false);
        // ReadPixels reads from the active render texture, so it is set here and cleared right
        // after.
        RenderTexture.active = finalTex;
        newTex.ReadPixels(new Rect(0, 0, finalTex.width, finalTex.height), 0, 0);
        newTex.Apply();

        RenderTexture.active = null;
        thisCamera.targetTexture = null;
        Destroy(finalTex);

        var bytes = newTex.EncodeToPNG();
        Destroy(newTex);

        System.IO.File.WriteAllBytes(SaveFolder + "/screenshot.png", bytes);

        var _shareSheet   = new ShareSheet();
        _shareSheet.AttachImageAtPath(SaveFolder + "/screenshot.png");
        _shareSheet.Text = shareText;

        // iPad support - we calculate the screen touch position as popover point
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();

        NPBinding.Sharing.ShowView(_shareSheet, callback);

        gameObject.SetActive(false);
        screenshotSlot.transform.parent.gameObject.SetActive(false);
    }

    void callback(eShareResult response)
    { }
}
