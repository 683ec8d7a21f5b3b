/*
 * Singleton that slides the news bar away. rewind plays the target tween backwards at once and the
 * background tween 0.3 s later, plays a sweep-out sound and runs any pending hideAction once. The
 * Background setter also caches a DestroyWithDelay from the background, which rewindBG enables
 * after reversing it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class HideNewsBar : MonoBehaviour
{
	public static HideNewsBar instance;

    [HideInInspector]
    public DOTweenAnimation background; // tween to rewind background with target

    [HideInInspector]
    public DOTweenAnimation target; //tween to rewind other things to
	
    private DestroyWithDelay destroyWithDelay;
    public System.Action hideAction;

    public DOTweenAnimation Background
    {
        get { return background;}
        set
        {
            background = value;
            destroyWithDelay = background.GetComponent<DestroyWithDelay>();
        }
    }

    void Start ()
	{
		instance = this;
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	public void rewind()
	{  
		if(target != null) target.DOPlayBackwards ();
		if (Background != null)
			Invoke ("rewindBG", 0.3f);

        AudioManager.instance.playMenuSound("mainmenusweepout");
	    if (hideAction != null)
	    {
	        hideAction.Invoke();
	        // Cleared after running so a later rewind does not repeat the same action.
	        hideAction = null;
	    }
	}

    void rewindBG()
    {
        if (Background != null)
        {
            Background.DOPlayBackwards();

            if (destroyWithDelay != null)
            {
                destroyWithDelay.enabled = true;    
            }
        }
    }

    /// <summary>
    /// Disabling the bar also disables each of its direct children.
    /// </summary>
    void OnDisable()
    {
        for (var i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
