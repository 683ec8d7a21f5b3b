/*
 * News-bar entry whose requirements always return false. updatedBehaviour marks it showing while
 * not hidden and, once it is both showing and hidden, clears the flag and hides
 * TelbetorPromoSquareController; bHidden is never set in this class.
 */
using UnityEngine;

public class TelbetorPromoSquare : NewsBarBehaviour
{
    private bool bHidden = false;
    public Vector3 pos;
    public bool isShowing;

    public bool requirements()
    {
        return false;
    }

    public void actionOnTap()
    {

    }

    public void unPause()
    {

    }

    public void updatedBehaviour(object go)
    {
        if (!isShowing && !bHidden)
        {
            isShowing = true;
        }
        else if (isShowing && bHidden)
        {
            isShowing = false;
            TelbetorPromoSquareController.instance.hide();
        }
    }

    public bool isHidden()
    {
        return bHidden;
    }
}
