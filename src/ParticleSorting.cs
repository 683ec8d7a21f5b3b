/*
 * Applies the chosen sorting layer and order to particleRenderer at Start; the context menu entry
 * fills that field from this object's ParticleSystem.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSorting : MonoBehaviour
{
    public string sortingLayerName;
    public int sortingOrder;
    public Renderer particleRenderer;

    void Start()
    {
        particleRenderer.sortingLayerName = sortingLayerName;
        particleRenderer.sortingOrder = sortingOrder;
    }


    [ContextMenu("Get Particle Renderer")]
    void SetSortingLayer()
    {
        particleRenderer = GetComponent<ParticleSystem>().GetComponent<Renderer>();
    }
}
