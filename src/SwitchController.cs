using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SwitchController : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
{
    /// <summary>
    /// Static flag shared by all switches; it is set on pointer down so the click after a press
    /// does not toggle a second time, and that click clears it.
    /// </summary>
    public static bool clicked = false;
    public Switch _switch;
    private bool isOn = false;
    private Vector2 startPos = new Vector2();

    public void OnPointerClick(PointerEventData eventData)
    {
        if (clicked)
        {
            clicked = false;
            return;
        }

        _switch.InternalToggle();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        startPos = eventData.position;
        clicked = true;
        // Scroll views are locked while a switch is pressed so the swipe does not scroll them.
        CustomScrollView.instance.bDisable = true;
        ScrollViewLocker.instance.bDisable = true;
    }


    public override void OnPointerExit(PointerEventData eventData)
    {
        // Only a press that leaves the control ends; a pointer passing over it changes nothing.
        if (!clicked)
            return;
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Vector2 inputDiff = (eventData.position - startPos).normalized;
            // A swipe to the right turns the switch off and any other direction turns it on; a
            // non-left button keeps the last state.
            isOn = inputDiff.x <= 0;
        }
        // Exit does up's work, so leaving the control also ends the press and unlocks scrolling;
        // no click follows it, so it clears the flag too.
        clicked = false;
        _switch.SetToggle(isOn);
        CustomScrollView.instance.bDisable = false;
        ScrollViewLocker.instance.bDisable = false;
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Vector2 inputDiff = (eventData.position - startPos).normalized;
            isOn = inputDiff.x <= 0;
        }
        _switch.SetToggle(isOn);
        CustomScrollView.instance.bDisable = false;
        ScrollViewLocker.instance.bDisable = false;
    }

    public void OnSubmit(BaseEventData eventData)
    {
    }

    public void Rebuild(CanvasUpdate executing)
    {
    }

    public void LayoutComplete()
    {
    }

    public void GraphicUpdateComplete()
    {
    }

    Transform ICanvasElement.transform
    {
        get { return transform; }
    }

    bool ICanvasElement.IsDestroyed()
    {
        return IsDestroyed();
    }
}
