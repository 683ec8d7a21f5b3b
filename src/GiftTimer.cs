/*
 * News-bar entry counting down to the next free gift. It qualifies while freeGiftID is not -1, is
 * below NewsSpawn's freeGiftAmount and the gift is not ready yet. Each update writes the counter
 * string and, once the gift is ready, calls NewsSpawn.setOpenGift.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftTimer : NewsBarBehaviour
{
    Text giftTimer;

    public bool requirements()
    {
        var requirementMet = !(FreeGiftSystem.freeGiftID == -1);

        requirementMet = requirementMet && FreeGiftSystem.freeGiftID < NewsSpawn.instance.freeGiftAmount;

        requirementMet = requirementMet && !FreeGiftSystem.getGiftState();

        return requirementMet;
    }

    public void actionOnTap()
    {

    }

    public void updatedBehaviour(object go)
    {

        GameObject _go = go as GameObject;
        // The Text child named "GiftTimer" is looked up once and cached.
        if (giftTimer == null)
        {
            giftTimer = _go.transform.Find("GiftTimer").GetComponent<Text>();
        }
        giftTimer.text = FreeGiftSystem.getCounterString();

        if (FreeGiftSystem.getGiftState() && NewsSpawn.instance != null)
        {
            NewsSpawn.instance.setOpenGift();
        }
    }

    public void unPause()
    {

    }

    public bool isHidden()
    {
        return false;
    }
}
