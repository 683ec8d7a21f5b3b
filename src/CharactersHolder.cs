/*
 * Holds the inspector-assigned character groups, mirrors them in static fields, and keeps running
 * tallies of unlocked, locked and purchasable characters that set the purchase price. Awake
 * publishes the groups and the instance, then init strips null entries, initializes each
 * CharacterData, assigns ids and loads the saved unlock iterators. Later, refresh rebuilds the
 * tallies from the static groups, and canUnlock calls it before pricing. unlockNextSphere passes
 * rank and secret rewards to unlockRank and unlockSecret, which unlock the next entry of the
 * "ranks" or "secrets" group, save the advanced iterator and have CharacterSelectionManager
 * refresh and select that entry.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CharactersHolder : MonoBehaviour
{
    /// <summary>
    /// Group index 1 is the default until a saved "grID" is loaded through groupID or a new value
    /// is set.
    /// </summary>
    static int grID = 1;
    public static CharactersHolder instance;
    public CharacterGroup[] charGroups;
    public static CharacterGroup[] staticCharGroups;
    /// <summary>
    /// After init or refresh this holds the total character count minus one, which is the highest
    /// id when ids run from 0.
    /// </summary>
    public static int countAll;
    public int shipPrice = 150;
    public int priceIncreaser = 10;
    /// <summary>
    /// These tallies change only in init and refresh; refresh zeroes them first, while init adds to
    /// their current values.
    /// </summary>
    public static int amountOfShipsToBuy = 0;
    public static int unlocked = 0;
    public static int unlockedBuyable = 0;
    public static int locked = 0;
    static int chID = 0;

    /// <summary>
    /// The getter reloads the saved "chID" whenever one exists and caches it in chID; the setter
    /// stores and saves at once, so the choice survives restarts.
    /// </summary>
    public static int characterID
    {
        get
        {
            if (ES2.Exists("chID"))
            {
                chID = ES2.Load<int>("chID");
            }
            return CharactersHolder.chID;
        }

        set
        {
            chID = value;
            ES2.Save<int>(chID, "chID");
        }
    }

    /// <summary>
    /// Uses the same load-on-read, save-on-write pattern as characterID, under the key "grID".
    /// </summary>
    public static int groupID
    {
        get
        {
            if (ES2.Exists("grID"))
            {
                grID = ES2.Load<int>("grID");
            }
            return CharactersHolder.grID;
        }

        set
        {
            grID = value;
            ES2.Save<int>(grID, "grID");
        }
    }

    /// <summary>
    /// Index of the next character to unlock in the "ranks" group, saved after each unlock.
    /// </summary>
    public static int rankSpheresIterator = 0;
    /// <summary>
    /// Rank character j, counting from 1, unlocks once the player's rank reaches j times this
    /// value; with 5 and rank 12, the first two unlock.
    /// </summary>
    public int characterRewardRankFactor = 5;
    public static int secretSpheresIterator = 0;
    public bool unlockAllCharacters;

    void Awake()
    {
        // Shares the same array, so refresh later walks the very lists that init pruned.
        staticCharGroups = charGroups;
        instance = this;
        init();
    }

    public void init()
    {
        for (int j = 0; j < charGroups.Length; j++)
        {
            CharacterGroup charGroup = charGroups[j];
            List<GameObject> charactersList = charGroup.charactersList;
            int count = charactersList.Count;
            for (int i = 0; i < count; i++)
            {
                // Removing a null shifts the next item into slot i, so i steps back and count
                // shrinks to keep the loop in range.
                if (charactersList[i] == null)
                {
                    charactersList.RemoveAt(i);
                    i--;
                    count--;
                }
                else
                {
                    CharacterData characterData = charactersList[i].GetComponent<CharacterData>();
                    characterData.init();
                    // Ids continue across groups: with groups of 4 and 3 entries, the first gets
                    // ids 0 to 3 and the second gets 4 to 6.
                    characterData.id = countAll + i;
                    if (characterData.bUnlocked)
                    {
                        unlocked++;
                    }
                    // Only buyable groups feed the price tallies; like/follow characters never
                    // count toward amountOfShipsToBuy or unlockedBuyable, though locked ones still
                    // add to locked.
                    if (charGroup.canBeBought)
                    {
                        if (!ShipUnlockByClick(characterData))
                        {
                            amountOfShipsToBuy++;
                        }
                        if (!characterData.bUnlocked)
                        {
                            locked++;
                        }
                        else
                        {
                            if (!ShipUnlockByClick(characterData))
                            {
                                unlockedBuyable++;
                            }
                        }
                    }
                }
            }
            countAll += charactersList.Count;
        }


        countAll--;

        // When nothing is saved, each iterator keeps its current value.
        if (ES2.Exists("rankSpheresIterator"))
        {
            rankSpheresIterator = ES2.Load<int>("rankSpheresIterator");
        }
        if (ES2.Exists("secretSpheresIterator"))
        {
            secretSpheresIterator = ES2.Load<int>("secretSpheresIterator");
        }
    }

    /// <summary>
    /// True for characters unlocked by a like or follow action rather than by purchase.
    /// </summary>
    static bool ShipUnlockByClick(CharacterData chData)
    {
        return chData.likeToUnlock || chData.followToUnlock;
    }

    public int getCharacterPrice()
    {
        // The price rises by priceIncreaser for each bought character beyond the first: 3 unlocked
        // buyable gives 150 + 2 × 10 = 170.
        return shipPrice + (unlockedBuyable - 1) * priceIncreaser;
    }

    public GameObject getSelectedPrefab()
    {
        // Reads the cached fields directly, so it reflects the last value read or set through
        // groupID and characterID, which may differ from the saved one.
        return staticCharGroups[grID].charactersList[chID];
    }

    public void initialRanksCheck()
    {
        int playerRank = StatisticsData.rank;
        bool hasChanged = false;
        for (int i = 0; i < charGroups.Length; i++)
        {
            CharacterGroup cg = charGroups[i];
            if (cg.groupName.Equals("ranks"))
            {
                int chGroupCount = cg.charactersList.Count;
                // j starts at 1 so the first character needs one full factor of rank; its list
                // index is j - 1.
                for (int j = 1; j <= chGroupCount; j++)
                {
                    if (j * characterRewardRankFactor <= playerRank)
                    {
                        GameObject go = cg.charactersList[j - 1];
                        CharacterData characterData = go.GetComponent<CharacterData>();
                        // unlock is called on every qualifying character, but only a newly
                        // unlocked one triggers refresh. This check never moves
                        // rankSpheresIterator.
                        if (!characterData.bUnlocked)
                            hasChanged = true;
                        characterData.unlock();
                    }
                }
            }
        }
        if (hasChanged)
            refresh();
    }

    public static GameObject getCharacter(int id, int charGroup)
    {
        // Indices come straight from callers; out-of-range values throw.
        return staticCharGroups[charGroup].charactersList[id];
    }

    public static GameObject getSelectedCharacter()
    {
        // Goes through the properties, so saved indices are loaded first.
        return CharactersHolder.staticCharGroups[groupID].charactersList[characterID];
    }
    //STATIC

    public static GameObject unlockNextSphere(sphereType sType)
    {
        switch (sType)
        {
            case sphereType.ranks:
                return unlockRank();
            case sphereType.secrets:
                return unlockSecret();
            // Any other sphere type unlocks nothing and only reports progress.
            default:
                GameCenterController.instance.reportProgress();
                return null;
        }
    }

    public static bool areAnyLocked(string name)
    {
        // Stays as the group used when no group name matches, with case ignored.
        CharacterGroup group = ScriptableObject.CreateInstance<CharacterGroup>();
        foreach (CharacterGroup g in staticCharGroups)
        {
            if (string.Equals(g.groupName, name, System.StringComparison.CurrentCultureIgnoreCase))
            {
                group = g;
                break;
            }
        }
        bool lockedFlag = false;
        foreach (GameObject character in group.charactersList)
        {
            if (!character.GetComponent<CharacterData>().bUnlocked)
            {
                lockedFlag = true;
                break;
            }
        }
        return lockedFlag;
    }

    private static GameObject unlockRank()
    {
        bool found = false;
        CharacterGroup group = null;
        // index counts the groups before "ranks", giving the group position passed to the
        // selection manager.
        int index = 0;
        for (int i = 0; i < staticCharGroups.Length; i++)
        {
            if (staticCharGroups[i].groupName.Equals("ranks"))
            {
                group = staticCharGroups[i];
                found = true;
                break;
            }
            index++;
        }
        if (found)
        {
            if (rankSpheresIterator < group.charactersList.Count)
            {
                group.charactersList[rankSpheresIterator].GetComponent<CharacterData>().unlock();
            }
        }
        // With the group missing or every rank character already given, nothing is unlocked or
        // selected and the iterator stays.
        if (!found || rankSpheresIterator >= group.charactersList.Count)
            return null;
        // The iterator is advanced and saved before selecting: with iterator 2, entry 2 is
        // unlocked, the iterator becomes 3, and entry 2 is selected and returned.
        rankSpheresIterator++;
        ES2.Save<int>(rankSpheresIterator, "rankSpheresIterator");
        CharacterSelectionManager.instance.refreshShip(index, rankSpheresIterator - 1);
        CharacterSelectionManager.instance.setShip(index, rankSpheresIterator - 1);
        return group.charactersList[rankSpheresIterator - 1];
    }

    static GameObject unlockSecret()
    {
        bool found = false;
        CharacterGroup group = null;
        int index = 0;
        foreach (CharacterGroup g in staticCharGroups)
        {
            if (g.groupName.Equals("secrets"))
            {
                group = g;
                found = true;
                break;
            }
            index++;
        }
        if (found)
        {
            if (secretSpheresIterator < group.charactersList.Count)
            {
                group.charactersList[secretSpheresIterator].GetComponent<CharacterData>().unlock();
            }
        }
        if (!found || secretSpheresIterator >= group.charactersList.Count)
            return null;
        // Unlike unlockRank, reporting and selection use the iterator before it advances; both end
        // up on the same entry.
        GameAnalyticsManager.instance.reportProgress("Character:Secret:" + (secretSpheresIterator).ToString());
        GameAnalyticsManager.instance.reportProgress("Character:Unlocked:" + (unlocked).ToString());
        CharacterSelectionManager.instance.refreshShip(index, secretSpheresIterator);
        CharacterSelectionManager.instance.setShip(index, secretSpheresIterator);
        secretSpheresIterator++;
        ES2.Save<int>(secretSpheresIterator, "secretSpheresIterator");
        return group.charactersList[secretSpheresIterator - 1];
    }

    /// <summary>
    /// Recomputes the tallies the way init does, but skips null pruning, CharacterData.init and id
    /// assignment, so it relies on init having run.
    /// </summary>
    public static void refresh()
    {
        amountOfShipsToBuy = 0;
        unlocked = 0;
        locked = 0;
        countAll = 0;
        unlockedBuyable = 0;
        foreach (CharacterGroup charGroup in staticCharGroups)
        {
            List<GameObject> charactersList = charGroup.charactersList;
            int count = charactersList.Count;
            for (int i = 0; i < count; i++)
            {
                CharacterData characterData = charactersList[i].GetComponent<CharacterData>();
                if (characterData.bUnlocked)
                {
                    unlocked++;
                }
                if (charGroup.canBeBought)
                {
                    if (!ShipUnlockByClick(characterData))
                    {
                        amountOfShipsToBuy++;
                    }
                    if (!characterData.bUnlocked)
                    {
                        locked++;
                    }
                    else
                    {
                        if (!ShipUnlockByClick(characterData))
                        {
                            unlockedBuyable++;
                        }
                    }
                }
            }
            countAll += charactersList.Count;
        }
        countAll--;
    }

    public bool canUnlock()
    {
        // Refreshing first makes the price reflect unlocks since the last tally; a price of 170
        // with 170 currency passes.
        refresh();
        return getCharacterPrice() <= StatisticsData.getCurrency();
    }
}
