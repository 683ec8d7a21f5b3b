/*
 * Tweens the local position with DOTween. Start stores the starting point, moveToX slides along X
 * with snapping, and restart tweens back without snapping.
 */
using UnityEngine;
using DG.Tweening;

public class UIAnimController : MonoBehaviour
{
    public float duration;
    Vector3 startValue;

    // Use this for initialization
    void Start()
    {
        startValue = transform.localPosition;
    }

    public void moveToX(float targetPos)
    {
        transform.DOLocalMoveX(targetPos, duration, true);
    }

    public void restart()
    {
        transform.DOLocalMove(startValue, duration, false);
    }
}
