/*
 * Unlocks a follow-gated character when the player taps it and the app then goes to the
 * background, or on a later Start while the saved "UnlockByFollow" flag is still true. A tap sets
 * the static click flag, saves it and opens GameMenu's instagramPage, with instagramURL as a
 * second URL after half a second. Both completion paths unlock, refresh and focus the sibling
 * CharacterData's ship through the parent CharacterSelectionManager, report progress and clear the
 * saved flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class UnlockByFollow : MonoBehaviour
{
    /// <summary>
    /// Static, so every UnlockByFollow in the scene shares it.
    /// </summary>
    static bool click = false;
    public CharacterData data;
    public DOTweenAnimation[] anims;

    bool leftApp;

	void Start ()
    {
        data = transform.parent.GetComponentInChildren<CharacterData>();
        if (ES2.Exists("UnlockByFollow"))
        {
            click = ES2.Load<bool>("UnlockByFollow");
            if (click)
            {
                transform.parent.GetComponentInParent<CharacterSelectionManager>().unlockShip(data.id);
                transform.parent.GetComponentInParent<CharacterSelectionManager>().refreshShip(data.id);
                transform.parent.GetComponentInParent<CharacterSelectionManager>().moveToCharacter(data.id);
                GameAnalyticsManager.instance.reportProgress("Character:Unlocked:" + (CharactersHolder.unlocked).ToString());
                GameCenterController.instance.reportProgress();
                ES2.Save<bool>(false, "UnlockByFollow");
                Destroy(gameObject);
            }
        }
	}

    public void OnMouseUp()
    {
        click = true;
        ES2.Save<bool>(true, "UnlockByFollow");
        openInstagram();
    }

    void openInstagram()
    {
        StartCoroutine("OpenInstagramPage");
    }

    /// <summary>
    /// The second URL opens only while leftApp is false; otherwise leftApp is just reset.
    /// </summary>
    IEnumerator OpenInstagramPage()
    {
        Application.OpenURL(GameMenu.instance.instagramPage);
        yield return new WaitForSeconds(0.5f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL(GameMenu.instance.instagramURL);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Needs both an earlier tap and a pause, so pausing without tapping does nothing.
        if (click && pauseStatus)
        {
            for (int i = 0; i < anims.Length; i++)
            {
                anims[i].DOPlay();
            }
            transform.parent.GetComponentInParent<CharacterSelectionManager>().unlockShip(data.id);
            transform.parent.GetComponentInParent<CharacterSelectionManager>().refreshShip(data.id);
            transform.parent.GetComponentInParent<CharacterSelectionManager>().moveToCharacter(data.id);
            GameAnalyticsManager.instance.reportProgress("Character:Unlocked:" + (CharactersHolder.unlocked).ToString());
            GameCenterController.instance.reportProgress();
            ES2.Save<bool>(false, "UnlockByFollow");
            // Removes only this component, whereas the Start path destroys the whole object.
            Destroy(this);
        }
    }
}
