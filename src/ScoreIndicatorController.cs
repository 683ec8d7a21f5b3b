/*
 * Marks one score milestone on the track and reacts when the player reaches it. Start builds a
 * mirrored copy of the marker's own children below it and tints every material in the hierarchy
 * whose name contains "ScoreIndicatorParticle" with the level's current color. When an object
 * tagged Player enters the trigger, the marker plays its particles at the player's position,
 * writes its label into the shared Text, hides an optional object and plays a sound. It
 * deactivates itself once the particles stop. recolor fades the same materials toward the color
 * LevelColors returns for getColor() over one second, keeping each material's own alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreIndicatorController : MonoBehaviour
{
    public ParticleSystem particles;
    public GameObject turnOffOnCollision;
    public string indicatorText;

    public Text targetText;

    void Start()
    {
        // Snapshot the original children first, because each copy is parented here and raises
        // childCount; the copy loop also caches the count so copies are never copied again.
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            children.Add(this.transform.GetChild(i).gameObject);
        }

        for (int i = 0, j = children.Count; i < j; i++)
        {
            GameObject copy = Instantiate(children[i], this.transform);
            // Negating local y mirrors the child across the marker's plane, so a child at y = 0.5
            // gets a copy at y = -0.5.
            copy.transform.localPosition = new Vector3(copy.transform.localPosition.x, copy.transform.localPosition.y * -1, copy.transform.localPosition.z);
            Renderer[] rends = copy.GetComponentsInChildren<Renderer>();
            for (int k = 0; k < rends.Length; k++)
            {
                // Copies are drawn behind renderers left at the default sorting order of 0.
                rends[k].sortingOrder = -1;
            }
        }

        List<Material> materials = new List<Material>();
        findMaterialsWithName("ScoreIndicatorParticle", gameObject, ref materials);
        int m, materialCount = materials.Count;
        for (m = 0; m < materialCount; m++)
        {
            Color color = LevelColors.instance.getCurrentColor();
            // Only the RGB channels follow the level color; each material keeps its own alpha.
            color.a = materials[m].GetColor("_TintColor").a;
            materials[m].SetColor("_TintColor", color);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag("Player")) return;

        particles.transform.position = other.transform.position;
        particles.gameObject.SetActive(true);

        targetText.text = indicatorText;
        targetText.gameObject.SetActive(true);

        if (turnOffOnCollision != null)
            turnOffOnCollision.SetActive(false);

        AudioManager.instance.playIndicatorSound();
        StartCoroutine(disable());
    }

    IEnumerator disable()
    {
        // WaitUntil polls once per frame, so deactivation happens on the first frame the particle
        // system reports stopped.
        yield return new WaitUntil(() => particles.isStopped); 
        gameObject.SetActive(false);
    }

    public void recolor()
    {
        StartCoroutine(recoloring(1f));
    }

    IEnumerator recoloring(float duration)
    {
        Color startColor = LevelColors.instance.getCurrentColor();
        Color targetColor = LevelColors.instance.getSpecifiedColor(LevelColors.instance.getColor());

        List<Material> mats = new List<Material>();
        findMaterialsWithName("ScoreIndicatorParticle", gameObject, ref mats);
        int matsCount = mats.Count;
        // t grows by frame time, so the blend fraction t / duration runs from 0 toward 1; with
        // duration 1 and t = 0.5 the color is halfway between start and target.
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            for (int i = 0; i < matsCount; i++)
            {
                Color color = Color.Lerp(startColor, targetColor, t / duration);
                color.a = mats[i].GetColor("_TintColor").a;
                mats[i].SetColor("_TintColor", color);
            }
            yield return null;
        }
        // The loop exits before t reaches duration, so this pass writes the exact target color.
        for (int i = 0; i < matsCount; i++)
        {
            Color color = targetColor;
            color.a = mats[i].GetColor("_TintColor").a;
            mats[i].SetColor("_TintColor", color);
        }
    }

    /// <summary>
    /// Walks the hierarchy depth-first, appending matches by substring to result without clearing
    /// it; a renderer with several matching materials contributes each one.
    /// </summary>
    private void findMaterialsWithName(string nameOfMaterial, GameObject target, ref List<Material> result)
    {
        Renderer targetRenderer = target.GetComponent<Renderer>();
        if (targetRenderer != null)
        {
            for (int i = 0; i < targetRenderer.materials.Length; i++)
            {
                if (targetRenderer.materials[i].name.Contains(nameOfMaterial))
                {
                    result.Add(targetRenderer.materials[i]);
                }
            }
        }
        int j = 0;
        while (j < target.transform.childCount)
        {
            findMaterialsWithName(nameOfMaterial, target.transform.GetChild(j).gameObject, ref result);
            j++;
        }
    }
}
