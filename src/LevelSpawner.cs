/*
 * Builds an endless level by placing chunks along negative z ahead of the player. On first use,
 * InitialSpawn loads every Chunk_<zone>_<nn> prefab into a ChunkPool, records their floor lengths
 * and builds the gates; it then places the opening chunks one per frame. Afterwards Update adds a
 * chunk whenever currentZ has not yet reached the look-ahead distance past the player. insertChunk
 * picks a start, tutorial, gate, testing or pooled chunk, places it at currentZ, moves currentZ
 * back by its length and advances the difficulty past each boundary. Chunks report back through
 * setChunkActive, currentChunk, previousChunk and currentZone, which revive and Clean use.
 */
using UnityEngine;
using VoxelBusters.Utility;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// distanceNeeded is where this difficulty begins: with 500 and a score offset of 0, it starts once
/// currentZ reaches -500. The gate opens the zone, and reviveChunk is placed on revive.
/// </summary>
[System.Serializable]
public class Difficulty {
    public int distanceNeeded;
    public GameObject gate;
    public GameObject reviveChunk;
}

public class LevelSpawner : MonoBehaviour {
    public static LevelSpawner instance;

    public GameObject startingChunk;
    public int numberOfStartingChunks = 4;
	public int maxPoolObjects = 4;

    public bool allowXFlippedChunks = true;
    public bool allow180RotatedChunks = true;
    public bool allowChunkReuse = false;

    public List<Difficulty> difficulties;
    public List<string> zonesNames;
    public int minCurrencyChunkDistance = 3;
    public int maxCurrencyChunkDistance = 5;

    /// <summary>
    /// chunkSizes[d][k] is the floor length along z of prefab Chunk_{d+1}_{k+1}, filled by
    /// prepareChunks.
    /// </summary>
    private List<List<float>> chunkSizes = new List<List<float>>();
    [HideInInspector] public ChunkPool chunkPool;
    /// <summary>
    /// Slot count per difficulty used when choosing the next index, equal to the 15 slots ChunkPool
    /// keeps for each difficulty.
    /// </summary>
    private int chunksCount = 15;
    /// <summary>
    /// Distance the built level reaches past the player. Start adds the fog end distance, so the
    /// level extends beyond where the fog ends.
    /// </summary>
    private float additionalLevelDistance = 1000f;

    [HideInInspector] public float revivePosition = 0;
    public GameObject currentChunk;
    [HideInInspector] public GameObject previousChunk;

    [HideInInspector] public int currentZone = 0;
    public float mirrorAnimationsRange = 0;
    /// <summary>
    /// Front edge where the next chunk goes. It starts at 0 and decreases with each placement until
    /// Clean resets it.
    /// </summary>
    private float currentZ = 0;
    private int difficulty = 0;
    /// <summary>
    /// Index asked of the pool next. After getAvailableChunk it holds the idx of the chunk actually
    /// returned.
    /// </summary>
    private int lastSpawned = 0;
    private bool difficultyChanged = false;
    private int chunksGeneratedSoFar = 0;
    private Transform player;
    /// <summary>
    /// Parking spot, 100 units up, for chunks that exist but are not placed.
    /// </summary>
    private readonly Vector3 startingPosition = new Vector3(0, 100, 0);
    private GameObject _startingChunk;

    [Space]
    public GameObject testingChunk;
    public int testingZone = 0;
    [Space]
    public GameObject toBeMirroredChunk;
    public bool disableMirrors = false;
    private int currencyCounter = 0;
    private List<GameObject> gates;

    [Space]
    private TutorialManager tutorial;

    /// <summary>
    /// Holds the number of opening chunks while InitialSpawn runs, and 0 once it is done.
    /// </summary>
    public static int counter = 6;

    private void Awake() {
        instance = this;
    }

    private int locker = 0;
    void Start() {
        difficultiesCount = difficulties.Count;
        additionalLevelDistance += RenderSettings.fogEndDistance;
        StartCoroutine(InitialSpawn());
        Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.Low;
    }

    private bool levelLoaded = false;
    private int difficultiesCount;
    void Update() {
        // At most one chunk is added per frame. With a distance of 1300 and the player at -400,
        // chunks are added until currentZ drops below -1700.
        if (!levelLoaded || currentZ < player.position.z - (TutorialManager.instance && TutorialManager.instance.isTutorialOn ? 200f : additionalLevelDistance)) {
            return;
        }
        insertChunk();
    }

