/*
 * Builds and drives the scrolling trail picker. Awake registers the singleton, loads the saved
 * selection, builds trailItems with rank numbers and then applies random-road mode. Start
 * instantiates a pool of roadItemsAmount elements around the selection and sizes the content rect.
 * Each frame, refresh recycles an element that has left one end by moving it roadItemsAmount ids
 * further on, choosing the direction from values fed in through setMovement. Selection,
 * random-mode and premium changes all go through setMaterial, which updates TrailSystem, saves
 * "CurrentTrail" and refreshes the preview.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class TrailMaterialSpawner : MonoBehaviour {
    /// <summary>
    /// Set in Awake; elements reach the spawner through this field.
    /// </summary>
    public static TrailMaterialSpawner instance;

    public GameObject UITemplate;
    public RectTransform viewport;
    private RectTransform content;
    public Text trailCounter;
    private float contentHeight;
    /// <summary>
    /// Vertical distance per trail: element i sits at (i + 1) * space, so id 3 sits at 840.
    /// </summary>
    private float space = 210f;
    private int roadItemsAmount = 6;
    public Toggle toggle;
    public TrailPreview preview;

    public TrailSystem trailSys;
    public ScrollRect scrollview;

    /// <summary>
    /// Pairs a trail's list index with the rank number shown on its locked row.
    /// </summary>
    public struct trailItem {
        public int id;
        public int rankPosition;
        public Trail item;
    }

    public List<trailItem> trailItems = new List<trailItem>();

    private void OnEnable() {
        if(content) {
            // content is only assigned at the end of Start, so the first enable skips this; later
            // enables recompute the height and move offsetMax while keeping offsetMin.
            contentHeight = (trailSys.trailsGroup.trails.Count + 1) * space + space * .5f - (content.GetComponentInParent<RectTransform>().rect.height - contentHeight);
            content.offsetMax = Vector2.up * (contentHeight + content.offsetMin.y);
        }

        preview.enable();

        // Shows "unlocked/total", with the unlocked count wrapped in a white rich-text color.
        trailCounter.text = "<color=#ffffffff>" + trailSys.unlockedTrails + "</color>/" + trailSys.trailsCount;
    }
    private void OnDisable() {
       
        preview.disable();
    }
    private void Awake() {
        instance = this;
        // Init runs before trailsGroup is read below, and InitUnlocks runs only after the item
        // list is built.
        trailSys.Init();
        if(ES2.Exists("CurrentTrail"))
            TrailMaterialElement.selectedID = ES2.Load<int>("CurrentTrail");

        int rank = 0;

        for(int i = 0, l = trailSys.trailsGroup.trails.Count; i < l; i += 1) {
            trailItem tempItem = new trailItem() { id = i, rankPosition = rank, item = trailSys.trailsGroup.trails[i] };
            Debug.Log("Added trailitem");
            trailItems.Add(tempItem);


            // After the first item, rank values that are multiples of 5 are skipped, giving ranks
            // 0,1,2,3,4,6,7,8,9,11.
            rank++;
            if(rank % 5 == 0)
                rank++;
        }

        trailSys.InitUnlocks();

        randomRoad();
    }

    // Use this for initialization
    void Start() {
        // The pool starts six below selectedID + 2, clamped at both ends: with 20 trails and
        // selectedID 10 it covers 6..11, and with selectedID 1 it covers 0..5.
        int index = Mathf.Clamp(TrailMaterialElement.selectedID + 2, 0, trailItems.Count - 1) - roadItemsAmount;
        index = Mathf.Clamp(index, 0, trailItems.Count - 1);

        for(int i = index, l = index + roadItemsAmount; i < l; i += 1) {
            GameObject elementObject = Instantiate(UITemplate);
            elementObject.transform.SetParent(transform);
            elementObject.transform.localPosition = Vector3.zero;

            TrailMaterialElement trailMaterial = elementObject.GetComponent<TrailMaterialElement>();
            trailMaterial.id = trailItems[i].id;
            trailMaterial.item = trailItems[i].item;
            trailMaterial.rankID = trailItems[i].rankPosition;

            RectTransform rect = elementObject.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;
            rect.anchoredPosition = Vector2.up * (i + 1) * space;

            // Each new element goes first, so child 0 holds the highest id and the last child
            // holds the lowest; refresh relies on this order.
            elementObject.transform.SetAsFirstSibling();

            trailMaterial.init();

            if(i == TrailMaterialElement.selectedID) {
                // Applies the saved selection; setMaterial returns early when it is already
                // current.
                setMaterial(trailItems[i].item, i);
            }

        }
        content = GetComponent<RectTransform>();
        // With 20 trails the first part is 21 * 210 + 105 = 4515, from which the height of the
        // RectTransform found by GetComponentInParent is subtracted.
        contentHeight = (trailItems.Count + 1) * space + space * .5f - content.GetComponentInParent<RectTransform>().rect.height;
        content.offsetMax = Vector2.up * (contentHeight);
        content.offsetMin = Vector2.zero;
    }

    // Update is called once per frame
    void Update() {
        refresh();
    }

    public void refresh() {
        RectTransform lowestRect = transform.GetChild(transform.childCount - 1).GetComponent<RectTransform>();
        // When the movement y rises or holds, the lowest child is checked. If its bottom, after
        // the content offset, falls below 0, it takes the trail roadItemsAmount ids higher,
        // becomes the first child and may recurse to recycle more in the same frame.
        if(move.y - lastMove.y >= 0) {
            if(lowestRect.anchoredPosition.y + content.offsetMin.y - lowestRect.rect.height * 1 < 0) {
                TrailMaterialElement material = transform.GetChild(transform.childCount - 1).GetComponent<TrailMaterialElement>();
                int index = material.id + roadItemsAmount;
                // At the end of the list the element stays where it is.
                if(index >= trailSys.trailsGroup.trails.Count) return;
                material.id = trailItems[index].id;
                material.item = trailItems[index].item;

                material.rankID = trailItems[index].rankPosition;
                material.init();

                material.GetComponent<RectTransform>().anchoredPosition = Vector2.up * ((index + 1f) * space);
                material.transform.SetAsFirstSibling();
                if(lowestRect.anchoredPosition.y + content.offsetMin.y - lowestRect.rect.height * 1 < 0)
                    refresh();
                return;
            }
        }

        RectTransform highestRect = transform.GetChild(0).GetComponent<RectTransform>();
        if(move.y - lastMove.y <= 0) {
            // When the movement y falls or holds, a highest child above the visible top is moved
            // down by roadItemsAmount ids and becomes the last child.
            if(highestRect.anchoredPosition.y > content.rect.height - content.offsetMax.y) {

                TrailMaterialElement material = transform.GetChild(0).GetComponent<TrailMaterialElement>();
                int index = material.id - roadItemsAmount;
                if(index < 0) return;
                material.id = trailItems[index].id;
                material.item = trailItems[index].item; 

                material.rankID = trailItems[index].rankPosition;

                material.init();

                material.GetComponent<RectTransform>().anchoredPosition = Vector2.up * ((index + 1f) * space);
                material.transform.SetAsLastSibling();
                if(highestRect.anchoredPosition.y > content.rect.height - content.offsetMax.y)
                    refresh();
            }

        }
    }

    public bool randomRoad() {
        // The saved RandomRoad flag is loaded only when random mode is not already on.
        if(!trailSys.randomEnabled && ES2.Exists("RandomRoad") && ES2.Load<bool>("RandomRoad")) {
            trailSys.randomEnabled = ES2.Load<bool>("RandomRoad");
        }

        // Swapping in an empty event means setting isOn here fires no listeners; the original
        // listeners are restored right after.
        var listeners = toggle.onValueChanged;
        toggle.onValueChanged = new Toggle.ToggleEvent();
        toggle.isOn = trailSys.randomEnabled;
        toggle.onValueChanged = listeners;

        if(!trailSys.randomEnabled) {
            if(trailSys.currentTrail != null)
                setMaterial(trailSys.currentTrail, trailSys.currentTrail.id);
            return false;
        }

        List<int> ids = new List<int>();

        // Candidates are unlocked trails other than the current one, so a random pick changes the
        // trail whenever another is unlocked.
        for(int i = 0, l = trailItems.Count; i < l; i += 1)
            if(trailItems[i].item.unlocked && trailItems[i].item != trailSys.currentTrail)
                ids.Add(i);

        if(ids.Count > 0) {
            // Random.Range(0, 1000) returns 0..999; modulo picks a candidate, so with 3 candidates
            // a roll of 500 gives position 2.
            int randomIndex = ids[Random.Range(0, 1000) % ids.Count];
            TrailMaterialElement.selectedID = randomIndex;

            setMaterial(trailItems[randomIndex].item, randomIndex);
            // Coroutines cannot start on an inactive object, so the scroll jumps instantly in that
            // case.
            if(gameObject.activeInHierarchy) {
                moveTo(randomIndex);
            } else {
                moveToInstantly(randomIndex);
            }

            return true;
        }

        return false;
    }

    private void moveToInstantly(int index) {
        // Position is index / (count + 1): index 5 of 20 trails gives 5/21 ≈ 0.238.
        scrollview.verticalNormalizedPosition = index / (float)(trailSys.trailsGroup.trails.Count + 1);
    }

    private void moveTo(int index) {

        bool active = gameObject.activeInHierarchy;
        if(!active) {
            // When this object is inactive, the viewport's parent is shown for the animation, and
            // the coroutine hides it again afterwards.
            viewport.parent.gameObject.SetActive(true);
        }

        StartCoroutine(moveScrollviewToItem(index, active));
    }

    IEnumerator moveScrollviewToItem(int index, bool active = true) {
        float start = scrollview.verticalNormalizedPosition;
        float target = index / (float)(trailSys.trailsGroup.trails.Count + 1);
        // Lerps over 0.3 seconds of frame time, then snaps exactly to the target.
        for(float f = 0; f < .3f; f += Time.deltaTime) {
            scrollview.verticalNormalizedPosition = Mathf.Lerp(start, target, f / .3f);
            yield return null;
        }

        scrollview.verticalNormalizedPosition = target;

        if(!active) {
            viewport.parent.gameObject.SetActive(false);
        }


        yield break;
    }

    private Vector2 move = new Vector2();
    private Vector2 lastMove = new Vector2();

    /// <summary>
    /// Keeps the previous and current movement; refresh compares their y values, and a zero
    /// difference checks both ends.
    /// </summary>
    public void setMovement(Vector2 _move) {
        lastMove = move;
        move = _move;
    }

    public void setMaterial(Trail trail, int id) {
        // Re-selecting the same trail with the same id does nothing, which avoids a save and a
        // preview refresh.
        if(trailSys.currentTrail == trail && TrailMaterialElement.selectedID == id)
            return;

        trailSys.currentTrail = trail;
        trailSys.setTrail(trail, id);
        TrailMaterialElement.selectedID = id;
        // Awake reads this saved id back on the next launch.
        ES2.Save(id, "CurrentTrail");

        preview.refreshTrail(null);
    }

    public void refreshTrails() {
        for(int i = 0; i < transform.childCount; i += 1) {
            TrailMaterialElement element = transform.GetChild(i).GetComponent<TrailMaterialElement>();
            element.init();
        }
    }

    public void switchState(bool val) {
        trailSys.randomEnabled = val;
        ES2.Save(trailSys.randomEnabled, "RandomRoad");
        randomRoad();
    }

    public void unlockPremiumTrails(bool firstTime = false) {
        Debug.Log("unlock premium trails");
        refreshTrails();
        if(firstTime) {
            // On the first unlock, selects the first child whose trail is premium; that is the
            // highest such id in the pool.
            for(int i = 0; i < transform.childCount; i += 1)
                if(transform.GetChild(i).GetComponent<TrailMaterialElement>().item.premium) {
                    transform.GetChild(i).GetComponent<TrailMaterialElement>().setThisMaterial();
                    break;
                }
        }
    }

    public void lockPremiumTrails() {
        // A saved selection of id 0 is moved to id 1 before it is reapplied.
        if(ES2.Exists("CurrentTrail") && ES2.Load<int>("CurrentTrail") == 0) {
            ES2.Save(1, "CurrentTrail");
            TrailMaterialElement.selectedID = ES2.Load<int>("CurrentTrail");
        }

        // selectedID is used directly as an index into trails, which matches the ids assigned in
        // Awake.
        setMaterial(trailSys.trailsGroup.trails[TrailMaterialElement.selectedID], TrailMaterialElement.selectedID);

        refreshTrails();
    }

    public void updatePremium() {
        Debug.Log("Trails updatePremium");
        if(GameManager.DoubledGems)
            unlockPremiumTrails();
        else
            lockPremiumTrails();
    }

    public trailItem GetTrailItemForTrail(Trail t) {
        // When nothing matches, the result is the default struct: id 0 and a null item.
        return trailItems.FirstOrDefault(x => x.item.id == t.id);
    }
}
