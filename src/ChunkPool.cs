using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps instances per difficulty plus a "currently placed" flag for each slot, so the same
/// instance is not laid down twice at once.
/// </summary>
public class ChunkPool {
    private List<List<GameObject>> objects;
    private List<bool[]> slotTaken;

    private int maxDuplicates = 1;

    public ChunkPool() {
        objects = new List<List<GameObject>>();
        slotTaken = new List<bool[]>(LevelSpawner.instance.difficulties.Count);

        for (int i = 0, j = LevelSpawner.instance.difficulties.Count; i < j; i++) {
            // Each difficulty has a fixed 15 slots, matching LevelSpawner.chunksCount; any index
            // of 15 or more goes out of range.
            slotTaken.Add(new bool[15]);
        }
    }

    /// <summary>
    /// Returns the requested slot if it is free, otherwise a random free slot, or null if every slot
    /// is busy. This throws if the chosen slot has no instance loaded.
    /// </summary>
    public GameObject get(int difficulty, int chosenOne) {
        if (!slotTaken[difficulty][chosenOne]) {
            setChunkActive(true, difficulty, chosenOne);
            objects[difficulty][chosenOne].GetComponent<ChunkController>().slot = chosenOne;
            return objects[difficulty][chosenOne];
        }

        List<int> availableChunks = new List<int>();
        for (int i = 0; i < slotTaken[difficulty].Length; i++) {
            if (!slotTaken[difficulty][i]) {
                availableChunks.Add(i);
            }
        }

        if (availableChunks.Count == 0) {
            return null;
        }
        Utilities.Shuffle(availableChunks);
        chosenOne = availableChunks[0];
        setChunkActive(true, difficulty, chosenOne);
        objects[difficulty][chosenOne].GetComponent<ChunkController>().slot = chosenOne;
        return objects[difficulty][chosenOne];
    }

    public void add(GameObject newChunk, int difficulty) {
        // Only one list is added per call, so difficulties must be added in order 0, 1, 2 and so
        // on.
        if (objects.Count < difficulty + 1) {
            objects.Add(new List<GameObject>());
        }
        objects[difficulty].Add(newChunk);
    }

    private void Shuffle(List<GameObject> list) {
        // Loops through array
        int n = list.Count;
        for (int i = n - 1; i > 0; i--) {
            // Randomize a number between 0 and i (so that the range decreases each time)
            int rnd = Random.Range(0, i + 1);

            // Save the value of the current i, otherwise it'll overright when we swap the values
            GameObject temp = list[i];

            // Swap the new and old values
            list[i] = list[rnd];
            list[rnd] = temp;
        }
    }

    /// <summary>
    /// When reuse is off, the spawner walks slots in order. Shuffling the lists makes each run's
    /// sequence different, while each chunk's idx still records its original slot.
    /// </summary>
    public void onStartShuffle() {
        if (!LevelSpawner.instance.allowChunkReuse) {
            for (int i = 0, j = objects.Count; i < j; i++) {
                Shuffle(objects[i]);
            }
        }
    }

    public void setChunkActive(bool currentlyActive, int zone, int slot) {
        slotTaken[zone][slot] = currentlyActive;
    }
}