    public IEnumerator InitialSpawn() {
        levelLoaded = false;
        tutorial = TutorialManager.instance;
        difficulty = 0;
        // testingZone is 1-based: 2 starts at difficulty index 1, and 0 means normal play.
        if (testingZone != 0) {
            difficulty = testingZone - 1;
        }
        currentZone = difficulty;
        chunksGeneratedSoFar = 0;
        difficultyChanged = false;
        // 999 means no preference. Without reuse, the increment in insertChunk wraps it to 0, so
        // the first pooled request is slot 0. With reuse, the random pick never equals it.
        lastSpawned = 999;
        player = PlayerController.instance.transform;
        // The pool and gates are built only once. Later runs after Clean reuse them and only
        // reshuffle.
        if (chunkPool == null) {
            StartCoroutine(prepareChunks());
            prepareGates();
        } else {
            chunkPool.onStartShuffle();
        }

        // The tutorial opens with two chunks, otherwise with numberOfStartingChunks; they are
        // placed one per frame.
        counter = tutorial.isTutorialOn ? 2 : numberOfStartingChunks;
        for (int i = 0; i < counter; i++) {
            insertChunk();
            yield return null;
        }
        counter = 0;
        GC.Collect();
        levelLoaded = true;
    }

    /// <summary>
    /// The method recurses only into children without a Renderer, so the children of a rendered
    /// object keep their own settings.
    /// </summary>
    private void prepareObject(Transform parent) {
        for (int i = 0; i < parent.childCount; i++) {
            Transform child = parent.GetChild(i);
            Renderer childRenderer = child.GetComponent<Renderer>();
            if (childRenderer) {
                childRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                childRenderer.receiveShadows = false;
                childRenderer.motionVectors = false;
            } else {
                prepareObject(child);
            }
        }
    }

    /// <summary>
    /// It draws again until the value differs from excluded. The int Range excludes max, so values
    /// lie in min to max-1.
    /// </summary>
    private int getRandomExcluding(int excluded, int min, int max) {
        int random = UnityEngine.Random.Range(min, max);
        if (random == excluded) {
            return getRandomExcluding(excluded, min, max);
        } else {
            return random;
        }
    }

    /// <summary>
    /// ChunkPool.get returns the requested slot if free, otherwise a random free slot, or null when
    /// all are taken. Because the pool may be shuffled, the chunk's idx can differ from its slot,
    /// so lastSpawned follows idx.
    /// </summary>
    private GameObject getAvailableChunk() {
        GameObject newChunk = chunkPool.get(difficulty, lastSpawned);
        if (newChunk) {
            lastSpawned = newChunk.GetComponent<ChunkController>().idx;
        }
        return newChunk;
    }

