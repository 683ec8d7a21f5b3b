/*
 * Sets the active state on a GameObject and, by recursion, on every descendant.
 */
using UnityEngine;

public static class MyExtensions
{
    public static void SetActiveRecursivelyLegacy(this GameObject go, bool active)
    {
        go.SetActive(active);
            
        foreach(Transform child in go.transform)
            SetActiveRecursivelyLegacy(child.gameObject, active);
    }
}
