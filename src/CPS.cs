/*
 * Runs a cross-promotion banner inside a Unity scene. On start it loads a cached XML list of
 * promoted games from persistent storage and drops entries whose local files fail a check. It then
 * asks a remote games-list endpoint for the current catalogue. Each listed game that is newer than
 * its cached copy is downloaded from an S3 bucket: a video file is tried first, with a zip of
 * Spine animation assets as the fallback, and each success updates the shared cpsGames list and
 * rewrites the cache file. getAnimation picks the game to show by rotating a PlayerPrefs-backed
 * index past games already installed, and prepareAnimation builds either a looping video or a
 * Spine SkeletonGraphic under the masking object. showCPS, hideCPS and getCPS then toggle or hand
 * out that display, counting each showing so the rotation moves on after cpsMaxDisplayCount of
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon;
using Amazon.Runtime;
using Spine.Unity;
using RenderHeads.Media.AVProVideo;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class CPS : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever CPS component woke last.
    /// </summary>
    public static CPS Instance;
    //=============================================================================================

    [Header("CPS Configuration")]
    public string cpsUrl = "https://cps.example/gamesList";

    /// <summary>
    /// Sent as the t query parameter of the games-list request in updateCPS.
    /// </summary>
    public string cpsKey = "YOUR_CPS_KEY";
    /// <summary>
    /// Any game in the server response whose tag equals this value is skipped in
    /// processCPSResponse.
    /// </summary>
    public string cpsGameId = "es.prisato.mfa";
    /// <summary>
    /// When non-empty, getGameToPromote returns the cached game with this tag before the rotation
    /// is consulted, and processCPSResponse overrides that game's version with forceGameVersion.
    /// </summary>
    public string forceGameTag = string.Empty;
    /// <summary>
    /// Compared with &gt;= in getAnimation, so with 10 the game changes on the first getAnimation
    /// call after the tenth counted showing.
    /// </summary>
    public int cpsMaxDisplayCount = 10; // how many times each game will be displayed

    //=============================================================================================
    [Header("AWS Configuration")]

    public string awsKey = "YOUR_AWS_ACCESS_KEY";

    public string awsSecret = "YOUR_AWS_SECRET_KEY";
    public string awsBucket = "cps-assets.example";
    /// <summary>
    /// Translated into awsRegion by setRegion during initialize, replacing whatever awsRegion was
    /// set to in the inspector.
    /// </summary>
    public Region awsRegionEndpoint = Region.EUWest1;

    [Serializable]
    public enum Region
    {
        APNortheast1,
        APNortheast2,
        APSouth1,
        APSoutheast1,
        APSoutheast2,
        CNNorth1,
        EUCentral1,
        EUWest1,
        SAEast1,
        USEast1,
        USEast2,
        USGovCloudWest1,
        USWest1,
        USWest2
    }

    /// <summary>
    /// Passed to every AmazonS3Client created in fetchAssets and fetchAnimation.
    /// </summary>
    public Amazon.RegionEndpoint awsRegion = Amazon.RegionEndpoint.EUWest1;

    //=============================================================================================
    [Header("Game Configuration")]

    public string cpsGameTag = "mfa";

    [Header("Default CPS settings")]
    public Vector2 defaultAnimationPositionOffset = new Vector2(0f, 0f);
    public Vector2 defaultAnimationScaleOffset = new Vector2(1f, 1f);

    /// <summary>
    /// Sent as the g query parameter of the games-list request.
    /// </summary>
    public string gameId = "monkeyfood"; //analytics game ID
    public string cpsDirectory = "cps"; // local directory for Cross Promo System assets

    public string cpsDataFilename = "cps.dat";

    // AWS URL for assets - suffix is appended on the end
    private string awsAssetPath = "{0}/{1}/{2:0000}/assets{3}.zip";

    /// <summary>
    /// With cpsDirectory "cps", tag "abc" and version 7 this yields "cps/abc/0007/video.mp4"; the
    /// zip key above it, with suffix "-unity", yields "cps/abc/0007/assets-unity.zip".
    /// </summary>
    private string awsVideoPath = "{0}/{1}/{2:0000}/video.mp4";

    // Path where assets are stored on device - directory must contain game files
    private string localAssetsDirectory = "{0}/{1}/{2}/{3:0000}";

    // filenames of assets stored on device
    private string assetsLocalFilename = "assets.zip";

    /// <summary>
    /// Presence of this file in a game's directory marks it as a video game in both isAssetCorrect
    /// and prepareAnimation.
    /// </summary>
    private string videoLocalFilename = "video.mp4";

    [Header("Unity Configuration")]

    // ui manual tag - Unity uses Mask & Image to display element
    public GameObject maskingObject;

    /// <summary>
    /// Enabled and disabled together with maskingObject so the mask only applies while the Spine
    /// animation is visible.
    /// </summary>
    public Image maskingImage;
    private GameObject spineAnimation; // game object which displays animation on the screen
    /// <summary>
    /// Set only once prepareVideo has seen the player open the file; it makes showCPS and hideCPS
    /// take the video branch instead of the Spine branch.
    /// </summary>
    private bool isVideoLoaded = false;
    /// <summary>
    /// Kept so showCPS can re-run Initialize on the same graphic every time it is shown.
    /// </summary>
    private SkeletonGraphic spineGraphic;
    public bool cpsDebugMode;
    public bool testMode;
    /// <summary>
    /// Applied only to the game matching forceGameTag, and before its local path is built, so the
    /// forced version decides both the S3 key and the local directory.
    /// </summary>
    public int forceGameVersion;
    /// <summary>
    /// Assigned as the graphic's material after the per-atlas materials are created in
    /// prepareSpineAnimation.
    /// </summary>
    public Material materialToUse;

    public MediaPlayer videoPlayer;
    public DisplayUGUI videoDisplay;

    /// <summary>
    /// Shared by the S3 download callbacks, the rotation in getGameToPromote and saveCPSData; the
    /// rotation index gameID points into this list.
    /// </summary>
    private List<CPSGame> cpsGames = new List<CPSGame>(); // all games from CPS - may be, not all needed data is here
    /// <summary>
    /// Stays null until getAnimation or prepareAnimation finds a game that is not installed.
    /// </summary>
    private CPSGame currentlyPromotedGame = null;

    /// <summary>
    /// Parsed config JSON of the promoted game; SpawnAnimatedSkeleton reads the entry keyed by
    /// cpsGameTag from it.
    /// </summary>
    private SimpleJSON.JSONNode currentlyPromotedGameSettings;

    /// <summary>
    /// True once either a Spine object has been built or the video player reports an opened file.
    /// </summary>
    public bool isDownloaded
    {
        get { return spineAnimation != null || videoPlayer.VideoOpened; }
    }

    /// <summary>
    /// Persisted in PlayerPrefs so showing counts survive restarts; the first read creates the key
    /// with 0, and each write saves immediately.
    /// </summary>
    private int gameDisplayCounter
    {
        get
        {
            if (PlayerPrefs.HasKey("gameDisplayCounter"))
            {
                Debug.LogFormat("game display counter {0}", PlayerPrefs.GetInt("gameDisplayCounter"));
                return PlayerPrefs.GetInt("gameDisplayCounter");
            }
            else
            {
                PlayerPrefs.SetInt("gameDisplayCounter", 0);
                PlayerPrefs.Save();
                return 0;
            }
        }
        set
        {
            PlayerPrefs.SetInt("gameDisplayCounter", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Rotation index into cpsGames rather than a store identifier, persisted the same way as the
    /// display counter.
    /// </summary>
    private int gameID
    {
        get
        {
            if (PlayerPrefs.HasKey("gameID"))
            {
                Debug.LogFormat("game id {0}", PlayerPrefs.GetInt("gameID"));
                return PlayerPrefs.GetInt("gameID");
            }
            else
            {
                PlayerPrefs.SetInt("gameID", 0);
                PlayerPrefs.Save();
                return 0;
            }
        }
        set
        {
            PlayerPrefs.SetInt("gameID", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Counts the showing first, then prefers the video when one is loaded and falls back to the
    /// Spine object.
    /// </summary>
    public void showCPS()
    {
        gameDisplayCounter++;
        if (isVideoLoaded)
        {
            videoPlayer.Control.Play();
            videoDisplay.enabled = true;
        }
        else if (spineAnimation != null)
        {
            maskingObject.SetActive(true);
            maskingImage.enabled = true;
            spineAnimation.SetActive(true);
            // Passing true makes the graphic initialize again, so the skeleton is rebuilt each
            // time the banner is shown.
            spineGraphic.Initialize(true);
        }
        else
        {
            Debug.Log("Animation not yet ready");
        }
    }

    /// <summary>
    /// Mirrors showCPS without touching the display counter.
    /// </summary>
    public void hideCPS()
    {
        if (isVideoLoaded)
        {
            // Rewinding before stopping makes the next Play in showCPS start from the first frame.
            videoPlayer.Control.Rewind();
            videoPlayer.Control.Stop();
            videoDisplay.enabled = false;
        }
        else if (spineAnimation != null)
        {
            maskingObject.SetActive(false);
            maskingImage.enabled = false;
            spineAnimation.SetActive(false);
        }
        else
        {
            Debug.Log("Animation not yet ready");
        }
    }

    /// <summary>
    /// Unlike showCPS this tests VideoOpened directly, so it hands out the video display as soon as
    /// the player opens the file, even before prepareVideo sets isVideoLoaded; otherwise it returns
    /// the Spine object, which may still be null.
    /// </summary>
    public GameObject getCPS()
    {
        gameDisplayCounter++;

        if (videoPlayer.VideoOpened)
        {
            videoPlayer.Control.Play();
            return videoDisplay.gameObject;
        }
        return spineAnimation;
    }

    /// <summary>
    /// The CPS directory must exist before loadCPSData and saveCPSData build paths into it, and the
    /// region must be resolved before any S3 client is created.
    /// </summary>
    public void initialize()
    {
        setRegion();

        // set aws settings according to configuration
        AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;

        //get local path to CPS
        if (cpsDebugMode) Debug.Log("CPS : Initializing CPS in: " + Application.persistentDataPath + "/" + cpsDirectory);
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/" + cpsDirectory);
        if (!dir.Exists)
        {
            dir.Create();
        }

        // The cached list is loaded first because checkExistingAssets prunes that list in place.
        cpsGames = loadCPSData();
        checkExistingAssets();
    }

    /// <summary>
    /// Example: cpsMaxDisplayCount 10, counter 10, three cached games and gameID 2 resets the
    /// counter, moves gameID to 0, picks a new game and tears down the old video and Spine object.
    /// Below the limit the current game is kept, and prepareAnimation builds its display again.
    /// </summary>
    public void getAnimation()
    {
        if (gameDisplayCounter >= cpsMaxDisplayCount)
        {
            gameDisplayCounter = 0;
            // Advances the rotation by one slot; with an empty cpsGames list the rotation starts
            // over at 0 and prepareAnimation waits for a game.
            gameID = cpsGames.Count > 0 ? (gameID + 1) % cpsGames.Count : 0;
            // The next game is chosen before the old displays are closed, so prepareAnimation gets
            // the new game straight away.
            currentlyPromotedGame = getGameToPromote();

            videoPlayer.CloseVideo();
            isVideoLoaded = false;
            if (spineAnimation != null)
            {
                Destroy(spineAnimation.gameObject);
            }
        }

        // Runs even when no game could be chosen; prepareAnimation then keeps polling for one.
        StartCoroutine(prepareAnimation());
    }

    /// <summary>
    /// A forced tag wins when it is cached; otherwise the first game in rotation order that is not
    /// installed is returned, or null if every game is installed or the list is empty.
    /// </summary>
    public CPSGame getGameToPromote()
    {
        if (cpsDebugMode) Debug.Log("CPS : Number of games in CPS: " + cpsGames.Count);

        if (!string.IsNullOrEmpty(forceGameTag))
        {
            if (cpsDebugMode) Debug.Log("CPS : Forcing game: " + forceGameTag);
            for (int i = 0; i < cpsGames.Count; i++)
            {
                CPSGame g = cpsGames[i];
                if (g.tag == forceGameTag)
                {
                    return g;
                }
            }
            if (cpsDebugMode) Debug.Log("CPS : Forced game: " + forceGameTag + " data not found in CPS. Reverting to default mode.");
        }

        // Example: four games and gameID 2 check indices 2, 3, 0 and 1 in that order; each
        // installed game passed over also advances the persisted gameID by one.
        int roulletteGameID = gameID;
        for (int i = 0; i < cpsGames.Count; i++)
        {
            int x = (i + roulletteGameID) % cpsGames.Count; //start checking from the last displayed game
            CPSGame g = cpsGames[x];
            if (!isAppInstalled(g.bundleId)) //ignore already installed games
            {
                if (cpsDebugMode) Debug.Log("CPS : Choosen game: " + g.name);
                return g;
            }
            else
            {
                // The loop reads the copy in roulletteGameID, so advancing gameID here does not
                // shift the indices still to be checked.
                gameID = (gameID + 1) % cpsGames.Count;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a CPSGame per response entry with order set to its position in the response, which
    /// saveCPSData later sorts by.
    /// </summary>
    private void processCPSResponse(CPSJson data)
    {
        //check if all assets are downloaded - if no, start download
        for (int i = 0; i < data.h.Count; i++)
        {
            if (data.h[i].gi == cpsGameId) continue; // do not show this game in CPS
            CPSJsonGame g = data.h[i];
            CPSGame game = new CPSGame
            {
                name = g.n,
                appId = g.i,
                bundleId = g.s,
                tag = g.gi,
                url = g.u,
                version = g.v,
                manualIcon = g.mi,
                order = i,
                assetPath = string.Format(localAssetsDirectory, Application.persistentDataPath, cpsDirectory, g.gi, g.v)
            };
            if (!string.IsNullOrEmpty(forceGameTag) && forceGameTag == game.tag)
            {
                if (cpsDebugMode) Debug.Log("CPS : Forced game version: " + forceGameVersion);
                game.version = forceGameVersion;
            }
            // Rebuilt after any forced version so the directory matches the version actually
            // fetched, e.g. "<persistentDataPath>/cps/abc/0007".
            game.assetPath = string.Format(localAssetsDirectory, Application.persistentDataPath, cpsDirectory, game.tag, game.version);
            // The tag comes from the server and becomes part of a local path; a tag that resolves
            // outside the CPS directory, such as one containing "..", drops the game.
            if (!isInsideCPSDirectory(game.assetPath))
            {
                if (cpsDebugMode) Debug.Log("CPS : Skipping game with invalid tag: " + game.tag);
                continue;
            }

            // One download coroutine per game; they run side by side and each writes to cpsGames
            // and the cache file on success.
            StartCoroutine(fetchAssets(game));
        }
    }

    /// <summary>
    /// A missing file or an InvalidOperationException from the XmlSerializer, which it throws on
    /// malformed XML, yields an empty list instead of failing initialization.
    /// </summary>
    private List<CPSGame> loadCPSData()
    {
        string path = Application.persistentDataPath + "/" + cpsDirectory + "/" + cpsDataFilename;
        List<CPSGame> games = new List<CPSGame>();
        if (File.Exists(path))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<CPSGame>));
            using (FileStream file = File.Open(path, FileMode.Open))
            {
                try
                {
                    games = (List<CPSGame>)serializer.Deserialize(file) ?? new List<CPSGame>();
                }
                catch (InvalidOperationException)
                {
                    games = new List<CPSGame>();
                }
            }
        }
        return games;
    }

    /// <summary>
    /// Sorts the list by server order before overwriting the whole cache file, so the rotation
    /// order follows the server's order after any save.
    /// </summary>
    private void saveCPSData()
    {
        cpsGames = (from x in cpsGames
                    orderby x.order
                    select x).ToList<CPSGame>();
        string path = Application.persistentDataPath + "/" + cpsDirectory + "/" + cpsDataFilename;
        XmlSerializer serializer = new XmlSerializer(typeof(List<CPSGame>));
        FileStream file = File.Create(path);
        serializer.Serialize(file, cpsGames);
        file.Close();
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries that are still to be checked.
    /// </summary>
    private void checkExistingAssets()
    {
        bool save = false;
        for (int i = cpsGames.Count - 1; i >= 0; i--)
        {
            CPSGame game = cpsGames[i];
            string directory = string.Format(localAssetsDirectory, Application.persistentDataPath, cpsDirectory, game.tag, game.version);
            bool insideDirectory = isInsideCPSDirectory(directory);
            // An entry is kept only if its directory lies inside the CPS directory and its files
            // pass isAssetCorrect.
            if (insideDirectory && isAssetCorrect(directory)) continue;
            if (cpsDebugMode) Debug.Log("CPS : Assets for game " + game.tag + " were corrupted. Removing");
            //remove game
            cpsGames.RemoveAt(i);
            save = true;

            //remove content
            if (insideDirectory && Directory.Exists(directory))
            {
                // Deletion happens only for directories inside the CPS directory, so a bad cached
                // tag cannot remove files elsewhere.
                Directory.Delete(directory, true);
            }
        }
        if (save)
        {
            saveCPSData();
        }
    }

    /// <summary>
    /// Fetches the games list once per start; the cached list stays in use while this runs and
    /// whenever it fails.
    /// </summary>
    private IEnumerator updateCPS()
    {
        string platformType;
        if (Application.platform == RuntimePlatform.Android)
        {
            platformType = "b";
        }
        else
        {
            platformType = "a";
        }

        // Whole seconds since the Unix epoch, sent as the tst parameter.
        TimeSpan timespan = DateTime.UtcNow - new DateTime(1970, 1, 1);
        int secondsSinceEpoch = (int)timespan.TotalSeconds;

        // testMode is formatted as the text of the bool, True or False.
        string url = string.Format("{0}?t={1}&p={2}&tst={3}&g={4}&z={5}", cpsUrl, cpsKey, platformType, secondsSinceEpoch, gameId, testMode);
        if (cpsDebugMode) Debug.Log("CPS : CPS URL: " + cpsUrl);
        WWW www = new WWW(url);
        yield return www;

        if (cpsDebugMode)
        {
            Debug.Log("CPS : Response from Amazon:");
            Debug.Log("CPS : " + www.error);
            Debug.Log("CPS : " + www.text);
        }
        // On a network error the cached games list is left untouched.
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break; // maybe load old CPS data - or do nothing
        }

        // JsonUtility fills only the fields declared on CPSJson and CPSJsonGame.
        CPSJson cpsGamesJson = JsonUtility.FromJson<CPSJson>(www.text);
        if (cpsGamesJson == null)
        {
            yield break; // nothing to process, do not change CPS data
        }

        processCPSResponse(cpsGamesJson);
    }

    /// <summary>
    /// Skips the download when the cached version is equal or newer; a new game gets a placeholder
    /// entry that joins cpsGames only after its file is written.
    /// </summary>
    private IEnumerator fetchAssets(CPSGame gameInfo)
    {
        // check if all assets are downloaded - if yes, skip download phase
        CPSGame existingGame = cpsGames.Find(x => x.tag == gameInfo.tag);
        bool newGame = false;
        if (existingGame != null && existingGame.version >= gameInfo.version)
        {
            if (cpsDebugMode) Debug.Log("CPS : Game " + existingGame.tag + " version " + existingGame.version + " already downloaded");
            yield break;
        }
        if (existingGame == null)
        {
            existingGame = new CPSGame
            {
                tag = gameInfo.tag
            };
            newGame = true;
        }

        AmazonS3Client client = new AmazonS3Client(awsKey, awsSecret, awsRegion);

        string fileToDownload = string.Format(awsVideoPath, cpsDirectory, gameInfo.tag, gameInfo.version);

        if (cpsDebugMode) Debug.Log("CPS : TRYING TO GET " + fileToDownload);

        bool isCheckingFile = true;
        bool isVideoFilePresent = false;
        // A metadata request tests whether a video exists; the callback reports through the two
        // flags that the loop below polls once per frame.
        client.GetObjectMetadataAsync(awsBucket, fileToDownload, (responseObj) =>
        {
            if (cpsDebugMode) Debug.Log("CPS : S3 GET OBJECT ASYNC RESPONSE");

            if (responseObj.Exception != null)
            {
                if (cpsDebugMode) Debug.Log("CPS : S3 ERROR: " + responseObj.Exception.Message);
                // Any metadata error, including a missing object, falls back to downloading the
                // zipped Spine assets.
                fetchAnimation(gameInfo);
                isVideoFilePresent = false;
                isCheckingFile = false;
                return;
            }
            else
            {
                isVideoFilePresent = true;
                isCheckingFile = false;
                return;
            }
        });

        while (isCheckingFile)
        {
            yield return null;
        }

        // Without a video this coroutine ends here; the zip fallback already started in the
        // callback.
        if (!isVideoFilePresent)
        {
            yield break;
        }
        // A failed video download also falls back to the zipped Spine assets.
        client.GetObjectAsync(awsBucket, fileToDownload, (responseObj) =>
        {
            if (cpsDebugMode) Debug.Log("CPS : S3 GET OBJECT ASYNC RESPONSE");

            if (responseObj.Exception != null)
            {
                if (cpsDebugMode) Debug.Log("CPS : S3 ERROR: " + responseObj.Exception.Message);
                fetchAnimation(gameInfo);
                return;
            }

            GetObjectResponse response = responseObj.Response;
            if (cpsDebugMode) Debug.Log("CPS : ASSET DESTINATION: " + gameInfo.assetPath);

            // Create game directory
            Directory.CreateDirectory(gameInfo.assetPath);

            // Create game file
            string localFile = string.Format("{0}/{1}", gameInfo.assetPath, videoLocalFilename);
            // Any older video at this path is removed before the new one is written.
            if (File.Exists(localFile))
            {
                File.Delete(localFile);
            }

            using (FileStream file = File.Create(localFile))
            {
                CPS.copyStream(response.ResponseStream, file);
            }

            // adding game to list
            if (newGame) cpsGames.Add(existingGame);

            existingGame.name = gameInfo.name;
            existingGame.appId = gameInfo.appId;
            existingGame.bundleId = gameInfo.bundleId;
            existingGame.url = gameInfo.url;
            existingGame.version = gameInfo.version;
            existingGame.manualIcon = gameInfo.manualIcon;
            existingGame.order = gameInfo.order;
            existingGame.assetPath = gameInfo.assetPath;
            // The fields are copied onto the existing entry so any reference already held to it,
            // such as currentlyPromotedGame, sees the new version.
            saveCPSData();
            return;
        });
    }

    /// <summary>
    /// Repeats the version check because it is also reached from fetchAssets callbacks; any failure
    /// below returns without changing cpsGames or the cache.
    /// </summary>
    private void fetchAnimation(CPSGame gameInfo)
    {
        // check if all assets are downloaded - if yes, skip download phase
        CPSGame existingGame = cpsGames.Find(x => x.tag == gameInfo.tag);
        bool newGame = false;
        if (existingGame != null && existingGame.version >= gameInfo.version)
        {
            if (cpsDebugMode) Debug.Log("CPS : Game " + existingGame.tag + " version " + existingGame.version + " already downloaded");
            return;
        }
        if (existingGame == null)
        {
            existingGame = new CPSGame
            {
                tag = gameInfo.tag
            };
            newGame = true;
        }

        AmazonS3Client client = new AmazonS3Client(awsKey, awsSecret, awsRegion);

        // The "-unity" suffix selects the Unity variant of the assets zip.
        string fileToDownload = string.Format(awsAssetPath, cpsDirectory, gameInfo.tag, gameInfo.version, "-unity");

        if (cpsDebugMode) Debug.Log("CPS : TRYING TO GET " + fileToDownload);

        client.GetObjectAsync(awsBucket, fileToDownload, (responseObj) =>
        {
            if (cpsDebugMode) Debug.Log("CPS : S3 GET OBJECT ASYNC RESPONSE");

            if (responseObj.Exception != null)
            {
                if (cpsDebugMode) Debug.Log("CPS : S3 ERROR: " + responseObj.Exception.Message);
                return;
            }

            GetObjectResponse response = responseObj.Response;
            if (cpsDebugMode) Debug.Log("CPS : ASSET DESTINATION: " + gameInfo.assetPath);

            // Create game directory
            Directory.CreateDirectory(gameInfo.assetPath);

            // Create game file
            string localFile = string.Format("{0}/{1}", gameInfo.assetPath, assetsLocalFilename);
            if (File.Exists(localFile))
            {
                // remove previous file - use newer version
                File.Delete(localFile);
            }

            using (FileStream file = File.Create(localFile))
            {
                CPS.copyStream(response.ResponseStream, file);
            }

            //unpacking...
            int status = lzip.decompress_File(localFile, gameInfo.assetPath, new int[1], null, null);
            // The code treats status 1 from decompress_File as success; any other value leaves the
            // game unlisted.
            if (status != 1)
            {
                if (cpsDebugMode) Debug.Log("CPS : ASSETS UNPACK ERROR - unzip error - " + gameInfo.assetPath);
                return;
            }

            // The unpacked files are checked against the zip before the game is added, so a
            // partial unpack is never promoted.
            if (!isAssetCorrect(gameInfo.assetPath))
            {
                if (cpsDebugMode) Debug.Log("CPS : ASSETS UNPACK ERROR - content error - " + gameInfo.assetPath);
                return;
            }

            // adding game to list
            if (newGame) cpsGames.Add(existingGame);

            existingGame.name = gameInfo.name;
            existingGame.appId = gameInfo.appId;
            existingGame.bundleId = gameInfo.bundleId;
            existingGame.url = gameInfo.url;
            existingGame.version = gameInfo.version;
            existingGame.manualIcon = gameInfo.manualIcon;
            existingGame.order = gameInfo.order;
            existingGame.assetPath = gameInfo.assetPath;
            // Persists the updated list so the next start's checkExistingAssets sees this version.
            saveCPSData();
            return;
        });
    }

    //=============================================================================================

    private bool isAssetCorrect(string directory)
    {
        // A directory holding the video file passes at once; otherwise the number of extracted
        // files must match the zip's entry count.
        if (cpsDebugMode) Debug.Log("CPS : Checking assets for directory:" + directory);
        DirectoryInfo dir = new DirectoryInfo(directory);
        if (dir.Exists && File.Exists(directory + "/" + videoLocalFilename))
        {
            return true;
        }

        // reading zip file info
        string localFile = string.Format("{0}/{1}", directory, assetsLocalFilename);
        byte[] comment = null;
        lzip.getFileInfo(localFile, Application.persistentDataPath, comment);
        // zipFiles is read after getFileInfo on the assets zip and, as the existing comment says,
        // holds its file count.
        int fileCount = lzip.zipFiles; // number of files in game assets

        // default response
        bool correct = false;

        if (dir.Exists)
        {
            // Example: a zip with 5 entries unpacked beside itself leaves 6 files; subtracting the
            // zip gives 5, which matches, while any extra or missing file fails the check.
            int dirCount = dir.GetFiles().Length - 1; // -1 is for zip file
            correct = dirCount == fileCount;
            if (cpsDebugMode) Debug.Log("CPS : Number of files:" + fileCount + " Number of existing files:" + dirCount);
        }
        else
        {
            if (cpsDebugMode) Debug.Log("CPS : Directory does not exist!");
        }

        return correct;
    }

    /// <summary>
    /// Resolves both paths to full form and requires the candidate to start with the CPS directory
    /// plus a separator, so a sibling such as "cps2" does not pass as inside "cps"; paths
    /// GetFullPath rejects with ArgumentException count as outside.
    /// </summary>
    private bool isInsideCPSDirectory(string path)
    {
        try
        {
            string baseDirectory = Path.GetFullPath(Application.persistentDataPath + "/" + cpsDirectory).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseDirectory, StringComparison.Ordinal);
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    /// <summary>
    /// Copies in 32 KB chunks until Read returns 0, writing only the bytes each read returned.
    /// </summary>
    private static void copyStream(Stream input, Stream output)
    {
        byte[] buffer = new byte[32768];
        int read;
        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// Asks the Android package manager for a launch intent; a null intent or an exception from the
    /// call both count as not installed.
    /// </summary>
    private bool isAppInstalled(string bundleId)
    {
        int appInstalled = 0;

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
        }
        catch (Exception ex)
        {
            if (cpsDebugMode) Debug.Log("CPS : Get Launch Intent exception: " + ex.Message);
        }

        if (launchIntent == null)
        {
            appInstalled = 0;
        }
        else
        {
            appInstalled = 1;
        }

        return appInstalled == 1;
    }

    /// <summary>
    /// Polls once per second until the rotation yields a game, then builds a video if that game's
    /// directory holds the video file and a Spine animation otherwise.
    /// </summary>
    public IEnumerator prepareAnimation()
    {
        while (currentlyPromotedGame == null)
        {
            yield return new WaitForSeconds(1);
            currentlyPromotedGame = getGameToPromote();
        }
        if (string.IsNullOrEmpty(currentlyPromotedGame.assetPath))
        {
            Debug.LogWarning("Current game to promote configuration error");
            yield break;
        }

        if (File.Exists(currentlyPromotedGame.assetPath + "/" + videoLocalFilename))
        {
            StartCoroutine(prepareVideo());
        }
        else
        {
            StartCoroutine(prepareSpineAnimation());
        }
    }

    /// <summary>
    /// Expects "&lt;tag&gt;-spine.json", "&lt;tag&gt;-config.json" and one or more .atlas files,
    /// each with a .png of the same base name, in the game's directory.
    /// </summary>
    public IEnumerator prepareSpineAnimation()
    {
        SkeletonDataAsset skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();

        DirectoryInfo directoryInfo = new DirectoryInfo(currentlyPromotedGame.assetPath);

        FileInfo[] atlasUrls = directoryInfo.GetFiles("*.atlas");
        if (atlasUrls.Length < 1)
        {
            Debug.LogWarning("No atlas file was found");
            yield break;
        }

        string jsonText = File.ReadAllText(currentlyPromotedGame.assetPath + "/" + currentlyPromotedGame.tag + "-spine.json");
        string configText = File.ReadAllText(currentlyPromotedGame.assetPath + "/" + currentlyPromotedGame.tag + "-config.json");
        if (string.IsNullOrEmpty(jsonText) || string.IsNullOrEmpty(configText))
        {
            Debug.LogWarning("No JSON file was found");
            yield break;
        }

        currentlyPromotedGameSettings = JSON.Parse(configText);
        if (cpsDebugMode) Debug.LogFormat("game config {0}", currentlyPromotedGameSettings[cpsGameTag]);

        AtlasAsset[] atlasAssets = new AtlasAsset[atlasUrls.Length];
        //download atlases
        for (var i = 0; i < atlasUrls.Length; i++)
        {
            WWW atlasGet = new WWW("file://" + atlasUrls[i].FullName);
            yield return atlasGet;
            atlasAssets[i] = ScriptableObject.CreateInstance<AtlasAsset>();
            atlasAssets[i].rawAtlasData = atlasGet.text;
            atlasAssets[i].materials = new Material[1];

            // The texture name comes from the atlas file, so "hero.atlas" loads "hero.png".
            string textureUrl = "file://" + currentlyPromotedGame.assetPath + "/" + Path.GetFileNameWithoutExtension(atlasGet.url) + ".png";
            if (cpsDebugMode) Debug.Log("CPS - Spine animation preparation: set texture path to: " + textureUrl);

            WWW textureGet = new WWW(textureUrl);
            yield return textureGet;

            if (cpsDebugMode) Debug.Log("CPS - Spine animation preparation: texture downloaded: " + textureGet.texture.name);

            Texture2D tex = textureGet.textureNonReadable;
            tex.name = Path.GetFileNameWithoutExtension(textureGet.url);
            Material mat = new Material(Shader.Find("Spine/SkeletonGraphic (Premultiply Alpha)"));
            mat.mainTexture = tex;
            atlasAssets[i].materials[0] = mat;

            if (cpsDebugMode) Debug.Log("CPS - Spine animation preparation: materials created");
        }

        skeletonDataAsset.rawJsonData = jsonText;
        skeletonDataAsset.fromAnimation = new string[0];
        skeletonDataAsset.toAnimation = new string[0];
        skeletonDataAsset.duration = new float[0];
        skeletonDataAsset.atlasAssets = atlasAssets;
        // Shrinks skeleton units by a factor of 100 for the UI canvas.
        skeletonDataAsset.scale = 0.01f;

        string skeletonName = currentlyPromotedGame.tag;
        SpawnAnimatedSkeleton(skeletonName, skeletonDataAsset);
    }

    /// <summary>
    /// A null config gives unit scale at the anchor; otherwise xScale, yScale, x and y set the
    /// local scale and anchored position of the RectTransform.
    /// </summary>
    private void SetConfiguration(Transform animObject, SimpleJSON.JSONNode config)
    {
        Vector3 scale;
        Vector2 position;
        if (config == null)
        {
            scale = Vector3.one;
            position = Vector2.zero;
			Debug.LogFormat("config not found");
        }
        else
        {
            scale = new Vector3(config["xScale"].AsFloat, config["yScale"].AsFloat);
            position = new Vector3(config["x"].AsFloat, config["y"].AsFloat);
			Debug.LogFormat("config found, scale: {0}, position: {1}", scale, position);
        }
        animObject.GetComponent<RectTransform>().localScale = scale;
        animObject.GetComponent<RectTransform>().anchoredPosition = position;
    }
    /// <summary>
    /// Builds the SkeletonGraphic under the masking object and leaves it inactive; showCPS
    /// activates it later.
    /// </summary>
    private void SpawnAnimatedSkeleton(string name, SkeletonDataAsset skeletonDataAsset)
    {
        GameObject go = new GameObject(name, typeof(SkeletonGraphic));
        go.name = name;
        if (cpsDebugMode) Debug.Log("CPS - Spine animation creation: gameobject created");

        SkeletonGraphic graphic = go.GetComponent<SkeletonGraphic>();
        graphic.skeletonDataAsset = skeletonDataAsset;
        if (cpsDebugMode) Debug.Log("CPS - Spine animation creation: skeletonDataAsset added");

        // The promoted game's config holds one entry per hosting game, and this host's cpsGameTag
        // selects the placement used here.
        SimpleJSON.JSONNode clickedGameSettings = currentlyPromotedGameSettings[cpsGameTag];
        if (cpsDebugMode) Debug.Log("CPS - Spine animation creation: linq search worked");

        go.transform.SetParent(maskingObject.transform);

        //scale before initializing because scale breaks skeleton animation

        SetConfiguration(go.transform, clickedGameSettings);

        graphic.Initialize(false);

        // The graphic starts the animation named "animation" in a loop.
        graphic.startingLoop = true;
        graphic.material = materialToUse;
        graphic.startingAnimation = "animation";
        spineGraphic = graphic;

        spineAnimation = go;
        spineAnimation.SetActive(false);
        if (cpsDebugMode) Debug.Log("CPS - Spine animation ready");
    }

    /// <summary>
    /// Opens the local file with autoplay off and looping on; playback starts later in showCPS or
    /// getCPS.
    /// </summary>
    public IEnumerator prepareVideo()
    {
        videoPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, currentlyPromotedGame.assetPath + "/" + videoLocalFilename, false);
        videoPlayer.Control.SetLooping(true);
        while (!videoPlayer.VideoOpened)
        {
            yield return null;
        }

        isVideoLoaded = true;
        if (cpsDebugMode) Debug.Log("CPS - Video ready");
    }

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The video display stays hidden until showCPS enables it.
        videoDisplay.enabled = false;
        // Attaches the AWS SDK's Unity initializer before any S3 client is created.
        UnityInitializer.AttachToGameObject(this.gameObject);
        this.initialize();
        // The remote refresh starts only after initialize has loaded and pruned the cached list.
        StartCoroutine(updateCPS());
    }

    /// <summary>
    /// Any enum value without a case leaves awsRegion unchanged.
    /// </summary>
    private void setRegion()
    {
        switch (awsRegionEndpoint)
        {
            case Region.APNortheast1: awsRegion = RegionEndpoint.APNortheast1; break;
            case Region.APNortheast2: awsRegion = RegionEndpoint.APNortheast2; break;
            case Region.APSouth1: awsRegion = RegionEndpoint.APSouth1; break;
            case Region.APSoutheast1: awsRegion = RegionEndpoint.APSoutheast1; break;
            case Region.APSoutheast2: awsRegion = RegionEndpoint.APSoutheast2; break;
            case Region.CNNorth1: awsRegion = RegionEndpoint.CNNorth1; break;
            case Region.EUCentral1: awsRegion = RegionEndpoint.EUCentral1; break;
            case Region.EUWest1: awsRegion = RegionEndpoint.EUWest1; break;
            case Region.SAEast1: awsRegion = RegionEndpoint.SAEast1; break;
            case Region.USEast1: awsRegion = RegionEndpoint.USEast1; break;
            case Region.USEast2: awsRegion = RegionEndpoint.USEast2; break;
            case Region.USGovCloudWest1: awsRegion = RegionEndpoint.USGovCloudWest1; break;
            case Region.USWest1: awsRegion = RegionEndpoint.USWest1; break;
            case Region.USWest2: awsRegion = RegionEndpoint.USWest2; break;
        }
    }
}
