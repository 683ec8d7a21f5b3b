/*
 * Builds a preview of the selected ship with a chosen trail attached, drifts a camera through it,
 * and can produce a silhouette mask of the ship. init spawns the ship and caches its trail slots.
 * refreshTrail and createTrails then replace the trail objects in those slots and recolor the
 * exhaust. gettingMask reads a render texture with the trails hidden and turns it into a
 * black-on-clear mask, cached by ship name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrailPreview : MonoBehaviour
{
    public Transform shipSlot, camera;
    public Vector3 movementSpeed;

    /// <summary>
    /// Trail slot data copied from the spawned ship's CharacterData. Stays null until init or
    /// refreshTrail finds a ship.
    /// </summary>
    private CharacterDataTrails[] trailSlots;
    private Texture2D mask;

    private bool isEnabled = true;
    /// <summary>
    /// While true, refreshTrail leaves the current trails as they are.
    /// </summary>
    private bool _isLocked;
    public bool isLocked
    {
        get { return _isLocked; }
        set { _isLocked = value; }
    }

    public void init(int? trailId)
    {
        // Returns without any changes if either singleton is missing.
        if (CharactersHolder.instance == null || TrailSystem.instance == null)
            return;
        // Resets the drift that Update adds to the camera.
        camera.localPosition = Vector3.zero;
        for (int i = 0; i < shipSlot.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so the old ship still counts in
            // shipSlot.childCount for the rest of this frame.
            Destroy(shipSlot.GetChild(i).gameObject);
        }

        var charInstance = Instantiate(CharactersHolder.instance.getSelectedPrefab(), shipSlot);
        charInstance.transform.localPosition = Vector3.zero;
        charInstance.transform.localEulerAngles = Vector3.zero;
        charInstance.transform.localScale = Vector3.one;
        // ToArray copies the list, so later changes to the ship's trails list are not seen here.
        trailSlots = charInstance.GetComponent<CharacterData>().trails.ToArray();
        colorShip(charInstance);
        refreshTrail(trailId);

    }

    void Update()
    {
        if (!isEnabled)
            return;
        // Moves the camera by movementSpeed units per second. smoothDeltaTime evens out frame
        // spikes.
        camera.localPosition += movementSpeed * Time.smoothDeltaTime;
    }

    public void refreshTrail(int? trailId)
    {
        if (isLocked)
            return;
        if (shipSlot.childCount == 0)
            return;

        // Falls back to the first child under shipSlot when init hasn't filled the slots.
        if (trailSlots == null)
            trailSlots = shipSlot.GetChild(0).GetComponent<CharacterData>().trails.ToArray();

        for (int i = 0; i < trailSlots.Length; i++)
        {
            // Stops at the first slot without a position object, so later slots are not cleared.
            if (trailSlots[i].position == null) break;
            for (int j = 0; j < trailSlots[i].position.transform.childCount; j++)
            {
                Destroy(trailSlots[i].position.transform.GetChild(j).gameObject);
            }
        }

        createTrails(trailId);
    }

    private void createTrails(int? trailId)
    {
        // A null id selects the current trail. Otherwise the id is an index into the trails list.
        // Convert.ToInt16 throws OverflowException for values above 32767.
        Trail trail = trailId == null ? TrailSystem.instance.currentTrail
            : TrailSystem.instance.getItem(Convert.ToInt16(trailId));
        for (int i = 0; i < trailSlots.Length; i++)
        {
            var currentTrail = Instantiate(trail.trailPrefab, trailSlots[i].position.transform);
            currentTrail.transform.localPosition = Vector3.zero;
            currentTrail.transform.localEulerAngles = Vector3.zero;
            // Scales the trail uniformly by the slot's scale factor; for example, 0.5 gives half
            // size on every axis.
            currentTrail.transform.localScale = trailSlots[i].scale * Vector3.one;
            trailSlots[i].refresh();
            trailSlots[i].changeWidth(1f);

            Renderer[] renderers = trailSlots[i].position.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                // Sorting order 10 draws these trail renderers after lower-ordered renderers in
                // the same sorting layer.
                renderer.sortingOrder = 10;
            }

        }

        // Throws if the trail prefab has no ExhaustColor component.
        Color prefabExhaustColor = trail.trailPrefab.GetComponent<ExhaustColor>().exhaustColor;
        Renderer[] bodyChildrenComponents = shipSlot.GetComponentsInChildren<Renderer>();

        for (int rendererIndex = 0; rendererIndex < bodyChildrenComponents.Length; rendererIndex++)
        {
            // Reading Renderer.materials gives the renderer its own material instances. The color
            // and render queue changes below therefore affect only this ship, not the shared
            // material assets.
            for (int matIndex = 0; matIndex < bodyChildrenComponents[rendererIndex].materials.Length; matIndex++)
            {
                if (bodyChildrenComponents[rendererIndex].materials[matIndex].name.Contains("playerExhaust"))
                {
                    bodyChildrenComponents[rendererIndex].materials[matIndex].color = prefabExhaustColor;
                }

                // Queue 4100 is applied to every ship material, not only the exhaust ones. This
                // places them in Unity's overlay range.
                bodyChildrenComponents[rendererIndex].materials[matIndex].renderQueue = 4100;
            }
        }
    }

    /// <summary>
    /// Inits TrailPreview depth mask calculations with target texture and sets mask to callback.
    /// </summary>
    /// <param name="targetTex">Texture to count mask</param>
    /// <param name="setMask">Callback function</param>
    public void initgettingDepthMask(RenderTexture targetTex, Action<Texture2D> setMask)
    {
        // Without trail slots there is no spawned ship, and setMask is never called.
        if (trailSlots == null) return;
        StartCoroutine(gettingMask(targetTex, setMask));
    }

    /// <summary>
    /// Returns texture for mask if it is already calculated.
    /// </summary>
    public Texture2D getDepthMask()
    {
        return mask;
    }

    private System.Collections.IEnumerator gettingMask(RenderTexture targetTex, Action<Texture2D> setMask)
    {
        // The cached mask is reused when it was made for the ship currently at child 0, matched by
        // name.
        if (mask && mask.name == shipSlot.GetChild(0).name)
        {
            setMask(mask);
            yield break;
        }

        // Disabling trailParticles
        for (int i = 0; i < trailSlots.Length; i++)
        {
            trailSlots[i].position.SetActive(false);
        }
        // One frame passes so the render texture is redrawn without the trails before it is read.
        yield return null;

        // Calculating mask; the mask of the ship shown before is destroyed first.
        if (mask)
            Destroy(mask);
        mask = new Texture2D(targetTex.width, targetTex.height, TextureFormat.ARGB32, false);
        // Sets RenderTexture.active, which stays set after this coroutine ends.
        RenderTexture.active = targetTex; // ReadPixels reads from this texture
        mask.ReadPixels(new Rect(0, 0, targetTex.width, targetTex.height), 0, 0);
        mask.Apply();
        for (int i = 0; i < mask.width; i++)
        {
            for (int j = 0; j < mask.height; j++)
            {
                // Threshold: any pixel with grayscale above 0.01 becomes opaque black, and the
                // rest become fully transparent. For example, grayscale 0.005 becomes clear. The
                // result is the ship's silhouette.
                if (mask.GetPixel(i, j).grayscale > 0.01f)
                {
                    mask.SetPixel(i, j, Color.black);
                }
                else
                {
                    mask.SetPixel(i, j, Color.clear);
                }
            }
        }
        mask.Apply();

        // Enabling trailParticles
        for (int i = 0; i < trailSlots.Length; i++)
        {
            trailSlots[i].position.SetActive(true);
        }
        // Naming the mask after the ship is what the cache check at the top compares against.
        mask.name = shipSlot.GetChild(0).name;
        setMask(mask);
    }

    public void enable()
    {
        isEnabled = true;
        // enable and disable toggle the first child and the camera drift together.
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void disable()
    {
        isEnabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void colorShip(GameObject ship)
    {
        // Materials are collected in two passes. The first covers renderers below each direct
        // child. The second covers all renderers of the ship, including its root. Renderers below
        // the children are visited by both passes; setting the hue a second time leaves it at
        // currHue.
        List<Material> materials = new List<Material>();

        for (int i = 0; i < ship.transform.childCount; i++)
        {
            var shipChildren = ship.transform.GetChild(i).GetComponentsInChildren<Renderer>();
            for (int j = 0; j < shipChildren.Length; j++)
            {
                for (int k = 0; k < shipChildren[j].materials.Length; k++)
                {
                    var currMatName = shipChildren[j].materials[k].name;
                    if (currMatName.Contains("playerColor1")
                        || currMatName.Contains("playerEpic")
                        || currMatName.Contains("playerBase")
                        || currMatName.Contains("playerColor2"))
                    {
                        materials.Add(shipChildren[j].materials[k]);
                    }
                }
            }
        }

        var children = ship.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < children.Length; i++)
        {
            for (int j = 0; j < children[i].materials.Length; j++)
            {
                var currMatName = children[i].materials[j].name;
                if (currMatName.Contains("playerColor1")
                    || currMatName.Contains("playerEpic")
                    || currMatName.Contains("playerBase")
                    || currMatName.Contains("playerColor2"))
                {
                    materials.Add(children[i].materials[j]);
                }
            }
        }

        // The hue comes from the level's current color. Each material keeps its own saturation and
        // brightness, and only its hue is replaced.
        float currHue = new HSBColor(LevelColors.instance.getCurrentColor()).h;
        HSBColor hueColor;

        foreach (var mat in materials)
        {
            hueColor = new HSBColor(mat.GetColor("_Color"));
            hueColor.h = currHue;
            mat.SetColor("_Color", hueColor.ToColor());
            // _UnlitColor is recolored only on materials that have that property.
            if (mat.HasProperty("_UnlitColor"))
            {
                hueColor = new HSBColor(mat.GetColor("_UnlitColor"));
                hueColor.h = currHue;
                mat.SetColor("_UnlitColor", hueColor.ToColor());
            }
        }
    }
}
