/*
 * News-bar entry that shows gem progress toward a character. It qualifies when some locked common,
 * rare or epic character needs no follow or like to unlock and the player cannot yet afford the
 * character price. Updates write "gems/price" into the text tagged NewsBarTarget, and a tap opens
 * the get-more-gems screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewSphereProgress : NewsBarBehaviour
{
    bool bTapped = false;
    public Vector3 pos;
    private Text remainingGems;

    public bool requirements ()
	{
	    bool requirmentMet = false;
	    foreach (var group in CharactersHolder.staticCharGroups)
	    {
	        if (group.name.Equals("common") || group.name.Equals("rare") || group.name.Equals("epic"))
	        {
	            foreach (var _char in group.charactersList)
	            {
	                var characterData = _char.GetComponent<CharacterData>();
	                if (!characterData.bUnlocked && !characterData.followToUnlock && !characterData.likeToUnlock)
	                {
	                    requirmentMet = true;
	                }
	            }
	        }
	    }

        var charPrice = CharactersHolder.instance.getCharacterPrice();

	    // Having enough gems withholds this bar; for example, 120 gems against a price of 100
	    // gives false.
	    if (requirmentMet && StatisticsData.getCurrency() >= charPrice)
	    {
	        requirmentMet = false;
	    }

		return requirmentMet;
	}

	public void actionOnTap ()
	{
		ScreenManager.instance.showScreen (ScreenManager.screenName.getMoreGems);
	}

	public void updatedBehaviour (object go)
	{
        // The target text is searched once and cached; if several texts are tagged, the last one
        // wins.
        if (remainingGems == null)
        {
            var texts = ((GameObject) go).GetComponentsInChildren<Text>();
            foreach (var text in texts)
            {
                if (text.gameObject.CompareTag("NewsBarTarget"))
                {
                    remainingGems = text;
                }
            }
        }

	    int charPrice = CharactersHolder.instance.getCharacterPrice();

		remainingGems.text = StatisticsData.getCurrency() + "/" + charPrice;
	}

	public void unPause ()
	{

	}

	public bool isHidden ()
	{
		return false;
	}
}
