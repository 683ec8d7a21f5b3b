/*
 * Gives a ScrollRect on the same object a decaying vertical coast after the finger lifts, with a
 * springy pull back when it passes the top or bottom. Pointer and drag callbacks set the velocity
 * and the inertia flag, and Update applies them each frame while no touch is down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollViewInertia : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
    private float velocity = 0;
    private bool bInertia = false;

    private ScrollRect scroll;

    private void Start()
    {
        scroll = GetComponent<ScrollRect>();
    }
    // Update is called once per frame
    private void Update()
    {
        bool bTouchScreen = Input.touchCount > 0;

        if (bInertia && !bTouchScreen)
        {
            // The clamp to -0.1..1.1 lets the view overshoot the normalized range by a tenth
            // before the spring below pulls it back.
            scroll.verticalNormalizedPosition = Mathf.Clamp(scroll.verticalNormalizedPosition + velocity * Time.deltaTime, -0.1f, 1.1f);

            // Friction: at 60 fps velocity keeps about 98% of itself each frame (1 - 1/60).
            velocity *= (1 - Time.deltaTime);

            if (scroll.verticalNormalizedPosition > 1)
            {
                velocity -= Time.deltaTime * 20;

                if (velocity < 0)
                {
                    // Once heading back inward, speed is scaled by overshoot depth over 0.1, so at
                    // 1.05 it halves and the return slows near the edge.
                    velocity *= (scroll.verticalNormalizedPosition - 1) / 0.1f;
                }
            }
            else if (scroll.verticalNormalizedPosition < 0)
            {
                velocity += Time.deltaTime * 20;

                if (velocity > 0)
                {
                    velocity *= scroll.verticalNormalizedPosition * -1 / 0.1f;
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        bInertia = false;
        velocity = 0;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        bInertia = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Converts the drag delta to normalized units per second: dragging 10 px up on a 1000 px
        // screen gives -0.1.
        velocity = eventData.delta.y / Screen.height * -10;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        bInertia = false;
        velocity = 0;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        bInertia = true;
    }

}
