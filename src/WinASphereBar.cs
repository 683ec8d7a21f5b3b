/*
 * News-bar entry that offers buying a character. It qualifies when a purchasable group has a
 * locked character needing no follow or like, the player can afford the character price, and
 * ChallengesManager.challengeIterator is at least 3. A tap calls GameMenu's buyCharacter; once
 * sphereBuyed is set, the next update rewinds the bar a single time.
 */
using UnityEngine;

public class WinASphereBar : NewsBarBehaviour
{
    public static WinASphereBar instance;

    public bool sphereBuyed = false;
    public bool bHidden = false;
    public static bool bHideOnce = true;
    public static bool bWinASphereBar = false;

    /// <summary>
    /// Constructing an instance re-arms the one-time hide through the shared static flags and
    /// registers it as the instance.
    /// </summary>
    public WinASphereBar()
    {
        instance = this;
        bHideOnce = true;
        bWinASphereBar = true;
    }

    public bool requirements ()
    {
        bool requirmentMet = false;
        foreach (var group in CharactersHolder.staticCharGroups)
        {
            if (group.canBeBought)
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

        int characterPrice = CharactersHolder.instance.getCharacterPrice();

        // Example: with 90 gems against a price of 100 the bar is withheld.
        if (requirmentMet && StatisticsData.getCurrency() < characterPrice)
        {
            requirmentMet = false;
        }

        if (ChallengesManager.challengeIterator < 3)
        {
            requirmentMet = false;
        }

        return requirmentMet;
    }
    
    public void actionOnTap ()
    {
        GameMenu.instance.buyCharacter();
    }

    public void updatedBehaviour (object go)
    {
        if (sphereBuyed && bHideOnce)
        {
            HideNewsBar.instance.rewind();
            bHidden = true;
            bHideOnce = false;
            bWinASphereBar = false;
        }
    }

    public void unPause ()
    {
    
    }

    public bool isHidden ()
    {
        return bHidden;
    }
}
