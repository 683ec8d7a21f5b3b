/*
 * Runs a fixed series of six timed free gifts, keeping the current gift index and its ready time
 * in static state that is saved through ES2. Each row of timerDefinitions holds the wait in
 * seconds before a gift and the reward it pays. getReward pays the current row and starts the next
 * wait; after the last row the index becomes -1, which ends the series.
 */
using UnityEngine;

public class FreeGiftSystem : MonoBehaviour
{
    private static readonly int[,] timerDefinitions = new int[6, 2] { { 120, 50 }, { 240, 60 }, { 480, 70 }, { 900, 80 }, { 1800, 90 }, { 3600, 100 } };
    public static int freeGiftID = -1;

    private static System.DateTime timer;
    private static bool lockTimer = false;
    private static bool disabled = false;

    public int debugfreeGiftID = -1;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (ES2.Exists("FreeGiftTimer"))
        {
            freeGiftID = ES2.Load<int>("FreeGiftID");

            // A saved index of -1 means the series has finished; returning here leaves timer
            // unloaded and skips the debug override.
            if (freeGiftID == -1)
            {
                disabled = true;
                return;
            }

            timer = new System.DateTime(ES2.Load<long>("FreeGiftTimer"));
        }
        else
        {
            freeGiftID = 0;
            ES2.Save(0, "FreeGiftID");
            timer = System.DateTime.Now;
            timer = timer.AddSeconds(timerDefinitions[0, 0]);
            ES2.Save(timer.Ticks, "FreeGiftTimer");
        }

        // A non-negative Inspector value replaces the loaded index for testing; Awake does not
        // save it.
        if (debugfreeGiftID >= 0)
        {
            freeGiftID = debugfreeGiftID;
        }
    }

    public static bool getGiftState()
    {
        if (freeGiftID >= 0 && freeGiftID < timerDefinitions.GetLength(0) && System.DateTime.Now > timer)
        {
            return true;
        }
        else
            return false;
    }

    public static bool anyMoreGifts()
    {
        if (!disabled && freeGiftID >= 0 && freeGiftID < timerDefinitions.GetLength(0))
        {
            return true;
        }
        else
            return false;
    }

    public static int getReward()
    {
        int reward = 0;
        if (freeGiftID >= 0 && freeGiftID < timerDefinitions.GetLength(0))
        {
            reward = timerDefinitions[freeGiftID, 1];
            // Example: index 0 pays 50, moves to index 1 and makes the next gift ready 240 seconds
            // from now.
            freeGiftID++;

            if (freeGiftID < timerDefinitions.GetLength(0))
            {
                ES2.Save(freeGiftID, "FreeGiftID");
                timer = System.DateTime.Now;
                timer = timer.AddSeconds(timerDefinitions[freeGiftID, 0]);
                ES2.Save(timer.Ticks, "FreeGiftTimer");
            }
            else
            {
                freeGiftID = -1;
                ES2.Save(-1, "FreeGiftID");
            }
        }
        return reward;
    }

    public static string getCounterString()
    {
        string counter;
        if (freeGiftID != -1)
        {
            counter = (System.DateTime.Now - timer).ToString().Substring(4, 5);
        }
        else
        {
            counter = "00:00";
        }
        return counter;
    }
}
