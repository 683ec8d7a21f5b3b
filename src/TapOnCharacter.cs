/*
 * Handles a tap on a character slot: a locked premium character opens the premium screen, other
 * locked ones are ignored, and unlocked ones pass index to the parent CharacterSelectionManager.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TapOnCharacter : MonoBehaviour
{
    public int index;
    public CharacterSelectionManager charSelect;
    public ScrollRect scrollview;
    float time;
    CharacterData data;

    void Awake()
    {
        charSelect = GetComponentInParent<CharacterSelectionManager>();
        scrollview = GetComponentInParent<ScrollRect>();
        data = transform.parent.GetComponentInChildren<CharacterData>();
    }

    public void selectCharacter()
    {
        // Fetched again if Awake found no CharacterData among the parent's children.
        if (data == null)
        {
            data = transform.parent.GetComponentInChildren<CharacterData>();
        }
        if (data.bUnlocked == false && data.premiumUnlock)
        {
            ScreenManager.instance.showPremiumScreen();
        }
        if (!data.bUnlocked)
        {
            return;
        }
        charSelect.tapOnCharacter(index);
    }
}
