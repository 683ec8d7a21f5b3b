/*
 * Scrolls a UI content rect sideways, moving it ten times each drag's pointer x delta.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenView : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
    public RectTransform content;
    /// <summary>
    /// Tracked separately, so y stays 0 and outside changes are overwritten.
    /// </summary>
    Vector2 position;

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData data)
    {
        position.x += data.delta.x * 10f;
        content.anchoredPosition = position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
