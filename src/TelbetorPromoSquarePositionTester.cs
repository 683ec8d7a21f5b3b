/*
 * Converts this object's world position to viewport coordinates through the UI camera, flipping y
 * so that 0 is the top, and caches the result.
 */
using UnityEngine;

public class TelbetorPromoSquarePositionTester : MonoBehaviour
{
    public float posX;
    public float posY;
    public Camera uiCamera;

    private Vector2 adPosition = Vector2.zero;

    public Vector2 getPosition()
    {
        // Vector2.zero serves as "not yet computed", so a position of exactly (0,0) is recomputed
        // on every call.
        if (adPosition != Vector2.zero)
            return adPosition;
        var viewportPosition = uiCamera.WorldToViewportPoint(transform.position);
        // Viewport y 0.25 becomes 0.75, measured from the top.
        viewportPosition.y = 1 - viewportPosition.y;
        Debug.LogFormat("viewport position {0}", viewportPosition);
        adPosition = new Vector2(viewportPosition.x, viewportPosition.y);
        return adPosition;
    }
}
