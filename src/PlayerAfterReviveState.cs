/*
 * Gives a revived player a short grace period. On enable it gathers every child renderer's
 * materials and their colors, then a coroutine keeps the object tagged "Temp" for
 * disabledCollisionDuration seconds before restoring the old tag, hiding canvas and removing
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAfterReviveState : MonoBehaviour {

    Material[] mats;
    Color[] colors;
    public GameObject canvas;
    int amount;
    const float animStep = 0.02f;
    public float disabledCollisionDuration = 1f;

    private void OnEnable()
    {
        List<Material> materialList = new List<Material>();
        List<Color> colorList = new List<Color>();

        foreach (Renderer rend in GetComponentsInChildren<Renderer>()) {
            for (int i = 0; i < rend.materials.Length; i++) {
                materialList.Add(rend.materials[i]);
                colorList.Add(rend.materials[i].color);
            }
        }

        mats = materialList.ToArray();
        colors = colorList.ToArray();
        amount = mats.Length;

        StartCoroutine(blockCollision());
    }

    /// <summary>
    /// Swaps the tag to "Temp" for disabledCollisionDuration seconds, counted in 0.02 s steps, then
    /// restores the original tag, hides the canvas and removes this component.
    /// </summary>
    IEnumerator blockCollision()
    {
        // The current tag is stored first because the end of the coroutine restores exactly this
        // value; with the default 1 second and 0.02 s steps the loop waits about 50 times.
        string tagHolder = gameObject.tag;
        gameObject.tag = "Temp";

        float elapsed = 0;
        while (elapsed < disabledCollisionDuration) {
            yield return new WaitForSeconds(animStep);
            elapsed += animStep;
        }

        gameObject.tag = tagHolder;

        canvas.SetActive(false);
        // Destroys only this component, so the player object stays and another grace period needs
        // a fresh component.
        Destroy(this);
    }
}
