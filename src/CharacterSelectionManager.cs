/*
 * Builds a vertical scroll list of character slots from CharactersHolder's groups, puts a live 3D
 * model in each slot, and snaps the scroll so one slot rests on the center marker. Start creates
 * the slots, separators and paddings and then spawns the models. LateUpdate nudges the scroll
 * velocity until a slot is centered and then selects it. onMoved scales the models by their
 * distance from center and starts a hue fade when the centered group changes. Unlock, premium and
 * random-pick methods change CharacterData, the selected index and CharactersHolder's groupID and
 * characterID, and they call PlayerController to swap the in-game model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

[RequireComponent(typeof(ScrollRect))]
[RequireComponent(typeof(RectTransform))]
public class CharacterSelectionManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awoken instance; other code reaches the list through it.
    /// </summary>
    public static CharacterSelectionManager instance;

    /// <summary>
    /// Offset, rotation and scale limits applied to the intermediate "ShipSlot" object that holds
    /// each model. onMoved scales it between the min and max values, and rotateCharacter spins it.
    /// </summary>
    public Vector3 localCharacterOffset;
    public Vector3 localCharacterRotation;
    public float minlocalCharacterScale;
    public float maxlocalCharacterScale;

    public GameObject slotPrefab;
    public GameObject groupSeparator;

    public GameObject selectionIndicator;

    public GameObject likeToUnlock;
    public GameObject followToUnlock;
    public GameObject premiumUnlock;

    public RectTransform content;
    public RectTransform center;

    public Toggle randomToggle;

    public Text shipsCounter;

    public Text groupName;
    public float shipsRecolorDuration = 0.5f;
    private Color currentCategoryColor = Color.white;
    private Color previousCategoryColor = Color.white;
    public float minCaptionScale = 0.5f;
    public float maxCaptionScale = 1f;
 

    /// <summary>
    /// Indexed by CharactersHolder.unlockedBuyable minus one in unlockFewFirst; each entry's
    /// groupName picks the group for that won ship.
    /// </summary>
    public CharacterGroup[] firstShipsUnlockOrder;

    private IEnumerator coloringShips;

    /// <summary>
    /// Index into CharactersHolder.staticCharGroups of the group toggled by the premium lock and
    /// unlock methods.
    /// </summary>
    public int premiumGroupId;

    private ScrollRect scrollview;

    private float savedPosition;

    public float scalingRange = 30f;
    public float rotationSpeed = 30f;

    /// <summary>
    /// snappingSpeed is the most speed the snap logic forces. Above startSnappingSpeed the scroll
    /// runs free. snappingRange and absoluteSnappingRange are world-space y distances, and
    /// catchedInCenterAccuracy is the distance counted as centered.
    /// </summary>
    public float snappingSpeed = 100f;
    public float startSnappingSpeed = 100f;
    public float moveToShipDuration = 0.5f;
    public float snappingRange = 10f;
    public float absoluteSnappingRange = 5f;
    public float catchedInCenterAccuracy = 1f;

    /// <summary>
    /// When true, the slot under the center is not selected, and selection goes through
    /// chooseRandomCharacter instead. The value is saved under "randomShip".
    /// </summary>
    private bool randomShip = false;

    private List<character> charList = new List<character>();

    /// <summary>
    /// Flat index into charList; -1 until a selection is loaded or made.
    /// </summary>
    private int selectedCharacter = -1;

    /// <summary>
    /// Forces LateUpdate to select the centered slot again even when its index equals
    /// selectedCharacter; OnEnable sets it and selectCharacter clears it.
    /// </summary>
    private bool refreshSelection = true;

    private float tileHeight;
    private float separatorHeight;

    /// <summary>
    /// Scroll length in tile units: tile steps plus separators scaled by separatorHeight /
    /// tileHeight. getVerticalPosition divides by it.
    /// </summary>
    private float contentHeight;

    private float paddingOnBottom = 340f;
    private float paddingOnTop = 480f;

    /// <summary>
    /// Last index passed to setToCharacterDelayed, which the parameterless setToCharacter reads
    /// when Invoke fires. unlockShip refuses this index.
    /// </summary>
    private int unlockedShipID = 2;

    /// <summary>
    /// Per-slot record. Because it is a struct, charList[i] returns a copy, so field changes must
    /// be written back to the list. spawnCharacter and getMaterials do this. Calls through the data
    /// reference need no write-back.
    /// </summary>
    private struct character
    {
        public GameObject instance;
        public RectTransform root;
        public Text caption;
        public Material captionMaterial;
        public GameObject prefab;
        public CharacterData data;
        public string groupName;
        public Color groupColor;
        public int position;
        public int positionInGroup;
        public int groupID;
        public GameObject selectionIndicator;
        public Material[] mats;
    }

    private void Awake()
    {
        instance = this;

        scrollview = GetComponentInChildren<ScrollRect>();
    }

    /// <summary>
    /// charList is still empty on the first enable because Start runs after OnEnable, so the loop
    /// only refreshes on later enables. The counter adds one to countAll.
    /// </summary>
    private void OnEnable()
    {
        shipsCounter.text = "<color=#ffffffff>" + CharactersHolder.unlocked.ToString() + "</color>/" + (CharactersHolder.countAll+1).ToString();
        for (int i = 0, l = charList.Count; i < l; i++)
        {
            refreshShip(i);
        }

        refreshSelection = true;
    }

    /// <summary>
    /// Slots and separators are each inserted as the first sibling, so the layout shows the list
    /// reversed. Index 0 sits at the bottom, matching a normalized scroll position of 0. A group's
    /// separator goes in before its slots, so it lands between two groups.
    /// </summary>
    private void Start()
    {
        int position = 0;

        for (int i = 0; i < CharactersHolder.staticCharGroups.Length; i++)
        {
            if (i > 0)
            {
                GameObject separator = Instantiate(groupSeparator);
                separator.transform.SetParent(content);
                separator.transform.localPosition = Vector3.zero;
                separator.transform.localScale = Vector3.one;
                separator.transform.SetAsFirstSibling();
            }

            for (int c = 0, l = CharactersHolder.staticCharGroups[i].charactersList.Count; c < l; c++)
            {
                GameObject slot = Instantiate(slotPrefab);
                slot.transform.SetParent(content);
                slot.transform.SetAsFirstSibling();
                slot.transform.localPosition = Vector3.zero;
                slot.transform.localScale = Vector3.one;

                character character = new character
                {
                    prefab = CharactersHolder.staticCharGroups[i].charactersList[c],
                    root = slot.GetComponent<RectTransform>(),
                    groupColor = CharactersHolder.staticCharGroups[i].textColor,
                    groupName = CharactersHolder.staticCharGroups[i].groupName,
                    data = CharactersHolder.staticCharGroups[i].charactersList[c].GetComponent<CharacterData>(),
                    position = position,
                    positionInGroup = c,
                    groupID = i,
                    selectionIndicator = slot.transform.Find("SelectionIndicator").gameObject
                };
                
                slot.GetComponentInChildren<Text>().text = character.data.name;
                charList.Add(character);
                position++;
            }
        }

        // Both paddings come from half the viewport height, the center marker's offset and half a
        // tile. This lets the first and last slots scroll up to the center marker.
        paddingOnTop = ((scrollview.viewport.GetComponent<RectTransform>().rect.height / 2f) - (center.anchoredPosition.y / 2f)) - (slotPrefab.GetComponent<LayoutElement>().minHeight / 2f);

        tileHeight = slotPrefab.GetComponent<LayoutElement>().minHeight;
        separatorHeight = groupSeparator.GetComponent<LayoutElement>().minHeight;

        GameObject topPadding = new GameObject("Padding Top", typeof(RectTransform));
        topPadding.transform.SetParent(content);
        topPadding.transform.SetAsFirstSibling();
        topPadding.transform.localPosition = Vector3.zero;
        topPadding.transform.localScale = Vector3.one;
        topPadding.AddComponent<LayoutElement>().minHeight = paddingOnTop;

        paddingOnBottom = ((scrollview.viewport.GetComponent<RectTransform>().rect.height / 2f) + (center.anchoredPosition.y)) - (slotPrefab.GetComponent<LayoutElement>().minHeight / 2f);

        GameObject bottomPadding = new GameObject("Padding Bottom", typeof(RectTransform));
        bottomPadding.transform.SetParent(content);
        bottomPadding.transform.SetAsLastSibling();
        bottomPadding.transform.localPosition = Vector3.zero;
        bottomPadding.transform.localScale = Vector3.one;
        bottomPadding.AddComponent<LayoutElement>().minHeight = paddingOnBottom;


        int charCount = charList.Count;
        // Example: with 10 slots, the last in group 2, tileHeight 200 and separatorHeight 100, the
        // result is 9 + 2 × 0.5 = 10.
        contentHeight = charCount - 1 + charList[charCount - 1].groupID * (separatorHeight / tileHeight);

        for (int i = 0; i < charCount; i++)
        {
            spawnCharacter(i);
        }

        int group = CharactersHolder.groupID;
        int characterIndex = CharactersHolder.characterID;

        // Restores the scroll to the stored group and character without selecting; LateUpdate
        // selects once that slot reaches the center.
        for (int i = 0; i < charCount; i++)
        {
            if (charList[i].groupID == group && charList[i].positionInGroup == characterIndex)
            {
                setToCharacter(i);
                currentCategoryColor = charList[i].groupColor;
                break;
            }
        }

        if (ES2.Exists("randomShip"))
        {
            randomShip = ES2.Load<bool>("randomShip");
            randomToggle.isOn = randomShip;
        }

        CharactersHolder.instance.initialRanksCheck();
    }

    /// <summary>
    /// Only randomCharacter calls this, and only when nothing is selected yet. The saved index wins
    /// over GameManager's default.
    /// </summary>
    private void setDefaultCharacter()
    {
        if (ES2.Exists("selectedCharacter"))
        {
            selectedCharacter = ES2.Load<int>("selectedCharacter");
        }
        else
        {
            selectedCharacter = GameManager.instance.defaultUnlockedCharacterIndex;
        }
    }

    /// <summary>
    /// Runs once the scroll has slowed to startSnappingSpeed or below. It handles the first slot in
    /// charList order that falls in one of the bands, then returns, except in the centered case.
    /// </summary>
    private void LateUpdate()
    {
        if (Mathf.Abs(scrollview.velocity.y) > startSnappingSpeed)
        {
            return;
        }

        for (int i = 0, l = charList.Count; i < l; i++)
        {
            float difference = Mathf.Abs(this.center.transform.position.y - charList[i].root.position.y);
            if (difference < snappingRange && difference > catchedInCenterAccuracy)
            {
                    // The slot is near center but drifting away from it. Clamping forces the
                    // velocity to the opposite sign with a size of snappingSpeed × difference /
                    // snappingRange. Example: 100 × 5 / 10 gives 50 back toward the slot.
                    if ((scrollview.velocity.y > 0 &&
                    this.center.transform.position.y - charList[i].root.position.y < 0) ||
                    (scrollview.velocity.y < 0 &&
                    this.center.transform.position.y - charList[i].root.position.y > 0))
                {
                    scrollview.velocity = Vector2.up * (scrollview.velocity.y < 0 ? Mathf.Clamp(scrollview.velocity.y, snappingSpeed * Mathf.Clamp01(difference / snappingRange), Mathf.Infinity) : Mathf.Clamp(scrollview.velocity.y, Mathf.NegativeInfinity, -1f * snappingSpeed * Mathf.Clamp01(difference / snappingRange)));

                    Debug.DrawLine(this.center.transform.position, charList[i].root.position, Color.Lerp(Color.green, Color.red, 1f - Mathf.Clamp01(difference / snappingRange)));
                    return;
                }
            }

            if (difference < absoluteSnappingRange && difference > catchedInCenterAccuracy)
            {
                // Very close to center, a minimum speed is kept in the current direction, scaled
                // by a fixed 10 units. Example: difference 3 gives 30. A velocity of exactly zero
                // takes the negative branch.
                scrollview.velocity = Vector2.up * (scrollview.velocity.y > 0 ? Mathf.Clamp(scrollview.velocity.y, snappingSpeed * Mathf.Clamp01(difference / 10f), Mathf.Infinity) : Mathf.Clamp(scrollview.velocity.y, Mathf.NegativeInfinity, snappingSpeed * Mathf.Clamp01(difference / 10f) * (-1)));

                Debug.DrawLine(this.center.transform.position, charList[i].root.position, Color.Lerp(Color.green, Color.red, 1f - Mathf.Clamp01(difference / 30f)));
                return;
            }

            // Within catchedInCenterAccuracy the scroll stops. Here the loop goes on rather than
            // returning, and selection changes only for unlocked ships while random mode is off.
            if (difference <= catchedInCenterAccuracy)
            {
                scrollview.velocity = Vector2.zero;
                Debug.DrawLine(this.center.transform.position, charList[i].root.position, Color.black);

                if (i != selectedCharacter || refreshSelection)
                    if (charList[i].data.bUnlocked && !randomShip)
                    {
                        deselectCharacter(selectedCharacter);
                        selectedCharacter = i;
                        selectCharacter(i);
                    }
            }
        }
    }

    /// <summary>
    /// Unlock premium characters.
    /// </summary>
    public void unlockPremiumCharacters(bool firstTime=false)
    {
        Debug.Log("unlockPremiumCharacters ");
        for (int i = 0; i < CharactersHolder.staticCharGroups[premiumGroupId].charactersList.Count; i++)
        {
            // The CharacterData id serves directly as an index into charList, so each premium
            // character's id must equal its flat slot position.
            int id = CharactersHolder.staticCharGroups[premiumGroupId].charactersList[i].GetComponent<CharacterData>().id;
            // Unlocked in place; only the first unlock moves the selection (below).
            charList[id].data.unlock();
            refreshShip(id);
            // Removes the premium overlay that spawnCharacter or lockPremiumCharacters added under
            // the slot.
            if (charList[id].root.transform.GetComponentInChildren<UnlockByPremium>() != null)
            {
                if(charList[id].root.transform.GetComponentInChildren<UnlockByPremium>().gameObject != null)
                {
                    Destroy(charList[id].root.transform.GetComponentInChildren<UnlockByPremium>().gameObject);
                }
            }
               
        }

        if (firstTime)
        {
            setShip(premiumGroupId, CharactersHolder.staticCharGroups[premiumGroupId].charactersList[0].GetComponent<CharacterData>().id);
        }
    }

    /// <summary>
    /// Lock premium characters.
    /// </summary>
    public void lockPremiumCharacters()
    {
        // Locks through the prefab's CharacterData, which is the same object stored in
        // charList[id].data. The caption is blanked and a premium overlay is spawned, copying the
        // template's local position, rotation and scale.
        for (int i = 0; i < CharactersHolder.staticCharGroups[premiumGroupId].charactersList.Count; i++)
        {
            CharactersHolder.staticCharGroups[premiumGroupId].charactersList[i].GetComponent<CharacterData>().lockPremium();
            int id = CharactersHolder.staticCharGroups[premiumGroupId].charactersList[i].GetComponent<CharacterData>().id;

            deselectCharacter(id);

            charList[id].caption.text = string.Empty;
            charList[id].caption.color = Color.clear;

            GameObject unlock = Instantiate(premiumUnlock, charList[id].root.transform);
            unlock.GetComponent<RectTransform>().anchoredPosition3D = premiumUnlock.GetComponent<RectTransform>().localPosition;
            unlock.GetComponent<RectTransform>().eulerAngles = premiumUnlock.GetComponent<RectTransform>().eulerAngles;
            unlock.GetComponent<RectTransform>().localScale = premiumUnlock.GetComponent<RectTransform>().localScale;

        }

        // When the selection is below index 2, it moves to GameManager's default index and
        // CharactersHolder is set to group 1, character 0. The player model is swapped if a
        // PlayerController exists.
        if (selectedCharacter < 2)
        {
            deselectCharacter(selectedCharacter);
            selectedCharacter = GameManager.instance.defaultUnlockedCharacterIndex;
            CharactersHolder.groupID = 1;
            CharactersHolder.characterID = 0;
            selectCharacter(selectedCharacter);

            if(PlayerController.instance != null)
            {
                PlayerController.instance.swapCharacter();
            }
            
        }
    }

    /// <summary>
    /// Update premium states for characters.
    /// </summary>
    public void updatePremium()
    {
        // Brings the premium ships in line with GameManager.DoubledGems; no change is made when
        // the two already agree.
        Debug.Log("CHARACTERS updatePremium");
        if (!GameManager.DoubledGems && checkIfPremiumUnlocked())
        {
            lockPremiumCharacters();
        }
        else if(GameManager.DoubledGems && !checkIfPremiumUnlocked())
        {
            unlockPremiumCharacters();
        }
    }

    /// <summary>
    /// Checks the premium states for characters.
    /// </summary>
    private bool checkIfPremiumUnlocked()
    {
        // Only the first premium character is checked; it stands for the whole group.
        int id = CharactersHolder.staticCharGroups[premiumGroupId].charactersList[0].GetComponent<CharacterData>().id;
        
        return charList[id].data.bUnlocked;
    }

    /// <summary>
    /// Saves the index under "selectedCharacter" and mirrors it into CharactersHolder even in
    /// random mode. The indicator, sound and spin happen only outside random mode.
    /// </summary>
    private void selectCharacter(int index)
    {
        refreshSelection = false;
        selectedCharacter = index;

        ES2.Save<int>(selectedCharacter, "selectedCharacter");

        CharactersHolder.characterID = charList[index].positionInGroup;
        CharactersHolder.groupID = charList[index].groupID;

        if (!randomShip)
        {
            charList[index].root.Find("SelectionIndicator").gameObject.SetActive(true);

            // Coroutines cannot start on an inactive GameObject, so the spin and sound are skipped
            // while hidden.
            if (gameObject.activeSelf)
            {
                AudioManager.instance.playMenuSound("sphereselect");
                StartCoroutine(rotateCharacter(index));
            }
        }
    }

    private void deselectCharacter(int index)
    {
        if (index < charList.Count && index >= 0)
            charList[index].root.Find("SelectionIndicator").gameObject.SetActive(false);
    }

    /// <summary>
    /// Spins the ShipSlot parent in 0.02 s steps while this index stays selected. Example:
    /// rotationSpeed 30 turns 0.6° per step. Afterward it eases back to localCharacterRotation over
    /// about 25 steps and then sets the angle exactly. Locked ships don't spin.
    /// </summary>
    private IEnumerator rotateCharacter(int index)
    {
        
        if(charList[index].data.bUnlocked == false)
        {
            yield break;
        }
        
        Vector3 tempRot = localCharacterRotation;

        WaitForSeconds delay = new WaitForSeconds(0.02f);

        while(index == selectedCharacter && !randomShip)
        {
            tempRot.y += rotationSpeed * 0.02f;
            charList[index].instance.transform.parent.localEulerAngles = tempRot;
            yield return delay;
        }

        float angle = tempRot.y;

        for (float f = 0f; f < 1f; f += 0.04f)
        {
            tempRot.y = Mathf.LerpAngle(angle, localCharacterRotation.y, f);
            charList[index].instance.transform.parent.localEulerAngles = tempRot;
            yield return delay;
        }

        charList[index].instance.transform.parent.localEulerAngles = localCharacterRotation;
    }

    /// <summary>
    /// Takes a Vector2 but reads only world positions. The multiplier is 1 at center and 0 at
    /// scalingRange or beyond. Example: range 30 and distance 12 give 0.6.
    /// </summary>
    public void onMoved(Vector2 value)
    {
        for (int i = 0, l = charList.Count; i < l; i++)
        {
            float difference = Mathf.Abs(this.center.transform.position.y - charList[i].root.position.y);

            float multiplyer = 1f - Mathf.Clamp01(difference / scalingRange);

            charList[i].instance.transform.parent.localScale = Vector3.Lerp(Vector3.one * minlocalCharacterScale, Vector3.one * maxlocalCharacterScale, multiplyer);
            charList[i].caption.transform.localScale = Vector3.Lerp(Vector3.one * minCaptionScale, Vector3.one * maxCaptionScale, multiplyer);

            // Above 0.7 the slot counts as centered. The group label updates, and a new fade
            // starts only when the group color differs from the current one, stopping any fade in
            // progress.
            if(multiplyer > 0.7f)
            {
                groupName.color = charList[i].groupColor;
                groupName.text = I2.Loc.ScriptLocalization.Get(charList[i].groupName);

                if(!currentCategoryColor.Equals(charList[i].groupColor))
                {
                    if (coloringShips != null)
                    {
                        StopCoroutine(coloringShips);
                    }

                    // The fade starts from previousCategoryColor, which colorShips updates only
                    // when it runs to completion.
                    coloringShips = colorShips(previousCategoryColor, charList[i].groupColor);
                    StartCoroutine(coloringShips);
                    currentCategoryColor = charList[i].groupColor;
                }
                
            }
        }
    }

    public void moveToCharacter(int index)
    {
        StartCoroutine(moveto(index));
    }

    public void tapOnCharacter(int index)
    {
        // Random goes off first: its listener moves back to the old selection, and the tapped
        // ship's move must come last.
        randomToggle.isOn = false;
        if (selectedCharacter == index)
        {
            ScrollViewLocker.instance.rewriteValue(2f);
        }
        else
        {
            deselectCharacter(selectedCharacter);
            StartCoroutine(moveto(index));
        }
    }

    /// <summary>
    /// Jumps without animation; moveto tweens to the same target.
    /// </summary>
    private void setToCharacter(int index)
    {
        scrollview.verticalNormalizedPosition = getVerticalPosition(index);
    }

    /// <summary>
    /// Called by name through Invoke in setToCharacterDelayed. Renaming it or adding parameters
    /// breaks that call.
    /// </summary>
    private void setToCharacter()
    {
        scrollview.verticalNormalizedPosition = getVerticalPosition(unlockedShipID);
    }

    private void setToCharacterDelayed(int index, float delay)
    {
        unlockedShipID = index;
        Invoke("setToCharacter", delay);
    }

    /// <summary>
    /// Converts a flat index to a normalized scroll position, adding the separators above it.
    /// Example, with contentHeight 10 and a 0.5 separator ratio: index 4 in group 1 gives 4.5 / 10
    /// = 0.45.
    /// </summary>
    public float getVerticalPosition(int index)
    {
        float globalIndex = index + charList[index].groupID * (separatorHeight / tileHeight);
        return ((globalIndex) / (contentHeight));
    }

    /// <summary>
    /// Lerps over moveToShipDuration using frame time and then sets the exact target. With a
    /// duration of 0 it jumps at once.
    /// </summary>
    private IEnumerator moveto(int index)
    {
        float startPosition = scrollview.verticalNormalizedPosition;
        float targetVerticalPosition = getVerticalPosition(index);

        for (float f = 0f; f < moveToShipDuration; f += Time.deltaTime)
        {
            scrollview.verticalNormalizedPosition = Mathf.Lerp(startPosition, targetVerticalPosition, f / moveToShipDuration);
            yield return null;
        }

        scrollview.verticalNormalizedPosition = targetVerticalPosition;
    }

    /// <summary>
    /// The ShipSlot object carries the offset, rotation and scale, so rotateCharacter and onMoved
    /// can change it without touching the model's own transform.
    /// </summary>
    private void spawnCharacter(int index)
    {
		GameObject slot = new GameObject("ShipSlot");
		slot.transform.SetParent(charList[index].root.transform);
		slot.transform.localPosition = localCharacterOffset;
		slot.transform.localEulerAngles = localCharacterRotation;
		slot.transform.localScale = Vector3.one *minlocalCharacterScale;

        GameObject go = Instantiate(charList [index].prefab);
        // The model takes this object's layer, applied to every child.
        setLayerInChildrens(go.transform, gameObject.layer);
        go.transform.SetParent(slot.transform);
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;

        character data = charList[index];
        data.instance = go;
        data.caption = data.root.GetComponentInChildren<Text>();

        charList[index] = data;

        // Adding a SphereCollider fits it around the mesh. Shifting by the negated center puts the
        // mesh's middle on the slot origin before characterOffset is added.
        Vector3 center = go.AddComponent<SphereCollider>().center;
        go.transform.localPosition = center * -1f + charList[index].data.characterOffset;

        // Wires the slot's tap handler to its flat index so tapOnCharacter can move the scroll
        // there.
        charList[index].root.GetComponentInChildren<TapOnCharacter>().index = index;
        charList[index].root.GetComponentInChildren<TapOnCharacter>().charSelect = this;
        charList[index].root.GetComponentInChildren<TapOnCharacter>().scrollview = scrollview;

        MaskableGraphic[] graph = charList[index].selectionIndicator.GetComponentsInChildren<MaskableGraphic>();
        
        for (int i = 0; i < graph.Length; i++)
        {
            graph[i].color = charList[index].groupColor;
        }

        // A locked ship shows its description with "rank" replaced by the localized word. The
        // first matching unlock flag picks the overlay, checked in the order like, follow, then
        // premium. The group's locked material is applied and animations are paused.
        if (!charList[index].data.bUnlocked)
        {
            charList[index].caption.text = charList[index].data.description.Replace("rank", I2.Loc.ScriptLocalization.Get("rank"));
            charList[index].caption.color = Color.grey;

            if (charList[index].data.likeToUnlock)
            {
                GameObject unlock = Instantiate(likeToUnlock, charList[index].root.transform);
                unlock.GetComponent<RectTransform>().anchoredPosition3D = likeToUnlock.GetComponent<RectTransform>().localPosition;
                unlock.GetComponent<RectTransform>().eulerAngles = likeToUnlock.GetComponent<RectTransform>().eulerAngles;
                unlock.GetComponent<RectTransform>().localScale = likeToUnlock.GetComponent<RectTransform>().localScale;
            }
            else if (charList[index].data.followToUnlock)
            {
                GameObject unlock = Instantiate(followToUnlock, charList[index].root.transform);
                unlock.GetComponent<RectTransform>().anchoredPosition3D = followToUnlock.GetComponent<RectTransform>().localPosition;
                unlock.GetComponent<RectTransform>().eulerAngles = followToUnlock.GetComponent<RectTransform>().eulerAngles;
                unlock.GetComponent<RectTransform>().localScale = followToUnlock.GetComponent<RectTransform>().localScale;
            }
            else if (charList[index].data.premiumUnlock)
            {
                GameObject unlock = Instantiate(premiumUnlock, charList[index].root.transform);
                unlock.GetComponent<RectTransform>().anchoredPosition3D = premiumUnlock.GetComponent<RectTransform>().localPosition;
                unlock.GetComponent<RectTransform>().eulerAngles = premiumUnlock.GetComponent<RectTransform>().eulerAngles;
                unlock.GetComponent<RectTransform>().localScale = premiumUnlock.GetComponent<RectTransform>().localScale;
            }

            setLockedMaterial(go.transform, index);
            manageDOTWeen(go.transform, true);
        }
        else
        {
            // An unlocked ship gets the prefab's materials back, then its tintable materials are
            // gathered and tinted to the current group hue.
            setUnlockedMaterial(go.transform, charList[index].prefab);
            getMaterials(index);
            changeRimHUE(index, currentCategoryColor);
        }
    }
    

    /// <summary>
    /// Fills every material slot of each MeshRenderer, recursively, with the group's locked
    /// material and keeps the slot count. sharedMaterials is written, so no material copies are
    /// made.
    /// </summary>
    private void setLockedMaterial(Transform target, int index)
    {
        if (target.GetComponent<MeshRenderer>())
            target.GetComponent<MeshRenderer>().sharedMaterials = Enumerable.Repeat<Material>(CharactersHolder.staticCharGroups[charList[index].groupID].lockedShipMaterial, target.GetComponent<MeshRenderer>().sharedMaterials.Length).ToArray();

        for (int i = 0; i < target.childCount; i++)
        {
            setLockedMaterial(target.GetChild(i), index);
        }
    }

    /// <summary>
    /// Walks the instance and its prefab in parallel by child index, so both hierarchies must keep
    /// the same child order.
    /// </summary>
    private void setUnlockedMaterial(Transform target, GameObject prefab)
    {
        if (target.GetComponent<MeshRenderer>())
            target.GetComponent<MeshRenderer>().sharedMaterials = prefab.GetComponent<MeshRenderer>().sharedMaterials;

        for (int i = 0; i < target.childCount; i++)
        {
            setUnlockedMaterial(target.GetChild(i), prefab.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Locking pauses DOTweenAnimation and disables AutoMoveAndRotate on every object in the
    /// hierarchy. Unlocking restarts the tweens and enables AutoMoveAndRotate.
    /// </summary>
    private void manageDOTWeen(Transform target, bool locked)
    {
        if (target.GetComponent<DOTweenAnimation>())
        {
            if (locked)
            {
                target.GetComponent<DOTweenAnimation>().DOPause();
            }
            else
            {
                target.GetComponent<DOTweenAnimation>().DORestart(false);
            }
        }
        if (target.GetComponent<AutoMoveAndRotate>())
        {
            if (locked)
            {
                target.GetComponent<AutoMoveAndRotate>().enabled = false;
            }
            else
            {
                target.GetComponent<AutoMoveAndRotate>().enabled = true;
            }
        }

        for (int i = 0; i < target.childCount; i++)
        {
            manageDOTWeen(target.GetChild(i), locked);
        }
    }

    /// <summary>
    /// The setting is saved first. Turning random off reselects the stored ship and scrolls back to
    /// it.
    /// </summary>
    public void setRandom(bool val)
    {
        randomShip = val;
        ES2.Save<bool>(randomShip, "randomShip");

        if (randomShip)
        {
            deselectCharacter(selectedCharacter);
            // This picks an unlocked ship other than the current one. If none exists, the current
            // ship stays selected.
            selectCharacter(chooseRandomCharacter());
        }
        else
        {
            deselectCharacter(selectedCharacter);
            selectCharacter(selectedCharacter);
            moveToCharacter(selectedCharacter);
        }
    }

    /// <summary>
    /// Returns whether random mode is on. In random mode it first picks a new unlocked ship.
    /// </summary>
    public bool randomCharacter()
    {
        if (selectedCharacter == -1)
        {
            setDefaultCharacter();
        }

        if (randomShip)
        {
            deselectCharacter(selectedCharacter);
            selectCharacter(chooseRandomCharacter());

            return true;
        }
        else
        {
            deselectCharacter(selectedCharacter);
            selectCharacter(selectedCharacter);

            return false;
        }
    }

    /// <summary>
    /// Example: with 3 candidates, RoundToInt(value × 2) gives index 0 for values below 0.5 of the
    /// range midpoint, that is below 0.25, index 1 up to 0.75, and index 2 above that.
    /// </summary>
    private int chooseRandomCharacter()
    {
        List<int> buyableCharacters = new List<int>();
        for (int i = 0, l = charList.Count; i < l; i++)
        {
            if (charList[i].data.bUnlocked && i != selectedCharacter)
            {
                buyableCharacters.Add(i);
            }
        }

        if (buyableCharacters.Count == 0)
        {
            return selectedCharacter;
        }

        return buyableCharacters[Mathf.RoundToInt(UnityEngine.Random.value * (buyableCharacters.Count-1))];
    }

    /// <summary>
    /// Returns false when the index is out of range, equals unlockedShipID, or is already unlocked.
    /// The selection fields and CharactersHolder are set directly, without selectCharacter, so
    /// nothing is saved or shown here. The scroll follows 1 s later.
    /// </summary>
    public bool unlockShip(int index)
    {
        if (charList.Count > index)
            if (index != unlockedShipID)
                if (!charList[index].data.bUnlocked)
                {
                    charList[index].data.unlock();

                    deselectCharacter(selectedCharacter);
                    setToCharacterDelayed(index, 1f);

                    selectedCharacter = index;
                    CharactersHolder.characterID = charList[index].positionInGroup;
                    CharactersHolder.groupID = charList[index].groupID;

                    PlayerController.instance.swapCharacter();

                    return true;
                }

        return false;
    }

    /// <summary>
    /// Picks a locked, buyable ship from the group that firstShipsUnlockOrder names for the current
    /// count. Example: unlockedBuyable 1 uses entry 0. Returns -1 when the count is past the array
    /// or no such ship remains.
    /// </summary>
    private int unlockFewFirst()
    {
        int index = -1;
        int startIndex = CharactersHolder.unlockedBuyable - 1;
        if (startIndex < firstShipsUnlockOrder.Length)
        {
            List<int> buyble = new List<int>();

            for (int i = 0, l = charList.Count; i < l; i++)
            {
                if (!charList[i].data.bUnlocked)
                {
                    if (!ShipUnlockedByLink(charList[i]))
                    {
                        if (CharactersHolder.staticCharGroups[charList[i].groupID].canBeBought)
                        {
                            if (charList[i].groupName.Equals(firstShipsUnlockOrder[startIndex].groupName))
                            {
                                buyble.Add(i);
                            }
                        }
                    }
                }

            }

            if (buyble.Count > 0)
            {
                index = buyble[Mathf.RoundToInt(UnityEngine.Random.value * (buyble.Count - 1))];
            }
        }

        return index;
    }

    /// <summary>
    /// A ship with any link or premium unlock flag can't be won at random.
    /// </summary>
    private bool ShipUnlockedByLink(character ch)
    {
        return ch.data.likeToUnlock || ch.data.followToUnlock || ch.data.premiumUnlock;
    }

    /// <summary>
    /// Falls back to any locked ship in a group that canBeBought and has no link flags. It unlocks,
    /// selects and saves the ship, scrolls to it after 1 s, swaps the player model and returns the
    /// ship's prefab.
    /// </summary>
    public GameObject winNewShip()
    {
        int index = unlockFewFirst();

        if (index < 0)
        {
            List<int> buyble = new List<int>();

            for (int i = 0, l = charList.Count; i < l; i++)
            {
                if (!charList[i].data.bUnlocked)
                {
                    if (!ShipUnlockedByLink(charList[i]))
                    {
                        if (CharactersHolder.staticCharGroups[charList[i].groupID].canBeBought)
                        {
                            buyble.Add(i);
                        }
                    }
                }

            }

            index = buyble[Mathf.RoundToInt(UnityEngine.Random.value * (buyble.Count - 1))];
        }

        charList[index].data.unlock();
        deselectCharacter(selectedCharacter);
        setToCharacterDelayed(index, 1f);

        selectedCharacter = index;
        selectCharacter(index);
        CharactersHolder.characterID = charList[index].positionInGroup;
        CharactersHolder.groupID = charList[index].groupID;


        PlayerController.instance.swapCharacter();

        return (charList[index].prefab);
    }

    /// <summary>
    /// Re-inits both the spawned copy's and the prefab's CharacterData before reading bUnlocked.
    /// The locked branch only swaps materials and greys the caption; it leaves tweens and caption
    /// text alone.
    /// </summary>
    public void refreshShip(int index)
    {
        shipsCounter.text = "<color=#ffffffff>" + CharactersHolder.unlocked.ToString() + "</color>/" + (CharactersHolder.countAll+1).ToString();

        charList[index].instance.GetComponent<CharacterData>().init();
        charList[index].instance.transform.parent.localEulerAngles = localCharacterRotation;
        charList[index].data.init();

        if (charList[index].data.bUnlocked)
        {
            setUnlockedMaterial(charList[index].instance.transform, charList[index].prefab);
            manageDOTWeen(charList[index].instance.transform, false);
            getMaterials(index);
            changeRimHUE(index, currentCategoryColor);

            charList[index].caption.text = charList[index].data.name;
            charList[index].caption.color = Color.white;
        }
        else
        {
            setLockedMaterial(charList[index].instance.transform, index);
            charList[index].caption.color = Color.grey;
        }
    }

    /// <summary>
    /// Falls back to index 0 when no slot matches the group and character.
    /// </summary>
    public void refreshShip(int groupID, int characterID)
    {
        int index = 0;
        for (int i = 0, l = charList.Count; i < l; i++)
        {
            if (charList[i].groupID == groupID && charList[i].positionInGroup == characterID)
            {
                index = i;
                break;
            }
        }

        refreshShip(index);
    }

    /// <summary>
    /// Same lookup as refreshShip, with index 0 as the fallback. It jumps without animation,
    /// selects the ship and swaps the player model.
    /// </summary>
    public void setShip(int groupID, int characterID)
    {
        int index = 0;
        for (int i = 0, l = charList.Count; i < l; i++)
        {
            if (charList[i].groupID == groupID && charList[i].positionInGroup == characterID)
            {
                index = i;
                break;
            }
        }

        deselectCharacter(selectedCharacter);
        setToCharacter(index);

        selectedCharacter = index;
        selectCharacter(index);
        CharactersHolder.characterID = charList[index].positionInGroup;
        CharactersHolder.groupID = charList[index].groupID;

        PlayerController.instance.swapCharacter();
    }

    #region ColorMaterial

    private void setLayerInChildrens(Transform target, int layer)
    {
        target.gameObject.layer = layer;
        for (int i = 0, l = target.childCount; i < l; i++)
        {
            setLayerInChildrens(target.GetChild(i), layer);
        }
    }

    /// <summary>
    /// Keeps each material's saturation and brightness and replaces only the hue, on _Color and,
    /// where present, _UnlitColor. mats must have been filled by getMaterials first.
    /// </summary>
    public void changeRimHUE(int index, Color targetColor)
    {
        float hue = new HSBColor(targetColor).h;

        foreach (Material mat in charList[index].mats)
        {
            HSBColor hueColor = new HSBColor(mat.GetColor("_Color"));
            hueColor.h = hue;
            mat.SetColor("_Color", hueColor.ToColor());

            if (mat.HasProperty("_UnlitColor"))
            {
                hueColor = new HSBColor(mat.GetColor("_UnlitColor"));
                hueColor.h = hue;
                mat.SetColor("_UnlitColor", hueColor.ToColor());
            }
        }
    }

    /// <summary>
    /// The list holds per-renderer material instances, because Renderer.materials returns copies.
    /// Hue changes therefore touch this ship alone.
    /// </summary>
    public void getMaterials(int index)
    {
        List<Material> mats = new List<Material>();

        grabMaterials(charList[index].instance, ref mats);

        character data = charList[index];
        data.mats = mats.ToArray();
        charList[index] = data;
    }

    private void grabMaterials(GameObject target, ref List<Material> mats)
    {
        Renderer renderer = target.GetComponent<Renderer>();

        if (renderer)
        {
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                // Only materials whose names contain one of these four substrings are tinted;
                // instance names still contain them.
                if (renderer.materials[i].name.Contains("playerColor1") ||
                      renderer.materials[i].name.Contains("playerEpic") ||
                      renderer.materials[i].name.Contains("playerBase") ||
                      renderer.materials[i].name.Contains("playerColor2"))
                    mats.Add(renderer.materials[i]);
            }
        }

        for (int i = 0; i < target.transform.childCount; i++)
        {
            grabMaterials(target.transform.GetChild(i).gameObject, ref mats);
        }
    }

    #endregion

    #region coroutines
    /// <summary>
    /// Color ships
    /// </summary>
    private IEnumerator colorShips(Color startColor, Color targetColor)
    {
        // Materials are gathered again first, because refreshShip or unlocks may have replaced
        // them. Then the color lerps each frame and the exact target is set at the end.
        Color tempColor = startColor;
        int charListCount = charList.Count;

        for (int i = 0; i < charListCount; i++)
        {
            if (charList[i].data.bUnlocked)
            {
                getMaterials(i);
            }
        }

        for (float f = 0f; f < shipsRecolorDuration; f += Time.deltaTime)
        {
            tempColor = Color.Lerp(startColor, targetColor, f / shipsRecolorDuration);

            for (int i = 0; i < charListCount; i++)
            {
                if (charList[i].data.bUnlocked)
                {
                    changeRimHUE(i, tempColor);
                }
            }

            yield return null;
        }

        for (int i = 0; i < charListCount; i++)
        {
            if (charList[i].data.bUnlocked)
            {
                changeRimHUE(i, targetColor);
            }
        }

        // Reached only if the fade isn't stopped by onMoved, so an interrupted fade leaves the
        // older start color in place.
        previousCategoryColor = targetColor;
    }
    #endregion
}
