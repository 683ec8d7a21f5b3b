/*
 * Currency pickups that build their mesh and, for objects that have particles, a particle effect
 * as children when enabled, and destroy them when disabled. A trigger hit tells the parent
 * ChunkController, plays the burst, credits the GameManager and plays a pickup sound whose shared
 * pitch climbs with each pickup until resetPitch lowers it. After a hit, Update waits for the
 * burst to end before deactivating the object, and reenable shows it again along with its mirror
 * copy's mesh. On the first run a coroutine builds the children, one instance at a time and one
 * child per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Currency : MonoBehaviour
{
    private ParticleSystem onCollision;

    public int idx;
    public bool isMirror;

    GameObject mesh;

    GameObject particles;

    bool collided;

    /// <summary>
    /// Shared by all instances, so consecutive pickups play at rising pitch until resetPitch sets
    /// it back to the sound's minimum pitch.
    /// </summary>
    public static float pitch = 0;

    private static AudioManager.Sfx sound;
    /// <summary>
    /// Static, so only the first instance to wake fetches the pickup sound and every later one
    /// reuses it.
    /// </summary>
    private static bool soundSet = false;

    //used only in very first run
    static bool isInstantiating = false;
    /// <summary>
    /// True while this instance holds the static isInstantiating flag, so OnDisable releases that
    /// flag only when this instance owns it.
    /// </summary>
    bool instanceIsInstantiating;
    private void Awake()
    {
        if (!soundSet)
        {
            soundSet = true;
            sound = AudioManager.instance.getSound("currencypickup");
        }
    }

    public static void resetPitch()
    {
        pitch = sound.minPitch;
    }
    void OnEnable()
    {
        bool isFirstGameStart = StatisticsData.totalRuns == 0;
        // An object without a DOTweenAnimation is treated as a mirror copy: it gets the mirror
        // mesh and no particles.
        bool isMirrorObject = GetComponent<DG.Tweening.DOTweenAnimation>() == null;
        if (isFirstGameStart)
        {
            //if this is first game start, particular prefabs will not be spawned (but will be in the pool),
            //we need to instantiate them one by one, slowly
            StartCoroutine(DelayInstantiateCurrency(isMirrorObject));
        }
        else
        {
            if (mesh == null)
            {
                if (isMirrorObject)
                {
                    mesh = Instantiate(GameManager.instance.currencyMirrorMeshObject, transform);
                }
                else
                {
                    mesh = Instantiate(GameManager.instance.currencyMeshObject, transform);
                }
            }
            if (particles == null && !isMirrorObject)
            {
                particles = Instantiate(GameManager.instance.currencyParticleObject, transform);
            }
            if (onCollision == null && particles != null)
            {
                onCollision = particles.GetComponent<ParticleSystem>();
            }
        }
        gameObject.SetActive(true);
        collided = false;
    }

    IEnumerator DelayInstantiateCurrency(bool isMirrorObject)
    {
        // Waits until no other instance is building, so instances take turns creating their
        // children.
        yield return new WaitWhile(() => isInstantiating == true);

        instanceIsInstantiating = true;
        isInstantiating = true;

        if (mesh == null)
        {
            if (isMirrorObject)
            {
                mesh = Instantiate(GameManager.instance.currencyMirrorMeshObject, transform);
            }
            else
            {
                mesh = Instantiate(GameManager.instance.currencyMeshObject, transform);
            }
            // Yielding after each instantiation spreads the work over frames instead of building
            // everything in one frame.
            yield return null;
        }
        if (particles == null && !isMirrorObject)
        {
            particles = Instantiate(GameManager.instance.currencyParticleObject, transform);
            yield return null;
        }
        if (onCollision == null && particles != null)
        {
            onCollision = particles.GetComponent<ParticleSystem>();
        }
        isInstantiating = false;
        instanceIsInstantiating = false;
    }
    void OnDisable()
    {
        // Stopping the coroutine mid-build would leave the static flag set and block every other
        // instance, so the owner clears it here.
        StopAllCoroutines();
        if (instanceIsInstantiating)
        {
            isInstantiating = false;
            instanceIsInstantiating = false;
        }
        if (mesh != null)
        {
            Destroy(mesh);
            mesh = null;
        }
        if (particles != null)
        {
            Destroy(particles);
            particles = null;
            onCollision = null;
        }
    }

    public void disable()
    {
        // When isMirror is set, only the mesh is hidden; the burst, currency credit, sound and
        // pitch rise are skipped.
        if (!isMirror)
        {
            if (onCollision == null && particles != null)
            {
                onCollision = particles.GetComponent<ParticleSystem>();
            }
            if (onCollision != null)
            {
                onCollision.Play();
            }

            GameManager.instance.collectCurrency();
            if (AudioManager.instance != null)
            {
                AudioManager.instance.playGameplaySound("currencypickup", pitch);
            }
            pitch += AudioManager.instance.currencyPitchIncrease;
        }
        if (mesh != null)
        {
            mesh.SetActive(false);
        }
        collided = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Only trigger colliders count, and collided limits this to one pickup per enable; the
        // parent's ChunkController receives idx before the pickup is handled.
        if (other.isTrigger && !collided)
        {
            transform.parent.gameObject.GetComponent<ChunkController>().removeMirrorCurrency(idx);
            disable();
        }
    }

    /// <summary>
    /// Finds the copy at this object's sibling index inside the parent's last child and shows or
    /// hides its child named Mesh; the childCount check avoids indexing past that container's
    /// children.
    /// </summary>
    void handleMirrorCurrency(bool active)
    {
        if (transform.parent.childCount > 0)
        {
            if (transform.parent.GetChild(transform.parent.childCount - 1).childCount > transform.GetSiblingIndex())
            {
                Transform mirrorTransform = transform.parent.GetChild(transform.parent.childCount - 1).GetChild(transform.GetSiblingIndex());
                if (mirrorTransform)
                {
                    Transform mirrorMesh = mirrorTransform.Find("Mesh");
                    if (mirrorMesh)
                    {
                        mirrorMesh.gameObject.SetActive(active);
                    }
                }
            }
        }

    }
    public void reenable()
    {
        collided = false;
        gameObject.SetActive(true);
        if (mesh != null)
        {
            mesh.SetActive(true);
        }

        handleMirrorCurrency(true);
    }

    public void recolorRimMaterial(int index)
    {
        // Renderer.materials gives this renderer its own material copies, so the recolor affects
        // only this object; names are matched with Contains because instanced names carry a
        // suffix, and only the first match changes.
        Renderer rend = transform.GetChild(0).GetComponent<Renderer>();
        Material[] mats = rend.materials;
        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i].name.Contains("currencyRim"))
            {
                mats[i].color = LevelColors.instance.getSpecifiedColor(index);
                break;
            }
        }

    }

    void Update()
    {
        // Deactivates only after the particle burst has finished; for an object built without
        // particles, onCollision stays null and this never deactivates it.
        if (collided && GameManager.instance.active && onCollision && !onCollision.IsAlive())
        {
            gameObject.SetActive(false);
        }
    }
}