    private void insertChunk() {
        // Without reuse the index steps through the slots in order, wrapping from 14 to 0; with
        // reuse it jumps to a random slot other than the last one.
        if (allowChunkReuse) {
            generateNextLastSpawned();
        } else if (chunksGeneratedSoFar > 0) {
            lastSpawned++;
            if (lastSpawned >= chunksCount) {
                lastSpawned = 0;
            }
        }

        bool isXFlipped = false;
        if (allowXFlippedChunks) {
            isXFlipped = UnityEngine.Random.value < 0.5f;
        }

        GameObject newChunk;
        string chunkName;
        ChunkController chunk;
        // Priority order: the start chunk, then tutorial chunks until the tutorial is finished,
        // then the gate of a just-entered difficulty, then a fixed testing chunk, then a pooled
        // chunk.
        if (chunksGeneratedSoFar == 0) {
            // The start chunk is instantiated once and kept in _startingChunk, which Clean also
            // restores by tag, so later runs reuse it.
            if (_startingChunk) {
                newChunk = _startingChunk;
                chunk = newChunk.GetComponent<ChunkController>();
            } else {
                newChunk = Instantiate(startingChunk, transform);
                chunk = newChunk.AddComponent<ChunkController>();
            }
            chunkName = startingChunk.name;
            newChunk.transform.position = startingPosition;
            newChunk.name = chunkName;
            _startingChunk = newChunk;
            currentChunk = newChunk;
        } else if (!tutorial.tutorialFinished) {
			chunkName = tutorial.tutorialChunk.name;
            // A new tutorial instance is made on every call until the tutorial is finished.
            newChunk = Instantiate(tutorial.tutorialChunk, transform);
			newChunk.transform.position = startingPosition;
			newChunk.name = chunkName;
			chunk = newChunk.AddComponent<ChunkController>();
        } else if (difficultyChanged && gates[difficulty]) {
            difficultyChanged = false;
            // gates holds each difficulty's gate at its index (null where it has none); a zone
            // with no gate starts with a pooled chunk.
            newChunk = gates[difficulty];
            chunkName = newChunk.name;
            newChunk.transform.SetParent(transform);
            newChunk.transform.position = startingPosition;
            chunk = newChunk.GetComponent<ChunkController>();
            // The mirror is taken to be the chunk's last child; every branch that sets a mirror
            // uses the same convention.
            chunk.mirror = newChunk.transform.GetChild(newChunk.transform.childCount - 1).gameObject.GetComponent<MirrorController>();
        } else if (testingChunk != null) {
            chunkName = testingChunk.name;
            newChunk = Instantiate(testingChunk, transform);
            newChunk.transform.position = startingPosition;
            newChunk.name = chunkName;
            chunk = newChunk.AddComponentIfNotFound<ChunkController>();
            chunk.mirror = newChunk.transform.GetChild(newChunk.transform.childCount - 1).gameObject.GetComponent<MirrorController>();
        } else {
            newChunk = getAvailableChunk();

            // Near a difficulty boundary, the planned chunk is replaced by the one whose length
            // best fills the remaining gap, so the next zone starts close to its distanceNeeded.
            // The test asks whether currentZ minus the planned chunk's length would reach the
            // boundary.
            if (testingZone == 0 && difficultiesCount > difficulty + 1 && currentZ - chunkSizes[difficulty][lastSpawned] <= difficulties[difficulty + 1].distanceNeeded * -1 - PlayerController.instance.getScoreOffset()) { //there is another difficulty
                // With a boundary of 500, offset 0 and currentZ -430, leftover is 70, and the loop
                // below picks the chunk whose length is closest to 70.
                float leftover = Mathf.Abs(difficulties[difficulty + 1].distanceNeeded + PlayerController.instance.getScoreOffset() + currentZ);
                float lowestDistance = leftover;
                int found = -1;
                for (int it = 0, lp = chunkSizes[difficulty].Count; it < lp; it++) {
                    if (lowestDistance > Mathf.Abs(leftover - chunkSizes[difficulty][it])) {
                        found = it;
                        lowestDistance = Mathf.Abs(leftover - chunkSizes[difficulty][it]);
                    }
                }
                // found stays -1 when no chunk is closer to the gap than the gap itself, for
                // example a gap of 10 with the shortest chunk 25 long. The next call then starts
                // the new zone.
                if (found < 0) {
                    // Skip to next difficulty instead of spawn little pieces (this is for when the gate is right next to the start)
                    difficulty++;
                    difficultyChanged = true;
                    return;
                }
                lastSpawned = found;
                newChunk = getAvailableChunk();
                // Reached when every slot is taken, since get only returns null then. Difficulty 0
                // with lastSpawned 6 loads Chunk_1_07.
                if (newChunk == null) {
                    chunkName = "Chunk_" + (difficulty + 1) + "_" + (lastSpawned + 1).ToString("D2");
                    newChunk = (GameObject)Resources.Load("LevelChunks/" + chunkName);
                    newChunk = Instantiate(newChunk);
                    newChunk.name = chunkName;
                    newChunk.transform.SetParent(transform);
                    chunkPool.add(newChunk, difficulty);
                    chunk = newChunk.AddComponent<ChunkController>();
                    chunk.mirror = newChunk.transform.GetChild(newChunk.transform.childCount - 1).gameObject.GetComponent<MirrorController>();
                }
            }

            //if no path was found between levels, add a error chunk
            if (newChunk == null) {
                // Range excludes 16, so a prefab numbered 01 to 15 of the current difficulty is
                // instantiated and added to the pool.
                int chunkNumber = UnityEngine.Random.Range(1, 16);
                chunkName = "Chunk_" + (difficulty + 1) + "_" + chunkNumber.ToString("D2");
                newChunk = (GameObject)Resources.Load("LevelChunks/" + chunkName);
                newChunk = Instantiate(newChunk);
                newChunk.name = chunkName;
                Debug.LogError("2 ~~~~~~~~~~~~ INSTANTIATE NEW CHUNK " + newChunk.name);
                newChunk.transform.SetParent(transform);
                chunkPool.add(newChunk, difficulty);
                chunk = newChunk.AddComponent<ChunkController>();
                chunk.mirror = newChunk.transform.GetChild(newChunk.transform.childCount - 1).gameObject.GetComponent<MirrorController>();
            } else {
                chunk = newChunk.GetComponent<ChunkController>();
            }

            //Handle Currency Instantiation
            if (currencyCounter <= 0) {
                newChunk.GetComponent<ChunkController>().SetCurrencyActive(true, difficulty);
                currencyCounter = Mathf.RoundToInt(UnityEngine.Random.Range(minCurrencyChunkDistance, maxCurrencyChunkDistance + 1));
                UnityEngine.Random.seed = (int)(Time.realtimeSinceStartup * 10000);
            } else {
                newChunk.GetComponent<ChunkController>().SetCurrencyActive(false, difficulty);
                currencyCounter--;
            }
        }

        // These steps are common to all branches. zone must be assigned before CurrentlyActive,
        // since that setter writes zone and slot into the pool table.
        chunk.CalculateBounds();
        chunk.initSounds();
        chunk.zone = difficulty;
        chunk.CurrentlyActive = true;
        float distanceToMove = chunk.myBounds.size.z;

        newChunk.transform.position = new Vector3(0, 0, currentZ);
        newChunk.SetActive(true);
        // Shadows and motion vectors are switched off once per instance.
        if (!chunk.isPrepared) {
            prepareObject(newChunk.transform);
        }
        chunk.isPrepared = true;

        // A pooled instance keeps its scale between uses, so a flip toggles its current
        // orientation: -1 becomes 1 and the Colliders set shows again. An unflipped placement
        // keeps whatever orientation it had.
        if (isXFlipped) {
            Vector3 scale = newChunk.transform.localScale;

            Transform colliders = newChunk.transform.Find("Colliders");
            Transform flippedColliders = newChunk.transform.Find("FlippedColliders");

            scale.x *= -1;
            newChunk.transform.localScale = scale;
            chunk.isXFlipped = !chunk.isXFlipped;

            if (colliders) {
                colliders.gameObject.SetActive(scale.x >= 1);
            }
            if (flippedColliders) {
                flippedColliders.gameObject.SetActive(scale.x < 0);
            }
        }

        currentZ -= distanceToMove; // drag the chunk
        // Crossing the boundary advances the difficulty and flags it, so the next call places that
        // zone's gate. When testingZone is set, the difficulty stays fixed.
        if (difficultiesCount > difficulty + 1 && currentZ <= difficulties[difficulty + 1].distanceNeeded * -1 - PlayerController.instance.getScoreOffset()) { //there is another difficulty
            if (testingZone != 0) {
                // levelDemo
                return;
            }
            difficulty++;
            difficultyChanged = true;
        }
        chunksGeneratedSoFar++;
    }

