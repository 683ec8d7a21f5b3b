/*
 * News-bar entry shown until the "doubledGems" flag read through ES2 is true, with a missing key
 * counting as not doubled; tapping opens the premium screen when a ScreenManager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleGems : NewsBarBehaviour
{
    private bool bHidden = false;
    public Vector3 pos;

    public bool requirements()
    {
        return !(ES2.Exists("doubledGems") && ES2.Load<bool>("doubledGems"));
    }

    public void actionOnTap()
    {
        if (ScreenManager.instance)
        {
            ScreenManager.instance.showPremiumScreen();
        }
    }

    public void unPause()
    {

    }

    public void updatedBehaviour(object go)
    {

    }

    public bool isHidden()
    {
        return bHidden;
    }
}
