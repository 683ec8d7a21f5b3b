using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class AttachRender : MonoBehaviour {
    public Camera cam;
    public TrailPreview preview;
    private RenderTexture targetTex;
    public RawImage mask;
    private RawImage img;
    private bool isInitiated;
    public int? selectedTrailId;
    public bool forcePreviewLock { get; set; }

    void Start () {
        isInitiated = true;
        // The first OnEnable runs before Start and is skipped by isInitiated, so Start calls it
        // once the serialized references are in place.
        OnEnable();
    }

    public void createTextures(){
        Rect imgRect = GetComponent<RectTransform>().rect;
        // Texture size follows the RectTransform at enable time, so later layout changes are not
        // picked up until the next enable. The texture of an earlier enable is released first.
        if (targetTex != null)
            Destroy(targetTex);
        targetTex = new RenderTexture((int)imgRect.width, (int)imgRect.height, 24);
        cam.targetTexture = targetTex;
        img = GetComponent<RawImage>();
        img.texture = targetTex;
    }

    void OnEnable() {
        if (!isInitiated) return;
        createTextures();
        preview.init(selectedTrailId);
        if (mask != null)
            mask.color = Color.clear;
        preview.initgettingDepthMask(targetTex, setMask);

        // Restored in OnDisable only when forcePreviewLock is still set.
        if (forcePreviewLock) preview.isLocked = true;
    }

    void OnDisable() {
        if (forcePreviewLock) preview.isLocked = false;
    }

    void setMask(Texture2D tex){
        if(tex && mask != null){
            mask.texture = tex;
            mask.color = Color.white;
        }
    }
}
