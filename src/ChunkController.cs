/*
 * Runs one placed level chunk. Awake collects the Currency pickups that are direct children, and
 * Start numbers them together with the mirror's copies. While active, each frame it animates the
 * mirror when the chunk is near the player, reports itself to LevelSpawner as the current or
 * previous chunk, and hides itself once the player is well past. The CurrentlyActive setter writes
 * zone and slot into the spawner's pool table, so both must be set before it. LevelSpawner calls
 * CalculateBounds, initSounds and SetCurrencyActive on placement, and removeFromView,
 * reenableTriggers and playTriggerAnimBackwards on clean-up or revive.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChunkController : MonoBehaviour {
    private Transform player;

    public MirrorController mirror;
    public Bounds myBounds;
    public bool isXFlipped = false;

    public int zone = 0;
    public int idx = 0; //For checking which chunk that belongs to a zone was instantiated
    public int slot = 0; // its place in the pool's list when taken, which it frees
    /// <summary>
    /// LevelSpawner sets this after switching off the renderers' shadows, so that pass runs once
    /// per instance.
    /// </summary>
    public bool isPrepared = false;
    public bool tutorialConditions = false;

    private bool currentlyActive = false;
    /// <summary>
    /// CalculateBounds runs once per instance, and later calls keep the first result.
    /// </summary>
    private bool calculated = false;

    private List<Currency> gems;
    /// <summary>
    /// Currency components under the mirror, inactive ones included, matched to gems by position in
    /// the array.
    /// </summary>
    private Currency[] mirrorGems;

    public bool CurrentlyActive {
        set {
            currentlyActive = value;
            // Chunks whose name contains transition, revive or start leave the pool table alone.
            // For others, an active chunk with zone 1 and slot 4 marks that slot taken, so
            // ChunkPool.get will not hand it out until it is cleared.
            if (!name.ToLower().Contains("transition") && !name.ToLower().Contains("revive") && !name.ToLower().Contains("start")) {
                LevelSpawner.instance.setChunkActive(currentlyActive, zone, slot);
            }
        }
        get {
            return currentlyActive;
        }
    }

    void Awake() {
        gems = new List<Currency>();
        // True for every chunk except tutorial and start chunks, and only these can stop a
        // finished tutorial in Update.
        tutorialConditions = !name.ToLower().Contains("tutorial") && !name.ToLower().Contains("start");
        // Only direct children are scanned, so a gem nested deeper is not in gems and
        // SetCurrencyActive does not toggle it.
        foreach (Transform child in transform) {
            Currency gem = child.gameObject.GetComponent<Currency>();
            if (gem) {
                gems.Add(gem);
            }
        }
    }

    void Start() {
        player = PlayerController.instance.transform;
        if (mirror) {
            mirrorGems = mirror.gameObject.GetComponentsInChildren<Currency>(true);
        }

        // A gem and the mirror gem at the same index get the same idx, so an idx taken from a gem
        // reaches its mirror copy through removeMirrorCurrency.
        for (int i = 0, j = gems.Count; i < j; i++) {
            gems[i].idx = i;
            if (mirror && mirrorGems.Length > 0 && mirrorGems[i] != null) {
                mirrorGems[i].idx = i;
                mirrorGems[i].isMirror = true;
            }
        }
    }

    /// <summary>
    /// The ContextMenu attribute lets the editor run this from the component's menu.
    /// </summary>
    [ContextMenu("Calculate Bounds")]
    public void CalculateBounds() {
        if (calculated) {
            return;
        }

        // Growing from a zero-size box at the chunk's position keeps that position inside the
        // bounds even if the floors lie elsewhere.
        myBounds = new Bounds(transform.position, Vector3.zero);
        var renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renderers) {
            // only the floors are taken into consideration
            if (render.name.Contains("Floor")) {
                myBounds.Encapsulate(render.bounds);
            }
        }
        // make the center relative to the chunk's position
        Vector3 newCenter = myBounds.center - transform.position;
        myBounds.center = newCenter;
        calculated = true;
    }

    void Update() {
        if (CurrentlyActive) {
            // The mirror animates only while the chunk lies ahead of a point mirrorAnimationsRange
            // behind the player.
            bool closebyMirrorCheck = transform.position.z > player.transform.position.z - LevelSpawner.instance.mirrorAnimationsRange;
            if (mirror && closebyMirrorCheck) {
                mirror.update(transform, mirror.transform);
            }

            if (GameManager.instance.active) {
                // The player travels toward negative z. With the chunk at z -200 and 100 long, it
                // is current while the player is between -200 and -300 and previous past -300, and
                // it is hidden past -427.
                if (transform.position.z > player.transform.position.z) {
                    if (transform.position.z - myBounds.size.z < player.transform.position.z) {
                        LevelSpawner.instance.currentChunk = gameObject;
                        if (ChunkDebugBox.instance) {
                            ChunkDebugBox.instance.setChunkName(name);
                        }
                        LevelSpawner.instance.currentZone = zone;
						// A running tutorial is stopped once it is finished and the player enters
						// a chunk that is neither tutorial nor start.
						if (TutorialManager.instance.isTutorialOn && TutorialManager.instance.tutorialFinished && tutorialConditions) {
							TutorialManager.instance.StopTutorial();
						}
                        // Returning skips the previous and removal checks, which cannot hold while
                        // the player is inside this chunk.
                        return;
                    }
                }
                if (transform.position.z - myBounds.size.z > player.position.z) {
                    LevelSpawner.instance.previousChunk = gameObject;
                }
                if (transform.position.z - myBounds.size.z - 127f > player.position.z) {
                    removeFromView();
                }
            }
        }
    }

    public void removeFromView() {
        CurrentlyActive = false;
        // Clearing CurrentlyActive first frees the pool slot. Colliders are re-enabled before
        // SetActive(false) because GetComponentsInChildren skips inactive objects.
        transform.position = Constants.vectorZero;
        reenableTriggers();
        gameObject.SetActive(false);
    }

    public void reenableColorChanger() {
        Transform[] components = Utilities.GetComponentsInAllChildren<Transform>(gameObject);
        foreach (Transform t in components) {
            ChangeColor colorChanger = t.GetComponent<ChangeColor>();
            if (colorChanger) {
                colorChanger.enable();
            }
        }
    }

    public void reenableTriggers() {
        Transform[] components = Utilities.GetComponentsInAllChildren<Transform>(gameObject);
        foreach (Transform t in components) {
            Currency curr = t.GetComponent<Currency>();
            if (curr) {
                curr.reenable();
            }
            // Colliders are gathered under every transform, so one collider may be set several
            // times, always to the same value.
            Collider[] myColliders = t.GetComponentsInChildren<Collider>();
            for (int i = 0; i < myColliders.Length; i++) {
                myColliders[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Turning a direct child that holds a trigger off and on again re-runs its OnDisable and
    /// OnEnable, which by default resets any Animator on it.
    /// </summary>
    public void playTriggerAnimBackwards() {
        foreach (Transform child in transform) {
            bool shouldReactivate = false;
            Collider[] colliders = child.GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++) {
                if (colliders[i].isTrigger) {
                    shouldReactivate = true;
                    break;
                }
            }

            if (shouldReactivate) {
                child.gameObject.SetActive(false);
                child.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The mirror gets the same flag first. Only the gems found in Awake are toggled here.
    /// </summary>
    public void SetCurrencyActive(bool enabled, int difficulty) {
        if (mirror) {
            mirror.SetCurrencyActive(enabled, difficulty);
        }

        for (int i = 0, j = gems.Count; i < j; i++) {
            gems[i].gameObject.SetActive(enabled);
        }
    }

    public void initSounds() {
        // S.F.X
        SoundController[] soundControllers = Utilities.GetComponentsInAllChildren<SoundController>(gameObject);
        for (int i = 0; i < soundControllers.Length; i++) {
            soundControllers[i].init();
        }
    }

    /// <summary>
    /// idx follows the numbering from Start. Nothing happens when the chunk has no mirror.
    /// </summary>
    public void removeMirrorCurrency(int idx) {
        if (!mirror) { return; }
        mirrorGems[idx].disable();
    }
}
