/*
 * Unlocks a like-gated character after a tap followed by the app pausing, or at Start when the
 * flag saved under "UnlockByLiking" is still true. Tapping sets the shared static click flag,
 * saves it and starts a coroutine that opens GameMenu's facebookPageAndroid, then facebookURL half
 * a second later. Either completion path unlocks, refreshes and scrolls to the sibling
 * CharacterData's ship through the parent CharacterSelectionManager, reports progress and saves
 * the flag as false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class UnlockByLiking : MonoBehaviour
{
    /// <summary>
    /// One flag shared by all UnlockByLiking components, which a tap on any of them sets.
    /// </summary>
    static bool click = false;
    public CharacterData data;
    public DOTweenAnimation[] anims;

    bool leftApp;

    void Start()
    {
        data = transform.parent.GetComponentInChildren<CharacterData>();
        if (ES2.Exists("UnlockByLiking"))
        {
            click = ES2.Load<bool>("UnlockByLiking");
            if (click)
            {
                transform.parent.GetComponentInParent<CharacterSelectionManager>().unlockShip(data.id);
                transform.parent.GetComponentInParent<CharacterSelectionManager>().refreshShip(data.id);
                transform.parent.GetComponentInParent<CharacterSelectionManager>().moveToCharacter(data.id);
                GameAnalyticsManager.instance.reportProgress("Character:Unlocked:" + (CharactersHolder.unlocked).ToString());
                GameCenterController.instance.reportProgress();
                ES2.Save<bool>(false, "UnlockByLiking");
                Destroy(gameObject);
            }
        }
    }

    public void OnMouseUp()
    {
        click = true;
        ES2.Save<bool>(true, "UnlockByLiking");
        openFacebook();
    }

    void openFacebook()
    {
        StartCoroutine("OpenFacebookPage");
    }

    IEnumerator OpenFacebookPage()
    {
        Application.OpenURL(GameMenu.instance.facebookPageAndroid);
        yield return new WaitForSeconds(0.5f);
        // While leftApp is false, the fallback URL opens; otherwise the flag is cleared.
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL(GameMenu.instance.facebookURL);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A pause alone does nothing; a tap must have set click first.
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
            ES2.Save<bool>(false, "UnlockByLiking");
            // Destroys this component only, leaving the object in place, unlike Start, which
            // destroys the object.
            Destroy(this);
        }
    }
}
