/*
 * Deactivates its object once CharactersHolder's tallies show every purchasable character
 * unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideBuyButton : MonoBehaviour {

    void Update ()
    {
        if (CharactersHolder.unlockedBuyable == CharactersHolder.amountOfShipsToBuy)
        {
            gameObject.SetActive(false);
        }
    }
}
