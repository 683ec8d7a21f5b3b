/*
 * Fills this object with copies of the name prefabs, then scrolls it upward and raises onComplete
 * once the scroll has had time to finish; init starts the sequence.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.Events;

public class NameList : MonoBehaviour
{
    public GameObject[] groupNames;
    public UnityEvent onComplete;
    public DG.Tweening.Ease easing;
    public float duration;

    public void init()
    {
        StartCoroutine(initialize());
    }

    IEnumerator initialize()
    {
        // The loop is inclusive, so groupID 2 gives lastIndex 32 and 33 entries, taken in turn
        // from groupNames 0, 1 and 2.
        var lastIndex = 30 + CharactersHolder.groupID;
        
        for (int i = 0; i <= lastIndex; i++)
        {
            GameObject entry = Instantiate(groupNames[i%3], transform.position, transform.rotation);
            entry.transform.SetParent(transform);
            entry.transform.localScale = Vector3.one;

        }

        // Waits one frame before animate reads this object's size.
        yield return null;

        StartCoroutine(animate());
    }

    IEnumerator animate()
    {
        yield return new WaitForSeconds(0.5f);

        // The tween snaps to whole units and ends at the absolute value of the height minus 200.
        var anim = transform.DOLocalMoveY(Mathf.Abs(GetComponent<RectTransform>().sizeDelta.y - 200), duration, true).SetEase(easing);
        anim.Play();

        yield return new WaitForSeconds(duration);
        onComplete.Invoke();


    }
}
