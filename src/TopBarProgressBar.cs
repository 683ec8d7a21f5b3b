/*
 * Slides this canvas into place and holds it above other UI. moveIn saves the sorting order and
 * moves the canvas to the Foreground layer at order 10000. It lerps from the anchored position
 * plus startOffset back to that position over duration seconds, then waits until ScreenManager
 * reports empty before restoring the order.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class TopBarProgressBar : MonoBehaviour
{
    public static TopBarProgressBar instance;
    Canvas canv;
    RectTransform tran;
    public Vector2 startOffset = new Vector2(0, -100);

    public float duration = 0.3f;

    private void Awake()
    {
        instance = this;
        canv = GetComponent<Canvas>();
        tran = GetComponent<RectTransform>();
    }

    public void moveIn()
    {
        StartCoroutine(moveInAnim());
    }

    private IEnumerator moveInAnim()
    {
        int originalSortingOrder = canv.sortingOrder;
        canv.sortingLayerName = "Foreground";
        canv.sortingOrder = 10000;

        Vector3 startPosition = tran.anchoredPosition + startOffset;
        Vector3 finalPosition = tran.anchoredPosition;
        tran.anchoredPosition = startPosition;
        for (float f = 0f; f < duration; f += Time.deltaTime)
        {
            tran.anchoredPosition = Vector2.Lerp(startPosition, finalPosition, f / duration);
            yield return null;
        }
        tran.anchoredPosition = finalPosition;

        yield return new WaitUntil(() => ScreenManager.instance.isManagerEmpty());
        // Layer ID 0 is Unity's Default sorting layer; only the order is put back from the saved
        // value.
        canv.sortingLayerID = 0;
        canv.sortingOrder = originalSortingOrder;

    }

}
