/*
 * Runs the ship-unlock screen. Start registers the static instance and calls enable at once.
 * enable spawns the won ship, shows the background child, writes the experience reward and swaps
 * the menu music for the unlock sound. spawnNewShip charges the gems, reports and saves the
 * unlock, then centres, scales, layers and tints the model under shipSlot. addExp hands
 * TopBar.updateExp to the particles as the callback that lets TopBar's experience bar start
 * filling.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the Ship Unlocking animations. Is added to the Screen in the Canvas via inspector.
/// </summary>
public class ShipUnlockScreen : MonoBehaviour
{
    public Text shipName;
    public Text expAmount;
    public static ShipUnlockScreen instance;
    public GameObject shipSlot; // Parent slot for character
    /// <summary>
    /// When assigned, this prefab is shown instead of one drawn from
    /// CharacterSelectionManager.winNewShip.
    /// </summary>
    public GameObject testedPrefab;
    public ParticleAttractor particles; // Parent slot for character
    private RotateWithSpeed rotator;

    private void Start()
    {
        instance = this;
        enable();
    }

    /// <summary>
    /// Activates bg object and shows the new ship.
    /// </summary>
    public void enable()
    {
        NameList nameList = GetComponentInChildren<NameList>();

        if (nameList != null)
        {
            nameList.init();
        }

        spawnNewShip();

        transform.GetChild(0).gameObject.SetActive(true);
        // This is the same getExperience call that addExp sends through the particles, so the
        // label matches the amount awarded.
        expAmount.text = RankSystem.instance.getExperience(CharactersHolder.unlockedBuyable, reward.buyNewSphere).ToString();

        AudioManager.instance.fadeOut("menu", false);
        AudioManager.instance.playMenuSound("characterunlocking");
    }

    /// <summary>
    /// Spawns the new ship.
    /// </summary>
    public void spawnNewShip()
    {
        foreach (Transform child in shipSlot.transform) { Destroy(child.gameObject); }

        // Instantiate the new unlocked ship.
        GameObject shipPreb = Instantiate(testedPrefab == null ? CharacterSelectionManager.instance.winNewShip() : testedPrefab);
        // Refresh runs after the draw and before the price is read for the charge below. The
        // charge is getCharacterPrice minus priceIncreaser, so a price of 600 with an increaser of
        // 100 takes 500 gems.
        CharactersHolder.refresh();

        // Decrease Gems
        StatisticsData.deacreaseCurrency(
            CharactersHolder.instance.getCharacterPrice() - CharactersHolder.instance.priceIncreaser,
            GameAnalyticsManager.GemsChangeEvent.character,
            CharactersHolder.instance.getSelectedPrefab().GetComponent<CharacterData>().name.Trim()
            );
        GameAnalyticsManager.instance.reportProgress("Character:Unlocked:" + CharactersHolder.unlocked);
        GameCenterController.instance.reportProgress();

        // Saving comes after the charge, so the saved data holds the lower gem count.
        StatisticsData.save();

        // Attach a Component to rotate the ship.
        rotator = shipSlot.AddComponent<RotateWithSpeed>();
        // The rotator sits on the slot, not on the ship, so it stays when the slot's children are
        // destroyed; startRotating turns on the one added last.
        rotator.rotationPerSecond = Vector3.up * 20f;

        // Calc Mesh Center.
        shipPreb.transform.SetParent(shipSlot.transform);
        // Moving by the negated centre puts the combined mesh centre on the slot's origin: a
        // centre of (0, 0.5, 1) gives a local position of (0, -0.5, -1).
        shipPreb.transform.localPosition = getMeshOffset(shipPreb);

        // Scale to 1.
        shipPreb.transform.localScale = Vector3.one;
        shipPreb.transform.localEulerAngles = CharacterSelectionManager.instance.localCharacterRotation;

        // Move all renderers to the UI layer.
        foreach (Renderer r in shipPreb.GetComponentsInChildren<Renderer>())
        {
            // Layer 5 is Unity's built-in UI layer.
            r.gameObject.layer = 5;
        }

        shipName.text = shipPreb.GetComponent<CharacterData>().name;

        if (WinASphereBar.instance != null)
        {
            WinASphereBar.instance.sphereBuyed = true;
        }

        colorShip(shipPreb);
    }

    public Vector3 getMeshOffset(GameObject target)
    {
        // Needs at least one MeshFilter under target, or meshes[0] throws. Each bounds is in its
        // own mesh's local space.
        MeshFilter[] meshes = target.GetComponentsInChildren<MeshFilter>();
        Bounds bounds = meshes[0].mesh.bounds;

        // Combine all bounds of all meshes into one bounds.
        for (int i = 0; i < meshes.Length; i++)
        {
            bounds.Encapsulate(meshes[i].mesh.bounds);
        }
        return bounds.center * -1f;
    }

    /// <summary>
    /// Called on selecting a new ship as it is shown to the player
    /// </summary>
    public void startRotating()
    {
        rotator.enable();
    }

    /// <summary>
    /// Called from the ship appearance animation.
    /// </summary>
	public void addExp()
    {
        particles.soundToPlayOnStart = "xpadd";
        particles.target = TopBar.instance.expHandle;
        // TopBar.updateExp sets TopBar.particleModifier to 1, which TopBar's start coroutine waits
        // for before it fills the experience bar.
        particles.Play(TopBar.instance.updateExp, RankSystem.instance.getExperience(CharactersHolder.unlockedBuyable, reward.buyNewSphere), false);
        AddExperience.addToList(new Vector2(CharactersHolder.unlockedBuyable, 2));
        TopBarProgressBar.instance.moveIn();

    }

    public void fadeInAmbient()
    {
        AudioManager.instance.fadeIn("menu", -1f, false);
    }


    #region same...
    public void destroy()
    {
        // Each live PriceUpdater recomputes its price, so the prices shown reflect the state after
        // this unlock.
        if (PriceUpdater.instances.Count > 0)
        {
            foreach (PriceUpdater obj in PriceUpdater.instances)
            {
                obj.refreshPrice();
            }
        }

        Destroy(gameObject);
    }

    public void ifShouldShowTopBar()
    {
        ChallengeDispatcher.instance.ifShouldShowTopBar();
    }

    /// <summary>
    /// Since we have one mat that is different for every ship
    /// </summary>
    /// <param name="ship"></param>
    public void colorShip(GameObject ship)
    {
        // Materials are picked by a substring of their name. Renderer.materials hands back
        // per-renderer instances, so the tint changes only this ship's copies.
        List<Material> matsToColor = new List<Material>();

        for (int j = 0; j < ship.transform.childCount; j++)
        {
            Renderer[] childRenderers = ship.transform.GetChild(j).GetComponentsInChildren<Renderer>();
            for (int k = 0; k < childRenderers.Length; k++)
            {
                for (int i = 0; i < childRenderers[k].materials.Length; i++)
                {
                    string matName = childRenderers[k].materials[i].name;
                    if (matName.Contains("playerColor1")
                    || matName.Contains("playerEpic")
                    || matName.Contains("playerBase")
                    || matName.Contains("playerColor2"))
                    {
                        matsToColor.Add(childRenderers[k].materials[i]);
                    }
                }
            }
        }
        Renderer[] currentShip = ship.GetComponentsInChildren<Renderer>();
        for (int k = 0; k < currentShip.Length; k++)
        {
            for (int i = 0; i < currentShip[k].materials.Length; i++)
            {
                string matName = currentShip[k].materials[i].name;
                if (matName.Contains("playerColor1")
                || matName.Contains("playerEpic")
                || matName.Contains("playerBase")
                || matName.Contains("playerColor2"))
                {
                    matsToColor.Add(currentShip[k].materials[i]);
                }
            }
        }
        //For faster extraction;
        float hue = new HSBColor(CharactersHolder.staticCharGroups[CharactersHolder.groupID].textColor).h;
        HSBColor hueColor;
        foreach (Material mat in matsToColor)
        {
            hueColor = new HSBColor(mat.GetColor("_Color"));
            hueColor.h = hue;
            mat.SetColor("_Color", hueColor.ToColor());
            // _Color is read on every matched material, while _UnlitColor is tinted only where the
            // shader has it.
            if (mat.HasProperty("_UnlitColor"))
            {
                hueColor = new HSBColor(mat.GetColor("_UnlitColor"));
                hueColor.h = hue;
                mat.SetColor("_UnlitColor", hueColor.ToColor());
            }
        }
    }
    #endregion
}
