/*
 * When any collider enters this trigger, restarts from the beginning every DOTweenAnimation on
 * each listed transform.
 */
using UnityEngine;
using DG.Tweening;

public class MultipleObjectsMover : MonoBehaviour
{
    public Transform[] objectsToTrigger;

    void OnTriggerEnter(Collider other)
    {
        foreach (Transform t in objectsToTrigger)
        {
            var anims = t.GetComponents<DOTweenAnimation>();

            foreach (var anim in anims)
            {
                anim.DORewind();
                anim.DOPlay();
            }
        }
    }
}
