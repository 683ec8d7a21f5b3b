/*
 * The last enabled skip button registers statically, and OnSkipPress runs its click listeners from
 * code.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviveSkipButton : MonoBehaviour
{
    public static ReviveSkipButton activeInstance;

    public void OnEnable()
    {
        activeInstance = this;
    }

    public void OnSkipPress()
    {
        GetComponent<Button>().onClick.Invoke();
    }
}