    private void generateNextLastSpawned() {
        // Picks a slot from 0 to 14 that differs from lastSpawned.
        int slot = UnityEngine.Random.Range(0, chunksCount);
        if (lastSpawned == slot) {
            slot = getRandomExcluding(slot, 0, chunksCount);
        }
        lastSpawned = slot;
    }

    public void prepareGates() {
        // gates is indexed by difficulty, with null where a difficulty has no gate. Each gate is
        // instantiated once, parked inactive and placed whenever its zone starts.
        gates = new List<GameObject>();
        for (int i = 0; i < difficultiesCount; i++) {
            Difficulty currentDiff = difficulties[i];
            if (!currentDiff.gate) { gates.Add(null); continue; }

            GameObject newChunk = Instantiate(currentDiff.gate, transform);
            newChunk.transform.position = startingPosition;
            newChunk.name = currentDiff.gate.name;
            newChunk.AddComponent<ChunkController>();
            newChunk.SetActive(false);
            gates.Add(newChunk);
        }
    }

    /// <summary>
    /// For each difficulty i from 1, prefabs Chunk_&lt;i&gt;_01, Chunk_&lt;i&gt;_02 and onward load
    /// until the first missing number. Each copy's idx equals its position in the pool at load
    /// time, and its floor length goes to chunkSizes[i-1]. When testingZone is set, only that zone
    /// loads. The method yields after each even difficulty and finally sets
    /// LoadingIndicator.levelLoaded.
    /// </summary>
    private IEnumerator prepareChunks() {
        chunkPool = new ChunkPool();
        for (int i = 1; i <= difficultiesCount; i++) {
            bool added = false;
            if (chunkSizes.Count <= i) {
                chunkSizes.Add(new List<float>());
            }
            if (testingZone == 0 || (testingZone > 0 && i == testingZone)) {
                for (int j = 1; j < 999; j++) {
                    GameObject chunk = (GameObject)Resources.Load("LevelChunks/Chunk_" + i + "_" + j.ToString("D2"));
                    if (chunk) {
                        GameObject newChunk = Instantiate(chunk, transform);
                        newChunk.transform.position = startingPosition;
                        newChunk.name = chunk.name;
                        ChunkController controller = newChunk.AddComponent<ChunkController>();
                        controller.idx = j - 1;
                        controller.CalculateBounds();
                        controller.mirror = newChunk.transform.GetChild(newChunk.transform.childCount - 1).gameObject.GetComponent<MirrorController>();

                        if (chunkSizes[i - 1].Count <= j - 1) {
                            chunkSizes[i - 1].Add(controller.myBounds.size.z);
                        } else {
                            chunkSizes[i - 1][j - 1] = controller.myBounds.size.z;
                        }

                        newChunk.SetActive(false);
                        chunkPool.add(newChunk, i - 1);
                        added = true;
                    } else {
                        break;
                    }
                }
                // A difficulty with no prefabs skips the yield below.
                if (!added) {
                    continue;
                }
            }
			if (i % 2 == 0) {
				yield return null;
			}
        }
		LoadingIndicator.levelLoaded = true;
    }

