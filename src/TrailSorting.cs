/*
 * Applies the chosen sorting layer and order to trailRenderer at Start; the context menu entry
 * reapplies them, and the field must be assigned by hand.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailSorting : MonoBehaviour
{
    public string sortingLayerName;
    public int sortingOrder;

    public TrailRenderer trailRenderer;

    void Start()
    {
        SetSortingLayer();
    }

    [ContextMenu("Set Sorting Layer")]
    void SetSortingLayer()
    {
        trailRenderer.sortingLayerName = sortingLayerName;
        trailRenderer.sortingOrder = sortingOrder;
    }
}
