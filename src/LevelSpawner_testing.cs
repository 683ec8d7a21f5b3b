/*
 * Streams level chunks toward negative Z for testing. Start lays numberOfStartingChunks chunks,
 * and Update adds one per frame until the track reaches far enough past the player. The first
 * chunk of a run comes from startingChunk and the rest from testingChunk; each gets a
 * ChunkController, loses shadows and motion vectors, and may be mirrored on X. currentZ marks
 * where the next chunk goes and drops by each chunk's length.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class LevelSpawner_testing : MonoBehaviour
{
    public static LevelSpawner_testing instance;

    public GameObject startingChunk;
    public int numberOfStartingChunks = 4;
    public int maxPoolObjects = 4;
    public bool allowChunkReuse;
    public List<Difficulty> difficulties;
    [Space]
    public GameObject testingChunk;
    /// <summary>
    /// Start overwrites the initial 6 with numberOfStartingChunks as its loop bound, then resets it
    /// to 0.
    /// </summary>
    public static int counter = 6;
    [Space]
    public GameObject toBeMirroredChunk;
    public bool disableMirrors;

    [HideInInspector]
    public ChunkPool chunkPool;

    int id;
    /// <summary>
    /// Position of the next chunk's origin; starts at 0 and only decreases, except when Clean
    /// resets it.
    /// </summary>
    float currentZ;
    int difficulty;
    public bool allowXFlippedChunks = true;
    public bool allow180RotatedChunks = true;
    static int score;

    List<List<GameObject>> chunks;

    int lastSpawned;

    bool difficultyChanged;
    /// <summary>
    /// Zero makes insertChunk use startingChunk; gameStart resets it so the next chunk is a
    /// starting one again.
    /// </summary>
    int chunksGeneratedSoFar;

    Transform player;

    void Awake()
    {
        instance = this;

        if (chunks == null)
        {
            chunks = new List<List<GameObject>>();
        }
    }

    void Start()
    {
        difficulty = 0;
        chunksGeneratedSoFar = 0;
        difficultyChanged = false;
        score = 0;
        lastSpawned = 999;
        counter = numberOfStartingChunks;
        for (id = 0; id < counter; ++id)
            insertChunk();
        counter = 0;
        player = PlayerController.instance.transform;
    }

    public void gameStart()
    {
        difficulty = 0;
        chunksGeneratedSoFar = 0;
    }

    void prepareMirroredObject(Transform parent)
    {
        foreach (Transform t in parent)
        {
            var doTween = t.GetComponent<DOTweenAnimation>();

            if (doTween && doTween.id == "onTrigger")
            {
                
            }
        }
    }

    /// <summary>
    /// Recurses only into children without a Renderer, so children of a rendered object keep their
    /// shadow settings.
    /// </summary>
    void prepareObject(Transform parent)
    {
        foreach (Transform t in parent)
        {
            var renderer = t.GetComponent<Renderer>();

            if (renderer)
            {
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                renderer.receiveShadows = false;
                renderer.motionVectors = false;
            }
            else
            {
                prepareObject(t);
            }
        }
    }

    /// <summary>
    /// Checks only direct children and only their first DOTweenAnimation, cycling each such child
    /// off and on after the rewind.
    /// </summary>
    public void playAllDOAnimations(Transform t)
    {
        foreach (Transform child in t)
        {
            var doAnim = child.GetComponent<DOTweenAnimation>();

            if (doAnim != null)
            {
                doAnim.DORewind();
                child.gameObject.SetActive(false);
                child.gameObject.SetActive(true);
            }
        }
    }

    void insertChunk()
    {
        var flipX = false;

        if (allowXFlippedChunks)
        {
            flipX = UnityEngine.Random.value < 0.5f;
        }

        GameObject newChunk;
        var chunkName = "";
        ChunkController controller;

        if (chunksGeneratedSoFar == 0)
        {
            chunkName = startingChunk.name;
            newChunk = Instantiate(startingChunk);
            newChunk.transform.SetParent(this.transform);
            newChunk.transform.position = new Vector3(0, 100, 0);
            newChunk.name=chunkName;
            controller = newChunk.AddComponent<ChunkController>();
            controller.CalculateBounds();
        }
        else
        {
            chunkName = testingChunk.name;
            newChunk = Instantiate(testingChunk);
            newChunk.transform.SetParent(this.transform);
            newChunk.transform.position = new Vector3(0, 100, 0);
            newChunk.name=chunkName;
            controller = newChunk.AddComponent<ChunkController>();
            controller.CalculateBounds();
        }



        newChunk.SetActive(true);

        // For example, a chunk 30 long placed at currentZ = 0 leaves currentZ at -30 for the next
        // chunk.
        var length = newChunk.GetComponent<ChunkController>().myBounds.size.z;

        newChunk.transform.position = new Vector3(0, 0, currentZ);

        prepareObject(newChunk.transform);


        controller = newChunk.GetComponent<ChunkController>();

        var lScale = newChunk.transform.localScale;

        // About half the chunks are mirrored when allowed; isXFlipped is toggled to match the
        // negated X scale.
        if (flipX)
        {
            lScale.x *= -1;
            newChunk.transform.localScale = lScale;
            controller.isXFlipped = !controller.isXFlipped;
        }

        currentZ -= length;

        chunksGeneratedSoFar++;
    }

    void Update()
    {
        // With fog end 200 and the player at z = -500, chunks are added until currentZ falls below
        // -800.
        if (currentZ < player.position.z - RenderSettings.fogEndDistance - 100)
        {
            return;
        }

        insertChunk();
        ++id;
    }

    /// <summary>
    /// Parks each child at (0, 100, 1000), marks it inactive and resets currentZ, so later chunks
    /// start from the origin again; every child needs a ChunkController.
    /// </summary>
    public void Clean()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).transform.position = new Vector3(0, 100, 1000);
            transform.GetChild(i).GetComponent<ChunkController>().CurrentlyActive = false;
        }
        currentZ = 0;
    }

    /// <summary>
    /// Re-runs Start, which respawns the starting chunks from the current currentZ; Clean sets that
    /// back to 0.
    /// </summary>
    public void InitialSpawn()
    {
        Start();
    }

    /// <summary>
    /// Recurses into children without a Renderer, and destroys colliders and ChangeColor objects
    /// only after the loop so the hierarchy is not changed while it is iterated.
    /// </summary>
    void removeColliders(Transform tr)
    {
        List<Collider> collidersToRemove = new List<Collider>();
        List<GameObject> colorChangersToRemove = new List<GameObject>();
        foreach (Transform child in tr)
        {
            var renderer = child.GetComponent<Renderer>();

            if (!renderer)
            {
                removeColliders(child);
            }

            foreach (Collider childCollider in child.GetComponents<Collider>())
            {
                collidersToRemove.Add(childCollider);
            }

            ChangeColor color = child.GetComponent<ChangeColor>();
            if (color)
            {
                colorChangersToRemove.Add(color.gameObject);
            }
        }
        collidersToRemove.ForEach(DestroyImmediate);
        colorChangersToRemove.ForEach(DestroyImmediate);
    }
}
