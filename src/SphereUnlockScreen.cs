using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the Sphere Unlocking animations. Is added to the Screen in the Canvas via inspector.
/// </summary>
public class SphereUnlockScreen : MonoBehaviour
{
    public Text sphereName;
    public Text expAmount;
    public static SphereUnlockScreen instance;
    public GameObject sphereSlot; // Parent slot for character
    public GameObject mysterySphereScreen;
    public GameObject mysterySphere; // MyterySphere to show the NewSphere
    public GameObject newMysterySphere;
    public ParticleAttractor particles; // Parent slot for character

    private RotateWithSpeed rotator;

    private void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Activates bg object and shows the new sphere.
    /// </summary>
    public void enable()
    {
        // Unlike the ship screen, the sphere is spawned before the name list is initialized.
        spawnNewSphere();

        NameList nameList = GetComponentInChildren<NameList>();
        if (nameList != null)
        {
            nameList.init();
        }

        transform.GetChild(0).gameObject.SetActive(true);

        mysterySphereScreen.SetActive(true);
        expAmount.text = RankSystem.instance.getExperience(CharactersHolder.unlockedBuyable, reward.buyNewSphere).ToString();
    }

    /// <summary>
    /// Spawns the new sphere.
    /// </summary>
    public void spawnNewSphere()
    {
        // Any sphere left from an earlier reveal is removed so only the new one sits in the slot.
        foreach (Transform child in sphereSlot.transform) { Destroy(child.gameObject); }

        // Instantiate the new unlocked sphere.
        GameObject sphere = Instantiate(
            CharactersHolder.staticCharGroups[ES2.Load<int>("grID")]
            .charactersList[ES2.Load<int>("chID")]
            );

        // Attach a Component to rotate the sphere.
        rotator = sphere.AddComponent<RotateWithSpeed>();
        rotator.rotationPerSecond = Vector3.up * 20f;

        sphere.transform.SetParent(sphereSlot.transform);
        // Reset the position of the sphere.
        sphere.transform.localPosition = Vector3.zero;

        sphere.transform.localScale = Vector3.one;
        // Move all renderers to the UI layer.
        foreach (Renderer r in sphere.GetComponentsInChildren<Renderer>())
        {
            // Layer 5 is Unity's built-in UI layer.
            r.gameObject.layer = 5;
        }

        sphereName.text = sphere.GetComponent<CharacterData>().name;
    }

    /// <summary>
    /// Called on selecting a new sphere as it is shown to the player
    /// </summary>
    public void startRotating()
    {
        // rotator is only set by spawnNewSphere, so this must run after a spawn.
        rotator.enable();
    }

    /// <summary>
    /// Called from the sphere appearance animation.
    /// </summary>
	public void addExp()
    {
        particles.soundToPlayOnStart = "xpadd";
        particles.target = TopBar.instance.expHandle;
        particles.Play(TopBar.instance.updateExp, RankSystem.instance.getExperience(CharactersHolder.unlockedBuyable, reward.buyNewSphere), false);
        // Same experience award as the ship screen.
        AddExperience.addToList(new Vector2(CharactersHolder.unlockedBuyable, 2));
        TopBarProgressBar.instance.moveIn();

    }

    public void fadeInAmbient()
    {
        AudioManager.instance.fadeIn("menu", -1f, false);
    }

    /// <summary>
    /// Prices shown by every live PriceUpdater are refreshed before the screen goes away.
    /// </summary>
    public void destroy()
    {
        if (PriceUpdater.instances.Count > 0)
        {
            foreach (PriceUpdater obj in PriceUpdater.instances)
            {
                obj.refreshPrice();
            }
        }

        Destroy(gameObject);

    }

}