    /// <summary>
    /// Resets the level for a new run. Revive and tutorial chunks are destroyed, the start chunk is
    /// recovered by tag, and every other chunk, the start chunk included, is hidden with its
    /// triggers and color changers restored. currentZ returns to 0, so InitialSpawn builds from the
    /// origin.
    /// </summary>
    public void Clean() {
        List<GameObject> toDestroy = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++) {
            GameObject child = transform.GetChild(i).gameObject;

            if (child.CompareTag("StartingChunk")) {
                _startingChunk = child;
            } else if (child.CompareTag("ReviveChunk") || child.CompareTag("TutorialChunk")) {
                toDestroy.Add(child);
                continue;
            }

            ChunkController chunk = child.GetComponent<ChunkController>();
            if (chunk) {
                chunk.removeFromView();
                chunk.reenableColorChanger();
            }
        }
        for (int i = 0, j = toDestroy.Count; i < j; i++) {
            Destroy(toDestroy[i]);
        }
        currentZ = 0;
    }

    /// <summary>
    /// The revive chunk goes on the +z side of the current chunk, the side the player came from.
    /// With the current chunk at -800 and a revive chunk 60 long, revivePosition is -740. Older
    /// revive chunks are destroyed, and the other chunks get their triggers back and trigger
    /// children restarted.
    /// </summary>
    public void revive() {
        float positionToGo = currentChunk.transform.position.z;
        GameManager.instance.filler.SetActive(false);
        List<GameObject> toDestroy = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++) {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.CompareTag("ReviveChunk")) {
                toDestroy.Add(child);
            } else {
                ChunkController chunk = child.GetComponent<ChunkController>();
                if (chunk) {
                    chunk.reenableTriggers();
                    chunk.playTriggerAnimBackwards();
                }
            }
        }
        for (int i = 0, j = toDestroy.Count; i < j; i++) {
            Destroy(toDestroy[i]);
        }
        GameObject newChunk = Instantiate(difficulties[currentZone].reviveChunk, transform);
        ChunkController controller = newChunk.AddComponent<ChunkController>();
        controller.CalculateBounds();
        controller.mirror = newChunk.transform.GetChild(newChunk.transform.childCount - 1).gameObject.GetComponent<MirrorController>();
        // The previous chunk is either a revive chunk from an earlier revive, which is destroyed,
        // or a pooled chunk, which is hidden so the revive chunk takes its place.
        if (previousChunk) {
            if (previousChunk.CompareTag("ReviveChunk")) {
                Destroy(previousChunk);
            } else {
                previousChunk.GetComponent<ChunkController>().removeFromView();
            }
        }
        previousChunk = newChunk;
        revivePosition = positionToGo + controller.myBounds.extents.z * 2;
        Vector3 newPosition = new Vector3(0, 0, revivePosition);
        newChunk.transform.position = newPosition;

        revivePosition = newPosition.z;
    }

    public void removeChunksWithName(string chunkName) {
        for (int i = 0; i < transform.childCount; i++) {
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // valid while this loop runs.
            if (transform.GetChild(i).name.Equals(chunkName)) {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Forwarded from ChunkController.CurrentlyActive, so chunks reach the pool through the
    /// spawner.
    /// </summary>
    public void setChunkActive(bool currentlyActive, int zone, int slot) {
        chunkPool.setChunkActive(currentlyActive, zone, slot);
    }
}
