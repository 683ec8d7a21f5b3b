/*
 * Holds the trail catalog and the player's trail progress. It stores the unlocked count and the
 * selected trail index with ES2. Awake, or Init, builds the trails from the TrailsGroup and loads
 * the selection. InitUnlocks then needs TrailMaterialSpawner, whose rank positions decide which
 * non-premium trails unlock. Unlocking a trail also selects it, updates the trail-select
 * materials, swaps the player's trails and sets GameManager.unlockedNewTrail.
 */
using UnityEngine;

public class TrailSystem : MonoBehaviour
{
    public static TrailSystem instance;

    public bool debugMode;
    public TrailsGroup trailsGroup;
    public RankSystem rankSys;

    [Header("Trail Materials")]
    [Space]
    public Material ingameTrailMaterial;
    public Material trailSelectMaterial;
    [HideInInspector] public int trailsCount;
    [HideInInspector] public int unlockedTrails;
    [HideInInspector] public Trail currentTrail;
    [HideInInspector] public bool unlockedByInitialCheck, randomEnabled;

    public int unlockedByDefault = 1;

    /// <summary>
    /// Set by Init so that a later Awake returns early instead of rebuilding the trails.
    /// </summary>
    private bool initiated = false;

    public void Init()
    {
        // Runs the Awake setup by hand, for callers that need it before Unity calls Awake.
        Awake();
        initiated = true;
    }
    /// <summary>
    /// Needs to be called before TrailMaterialSpawner.Init()
    /// </summary>
    private void Awake()
    {
        if (initiated)
            return;
        instance = this;
        trailsGroup.Init();

        if (ES2.Exists("trails_unlocked"))
        {
            var gatheredTrails = ES2.Load<int>("trails_unlocked");
            // Raises the stored count to at least unlockedByDefault. A saved 0 with a default of 1
            // is overwritten with 1; higher saved values stay.
            if (gatheredTrails < unlockedByDefault)
            {
                // Set default value
                ES2.Save(unlockedByDefault, "trails_unlocked");
            }
        }
        else
        {
            // Set default value
            ES2.Save(unlockedByDefault, "trails_unlocked");
        }

        if (ES2.Exists("CurrentTrail"))
        {
            // The stored value is the list index that setTrail saved.
            currentTrail = getItem(ES2.Load<int>("CurrentTrail"));

        }
        else
        {
            // Without a saved selection, the trail at index 1 is used, which needs at least two
            // trails in the list.
            currentTrail = getItem(1);
        }
    }

    /// <summary>
    /// Initialize unlocks. Needs to be called  if TrailMaterialSpawner is not null 
    /// because following ifs needs TrailMaterialSpawner instance filled
    /// </summary>
    public void InitUnlocks()
    {
        trailsCount = trailsGroup.trails.Count;

        initialRanksCheck();
        // Adds to the current value of unlockedTrails. checkIfCanUnlock recounts from zero.
        foreach (Trail trail in trailsGroup.trails)
        {
            if (trail.unlocked)
                unlockedTrails++;
        }
    }

    private void initialRanksCheck()
    {
        var playerRank = StatisticsData.rank;
        var count = trailsGroup.trails.Count;
        for (int i = 0; i < count; i++)
        {
            if (!trailsGroup.trails[i].unlocked)
            {         
                if(!trailsGroup.trails[i].premium)
                {
                    // Unlocks each locked non-premium trail whose rank position is at or below the
                    // player's rank; rank 3 unlocks positions 0 to 3. Any unlock here sets
                    // unlockedByInitialCheck, which switches unlockNext to its lookup-only branch.
                    if (TrailMaterialSpawner.instance.GetTrailItemForTrail(trailsGroup.trails[i]).rankPosition <= playerRank)
                    {
                        trailsGroup.trails[i].unlock();
                        unlockedByInitialCheck = true;
                    }
                }
            }
        }
    }

    public bool checkIfCanUnlock()
    {
        unlockedTrails = 0;
        foreach (Trail trail in trailsGroup.trails)
        {
            if (trail.unlocked)
                unlockedTrails++;
        }
        // True when at least one trail is unlocked and the rank isn't a multiple of 5. Rank 7
        // gives true and rank 10 gives false.
        return StatisticsData.rank % 5 != 0 && unlockedTrails != 0;
    }

