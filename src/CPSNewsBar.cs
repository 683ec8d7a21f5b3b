/*
 * News-bar entry offered only while ads are not hidden and CPS content is downloaded; a tap opens
 * the store page for getGameToPromote's bundleId, and isHidden stays false here.
 */
using UnityEngine;
using Spine.Unity;
using RenderHeads.Media.AVProVideo;
using UnityEngine.UI;

public class CPSNewsBar : NewsBarBehaviour
{
    private bool bHidden = false;
    public Vector3 pos;

    public bool requirements ()
    {
	    return !GameManager.HideAds && CPS.Instance.isDownloaded;
    }

    public void actionOnTap ()
    {
		var game = CPS.Instance.getGameToPromote ();
		Application.OpenURL("market://details?id="+game.bundleId);
    }

    public void unPause ()
    {
    
    }

    public void updatedBehaviour (object go)
    {
    
    }

    public bool isHidden ()
    {
        return bHidden;
    }
}
