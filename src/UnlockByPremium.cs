/*
 * Unlocks its sibling character at Start when GameManager.DoubledGems is true and a
 * CharacterSelectionManager exists, then destroys its own object; a tap instead hides the top bar
 * if present and opens the premium screen.
 */
using UnityEngine;
using DG.Tweening;

public class UnlockByPremium : MonoBehaviour {
    static bool click = false;
    public CharacterData data;
    public DOTweenAnimation[] anims;
    bool leftApp = false;

    void Start()
    {
        data = transform.parent.GetComponentInChildren<CharacterData>();
        if (GameManager.DoubledGems)
        {
            click = GameManager.DoubledGems;
            // Unlike the like and follow unlockers, this path uses the manager's static instance,
            // checks for nulls and saves no flag; the condition is read from GameManager on each
            // Start.
            if (data != null && click && CharacterSelectionManager.instance != null)
            {
                CharacterSelectionManager.instance.unlockShip(data.id);
                CharacterSelectionManager.instance.refreshShip(data.id);
                CharacterSelectionManager.instance.moveToCharacter(data.id);
                GameAnalyticsManager.instance.reportProgress("Character:Unlocked:" + (CharactersHolder.unlocked).ToString());
                GameCenterController.instance.reportProgress();
                Destroy(gameObject);
            }
        }
    }

    public void OnMouseUp()
    {
        if(TopBar.instance!=null)
        TopBar.instance.hide();
        ScreenManager.instance.showPremiumScreen();
    }
}