    public Trail unlockNext()
    {
        var count = trailsGroup.trails.Count;

        for (int i = 0; i < count; i++)
        {
            // unlockedByInitialCheck doesn't change during the loop, so each call takes the same
            // branch for every index.
            if (!unlockedByInitialCheck)
            { 
                if (!trailsGroup.trails[i].unlocked)
                { 
                    if(!trailsGroup.trails[i].premium)
                    {
                        // Unlocks and selects the first locked non-premium trail in list order,
                        // then returns it.
                        trailsGroup.trails[i].unlock();
                        unlockedTrails++;
                        GameCenterController.instance.reportProgress();

                        // Change material in Trail select
                        if (TrailMaterialSpawner.instance != null)
                        {
                            TrailMaterialSpawner.instance.refreshTrails();
                            TrailMaterialSpawner.instance.setMaterial(trailsGroup.trails[i], i);
                        }

                        setTrail(trailsGroup.trails[i], i);
                        PlayerController.instance.swapTrails();
                        PlayerController.instance.setTrailsActive(false);
                        GameManager.unlockedNewTrail = true;

                        return trailsGroup.trails[i];
                        
                    }
                }
            }
            else
            {

                // Unlocks nothing. It returns the trail just before the first locked one, or the
                // last trail if none is locked. With unlocked states [true, true, false], index 1
                // is returned.
                if ((i + 1 >= count || !trailsGroup.trails[i + 1].unlocked))
                {
                    // Change material in Trail select
                    TrailMaterialSpawner.instance.setMaterial(trailsGroup.trails[i], i);
                    return trailsGroup.trails[i];
                }
            }
        }
        return null;
    }

    public void unlockTrail(int rank)
    {
        var count = trailsGroup.trails.Count;
        for (int i = 0; i < count; i++)
        {
            if (!trailsGroup.trails[i].unlocked)
            {   if(!trailsGroup.trails[i].premium)
                {
                    // Same rule as initialRanksCheck, but for a given rank and with the full
                    // unlock side effects. Every qualifying trail is unlocked in one call.
                    if (TrailMaterialSpawner.instance.GetTrailItemForTrail(trailsGroup.trails[i]).rankPosition <= rank)
                    {
                        trailsGroup.trails[i].unlock();
                        unlockedTrails++;
                        GameCenterController.instance.reportProgress();

                        // Change material in Trail select
                        if (TrailMaterialSpawner.instance != null)
                        {
                            TrailMaterialSpawner.instance.refreshTrails();
                            TrailMaterialSpawner.instance.setMaterial(trailsGroup.trails[i], i);
                        }

                        // Each unlock selects its trail, so the highest-index trail unlocked in
                        // this call ends up selected.
                        setTrail(trailsGroup.trails[i], i);
                        PlayerController.instance.swapTrails();
                        PlayerController.instance.setTrailsActive(false);
                        GameManager.unlockedNewTrail = true;
                    }
                }
            }
        }
    }

    public Trail getLastUnlock()
    {
        var count = trailsGroup.trails.Count;

        // Loop is reversed to get the last unlocked trail
        for (int i = count - 1; i >= 0; i--)
        {
            if (trailsGroup.trails[i].unlocked)
            {
                // Premium trails are skipped, and the method returns null if no non-premium trail
                // is unlocked.
                if(!trailsGroup.trails[i].premium)
                    return trailsGroup.trails[i];
            }
        }
        return null;
    }

    public Trail getItem(int i)
    {
        // Indexes into the built list, which throws ArgumentOutOfRangeException when i is out of
        // range.
        return trailsGroup.trails[i];
    }

    /// <summary>
    /// Saves trail and associated id
    /// </summary>
    public void setTrail(Trail item, int id)
    {
        currentTrail = item;
        // Persists the index that Awake reads back on the next launch.
        ES2.Save(id, "CurrentTrail");
        TrailMaterialElement.selectedID = id;
    }

}
