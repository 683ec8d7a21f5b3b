using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One quality level in the settings array: a higher index is a lower-cost profile.
/// </summary>
public class GraphicSettings : ScriptableObject
{
    public float minFPS;

    public float renderDistance;

    public int targetFrameRate;

    public Vector2 resolutionMultiplier = new Vector2(1f, 1f);

    public bool fogEnabled = true;
}


public class DowngradeGraphics : MonoBehaviour
{
    public static DowngradeGraphics instance;

    public GraphicSettings[] settings;

    public int currentGraphicsProfile = -1;
    public int firstLaunchGraphicsProfile = 4;

    public int lockdownGraphicsProfile = -1;
    public int lockedPlaysLimit = 20;

    public int downgradeFPSLimit = 50;
    public int upgradeFPSLimit = 58;

    float gameplayDuration = 0;
    int numberOfFrames = 0;

    public bool manualOverride = false;
    public int lockedDownHighFpsCount = 0;

    public bool upgradedGraphicProfile = false;

    private void Awake() {
        instance = this;
        // The saved profile is current from the start, so the settings row names it before any run.
        currentGraphicsProfile = ES2.Exists("graphicsProfile") ? ES2.Load<int>("graphicsProfile") : firstLaunchGraphicsProfile;
    }

    /// <summary>
    /// Picks the profile to use for this run, then starts counting frames. The run that lifts a
    /// lockdown returns early, so no frames are counted for it.
    /// </summary>
    public void init() {
        if(ES2.Exists("upgradedGraphicProfile")) {
            upgradedGraphicProfile = ES2.Load<bool>("upgradedGraphicProfile");
        }

        // If We went through the deduction calculations
        if(ES2.Exists("lockdownGraphicsProfile") && ES2.Load<int>("lockdownGraphicsProfile") > -1) {
            lockdownGraphicsProfile = ES2.Load<int>("lockdownGraphicsProfile");
            lockedDownHighFpsCount = ES2.Load<int>("lockedDownHighFpsCount");


            // Check to see if this was a mistake, or really stressfull repsective FPS
            if(lockedDownHighFpsCount >= lockedPlaysLimit && lockdownGraphicsProfile > 0) {
                // Time to unlock the shit.
                // but not all the way. go back one profile
                currentGraphicsProfile = --lockdownGraphicsProfile;

                upgradedGraphicProfile = true;

                // Both go back to default for now
                lockdownGraphicsProfile = -1;
                lockedDownHighFpsCount = 0;

                ES2.Save(lockdownGraphicsProfile, "lockdownGraphicsProfile");
                ES2.Save(lockedDownHighFpsCount, "lockedDownHighFpsCount");
                ES2.Save(currentGraphicsProfile, "graphicsProfile");
                ES2.Save(upgradedGraphicProfile, "upgradedGraphicProfile");

                setGraphicProfile(settings[currentGraphicsProfile], false);
                return;
            }

            // Set selected graphics profile
            currentGraphicsProfile = lockdownGraphicsProfile;
            setGraphicProfile(settings[lockdownGraphicsProfile], false);
        } else {
            // no calculations is resolved yet, but graphcis profile is set
            if(ES2.Exists("graphicsProfile")) {
                currentGraphicsProfile = ES2.Load<int>("graphicsProfile");

                setGraphicProfile(settings[currentGraphicsProfile], false);
            } else {
                // Start with middle resolution and graphic profile
                currentGraphicsProfile = firstLaunchGraphicsProfile;

                setGraphicProfile(settings[currentGraphicsProfile], false);
            }
        }

       


        gameplayDuration = 0;
        numberOfFrames = 0;
        StartCoroutine(countFrames());
    }

    private void OnDestroy() {
        if(!manualOverride) {
            calculateGraphicProfileToUse();
        }
    }

    void calculateGraphicProfileToUse() {
        // No measurement is taken when no frames were counted (a session with no run).
        if(numberOfFrames == 0) {
            return;
        }

        // Average fps over the run: 1500 frames in 30 s gives 50.
        float numberOfFrameAverage = numberOfFrames / gameplayDuration;

        if(lockdownGraphicsProfile > -1) {
            // if engaged, time for lockout
            if(numberOfFrameAverage > upgradeFPSLimit) {
                ++lockedDownHighFpsCount;
            } else {
                lockedDownHighFpsCount = 0;
            }
            ES2.Save(lockedDownHighFpsCount, "lockedDownHighFpsCount");
        } else if (numberOfFrameAverage < downgradeFPSLimit && upgradedGraphicProfile) {
            // engage lockout, one profile down but not past the last
            lockdownGraphicsProfile = currentGraphicsProfile = Mathf.Min(currentGraphicsProfile + 1, settings.Length - 1);

            // needed for recalc
            upgradedGraphicProfile = false;
            lockedDownHighFpsCount = 0;

            ES2.Save(lockdownGraphicsProfile, "lockdownGraphicsProfile");
            ES2.Save(lockedDownHighFpsCount, "lockedDownHighFpsCount");
            ES2.Save(upgradedGraphicProfile, "upgradedGraphicProfile");
        } else {
            // normal graphic deduction
            if(numberOfFrameAverage > upgradeFPSLimit) {
                // We will try to increase this bitch
                --currentGraphicsProfile;

                // This signals up
                upgradedGraphicProfile = true;
            } else if(numberOfFrameAverage < downgradeFPSLimit) {
                // We will set the resolution lower cuz shit hit the fan
                ++currentGraphicsProfile;

                // this signals down
                upgradedGraphicProfile = false;
            }
            ES2.Save(upgradedGraphicProfile, "upgradedGraphicProfile");

            // Correct boundaries
            if(currentGraphicsProfile < 0) {
                currentGraphicsProfile = 0;
            }
            else if(currentGraphicsProfile >= settings.Length) {
                currentGraphicsProfile = settings.Length - 1;
            }

            // save it
            ES2.Save(currentGraphicsProfile, "graphicsProfile");
        }
    }

    public void setGraphicProfile(GraphicSettings profile, bool save) {
        // Scales from the resolution stored at Start: a 0.5 multiplier on 1080 gives 540.
        Screen.SetResolution((int)(GameManager.resolution.x * profile.resolutionMultiplier.x), (int)(GameManager.resolution.y * profile.resolutionMultiplier.y), true);
        Application.targetFrameRate = profile.targetFrameRate;
        Camera.main.farClipPlane = profile.renderDistance;
        // The screenshot texture depends on the screen size, so it is rebuilt after a resolution
        // change.
        Camera.main.GetComponent<ScreenshotSaver>().resetTexture();

        if(save) {
            ES2.Save(currentGraphicsProfile, "graphicsProfile");
        }
    }

    IEnumerator countFrames() {
        // Count until end game
        while(GameManager.currentScene == SceneName.gameplay) {
            ++numberOfFrames;
            gameplayDuration += Time.deltaTime;
            yield return null;
        }
    }

    public GraphicSettings getCurrentGraphicSettings() {
        GraphicSettings gSetting = settings[0];

        if(currentGraphicsProfile > -1) {
            gSetting = settings[currentGraphicsProfile];
        }

        return gSetting;
    }
}
