/*
 * Drives the player ship. While GameManager reports the game active, Update applies swipe
 * steering, grows the negative forward speed, moves the Rigidbody along z and ties DOTween's
 * global time scale to that speed. Horizontal drags set target x, yaw and roll that are eased
 * toward each frame, and a fast enough swipe starts a barrel-roll coroutine that takes over the
 * ship's rotation. The mirror copies the ship's rotation with y and z negated, and a collision
 * ends the run and reloads the scene after two seconds.
 */
using UnityEngine;
using System.Collections;
using System;
using VoxelBusters.Utility;
using DG.Tweening;

public class PlayerController_testing : MonoBehaviour {

    public static PlayerController_testing instance;

    [Header("Move out/in")]
    [Space]

    public float moveOutTime = 1f;
    public AnimationCurve moveOutCurve;

    public float moveInTime = 1f;
    public AnimationCurve moveInCurve;

    [Header("Barrel Roll")]
    [Space]
    public float MinXSpeed = 20f;
    public float MinXDistance = 2;
    public float BarrelRollTime = 1.5f;
    public AnimationCurve BarrelRollCurve;

    float barrelStart = 0;
    /// <summary>
    /// Horizontal distance swiped in one steady direction; it is reset on press, on a near-still or
    /// reversed frame, and after each roll.
    /// </summary>
    float barrelDistance;
    float barrelLastDelta;

    IEnumerator barrelRollCoor;

    /// <summary>
    /// While true, steering leaves ship and mirror rotation and trail widths to the roll coroutine.
    /// </summary>
    bool rolling;
    float targetXposition; // position on x-axis which should be reach smoothly
    float targetYrotation; // rotation on y-axis which should be reach smoothly
    float targetZrotation;

    readonly Vector3 startingMeshPosition = new Vector3(0, 0.3299999f, -0.46f);
    readonly Vector3 startingMirrorPosition = new Vector3(0, 0, -0.46f);

    float lastPos;

    public float swipeXIntensity = 15f;
    public float shipRotationClamp = 45;

    public float initSpeed =  40;
    public static float speed;

    public float acceleration = 10;

    public int scoreInterval = 10; // number of meters to increase the score by one

    public static int score;
    public static int barrelRolls;
    public static int zonesPassed;
    int barrelRollsPerRun;

    public float yAxisRotation = 1;
    public float zAxisRotation = 0.5f;
    public float rotationDamping = 3;
    public float counterRotationDamping = 8;

    Vector3 startingPlayerPosition;

    public ParticleSystem deathParticles;
    public GameObject rigidbodyDebris;

    Transform shipMesh;
    Transform shipTrail;
    Transform mirrorMesh;
    Transform mirrorTrail;
    TrailRenderer shipTrailRenderer;
    TrailRenderer mirrorTrailRenderer;
    float startingShipTrailWidth;
    float startingMirrorTrailWidth;

    public FollowPlayer followCamera;

    public Transform mirror;
    public Transform ship;

    Rigidbody rb;
    public static int tempScore;

    public static bool bIndesctructible = true;

    Vector3 cameraPosition;
    Vector3 playerPosition;
    Quaternion playerRotation;

    int? currentTrailId;
    public static bool bEndRun;


    private void Awake() {
        rb = GetComponent<Rigidbody>();
        instance = this;
        startingPlayerPosition = transform.localPosition;
        playerPosition = transform.position;
        playerRotation = transform.rotation;
        cameraPosition = Camera.main.transform.position;
    }

    void Start()
    {
        GameManager.instance.active = true;

        // Must run before GameStart, whose setTrailRenderers reads the Trail children found here.
        prepareCharacter();
        GameStart();
    }

    // Update is called once per frame
    void Update()
    {        
        if (GameManager.instance.active)
        {
            steering();

            // Subtracting makes the negative speed larger in magnitude: with acceleration 10,
            // speed goes from -40 to about -60 after 2 seconds.
            speed -= Time.smoothDeltaTime * acceleration;

            // Negated because speed is negative; at -60 with initSpeed 40, every tween runs at
            // 1.5x.
            DOTween.timeScale = speed / initSpeed * -1;

            rb.MovePosition(transform.position + new Vector3(0, 0, speed * Time.deltaTime));
        } else {
            rb.velocity = Vector3.zero;
        }
    }
    void GameStart() {
        GameManager.instance.active = true;

        targetXposition = 0f;
        targetYrotation = 0f;
        targetZrotation = 0f;
        lastPos = 0f;

        score = 0;

        bEndRun = false;
        barrelRollsPerRun = 0;
        zonesPassed = 0;

        rb.WakeUp();

        speed = initSpeed * -1f;

        score = 0;

        rolling = false;

        rb.velocity = Vector3.zero;
        ship.transform.rotation = Quaternion.identity;
        mirror.rotation = Quaternion.identity;

        transform.position = playerPosition;
        transform.rotation = playerRotation;

        Camera.main.transform.position = cameraPosition;      
        gameObject.SetActive(true);
        setTrailRenderers();
    }

    /// <summary>
    /// Caches both trail renderers and their initial widths, the baseline that the roll-angle
    /// thinning scales from; callers run it again if the ship renderer is missing.
    /// </summary>
    void setTrailRenderers() {
        shipTrailRenderer = shipTrail.GetComponentInChildren<TrailRenderer>();
        mirrorTrailRenderer = mirrorTrail.GetComponentInChildren<TrailRenderer>();
        startingShipTrailWidth = shipTrailRenderer.startWidth;
        startingMirrorTrailWidth = mirrorTrailRenderer.startWidth;
    }

    void steering() {
        if (Input.GetMouseButtonDown(0)) {
            lastPos = Input.mousePosition.x;
            barrelDistance = 0;
            barrelStart = lastPos;
        }
        else if (Input.GetMouseButton(0)) {
            float swipeMultiplier = swipeXIntensity;
            // With the default intensity of 15, a 10-pixel drag in one frame gives an xMove of
            // about 1.13.
            float xMove = (Input.mousePosition.x - lastPos) * swipeMultiplier / 133; // 133 = screen size

            barrelDistance += Math.Abs(xMove);

            // A near-still frame or a reversal against last frame's direction restarts the count,
            // so only one steady swipe can add up to a roll.
            if (Math.Abs(xMove) < 0.01f || ( xMove < 0 && barrelLastDelta > 0 ) || ( xMove > 0 && barrelLastDelta < 0) ) {
                barrelDistance = 0;
            }

            // A roll needs both the accumulated distance and a fast frame; with the defaults 2 and
            // 20, in a steady swipe the speed test decides, which takes a drag of about 178 pixels
            // in one frame at intensity 15.
            if (barrelDistance >= MinXDistance && Math.Abs(xMove) >= MinXSpeed) {
                barrelDistance = 0;
                StatisticsData.totalBarrelRolls++;
                barrelRollsPerRun++;
                if (barrelRollCoor != null)
                    StopCoroutine(barrelRollCoor);
                // A positive xMove takes the roll toward angle 0; otherwise it goes toward 360.
                barrelRollCoor = BarrelRoll(xMove > 0);
                StartCoroutine(barrelRollCoor);
            }

            // Target x is cumulative and inverted: each swipe adds its negated xMove, and the
            // offset stays after release.
            targetXposition += xMove * -1;
            // Yaw follows swipe speed scaled by 5 and the axis factor, then clamped: an xMove of
            // 1.13 over a 0.016 s frame gives about 353, clamped to 45.
            targetYrotation = Mathf.Clamp(xMove/Time.smoothDeltaTime * 5 * yAxisRotation, -shipRotationClamp, shipRotationClamp);
            targetZrotation = Mathf.Clamp(xMove/Time.smoothDeltaTime * 5 * zAxisRotation, -shipRotationClamp, shipRotationClamp);

            lastPos = Input.mousePosition.x;
            barrelLastDelta = xMove;
        }
        else if (Input.GetMouseButtonUp(0)) {
            targetYrotation = 0;
            targetZrotation = 0;
            lastPos = Input.mousePosition.x;
        }
        Vector3 position = transform.position;

        // Closes a 2*dt fraction of the remaining gap each frame, about 3% at 60 fps.
        position.x = Mathf.Lerp(position.x, targetXposition, Time.smoothDeltaTime * 2f);

        transform.position = position;

        if (!rolling) {
            Vector3 currentShipRotation = ship.eulerAngles;


            if (Mathf.Abs(targetYrotation) > 0.1f) {
                currentShipRotation.y =  Mathf.LerpAngle(currentShipRotation.y, targetYrotation, Time.smoothDeltaTime * rotationDamping);
            } else {
                currentShipRotation.y = Mathf.LerpAngle(currentShipRotation.y, targetYrotation, Time.smoothDeltaTime * counterRotationDamping);
            }

            currentShipRotation.z = Mathf.LerpAngle(currentShipRotation.z, targetZrotation, Time.smoothDeltaTime * counterRotationDamping);

            ship.eulerAngles = currentShipRotation;
            if (shipTrailRenderer == null) {
                setTrailRenderers();
            }

            float angle = getAngleForTrail(currentShipRotation.z);

            // Width is the start width times one minus the fraction, so a 30 degree tilt leaves
            // two thirds of it.
            shipTrailRenderer.startWidth = startingShipTrailWidth - (startingShipTrailWidth * angle);
            mirrorTrailRenderer.startWidth = startingMirrorTrailWidth - (startingMirrorTrailWidth * angle);

            currentShipRotation.y *= -1;
            currentShipRotation.z *= -1;

            mirror.eulerAngles = currentShipRotation;
        }
    }

    /// <summary>
    /// Turns an euler z angle into a 0 to 1 fraction of a quarter turn: 30 gives 0.33 and 330 gives
    /// (90-60)/90, also 0.33, so equal tilts either way thin the trails alike; 90 and 180 give 0.
    /// </summary>
    float getAngleForTrail(float angle) {
        float finalAngle;
        if (angle > 180) {
            finalAngle = (90 - (angle % 90)) / 90;
        } else {
            finalAngle = angle % 90 / 90;
        }

        return finalAngle;
    }

    /// <summary>
    /// Sweeps the ship's z rotation from its current angle to 360 or 0 along BarrelRollCurve over
    /// BarrelRollTime, updating the trails and the mirror as steering does.
    /// </summary>
    IEnumerator BarrelRoll(bool left) {
        if (shipTrailRenderer == null) {
            setTrailRenderers();
        }
        rolling = true;
        float timer = 0;
        float startingAngle = ship.eulerAngles.z; // grab the z-axis of the ship's rotation
        float angleToReach = 360f;
        if (left) {
            angleToReach = 0;
        }

        while (timer < BarrelRollTime) {
            
            float currentAnimationProgress = BarrelRollCurve.Evaluate(timer / BarrelRollTime);
            float currentAngle = Mathf.Lerp(startingAngle, angleToReach, currentAnimationProgress);

            Vector3 rot = ship.eulerAngles;
            rot.z = currentAngle;

            ship.eulerAngles = rot;

            float anglePerc = getAngleForTrail(rot.z);

            shipTrailRenderer.startWidth = startingShipTrailWidth - (startingShipTrailWidth * anglePerc);
            mirrorTrailRenderer.startWidth = startingMirrorTrailWidth - (startingMirrorTrailWidth * anglePerc);

            rot.y *= -1;
            rot.z *= -1;

            mirror.eulerAngles = rot;

            // Unscaled time keeps the length of the roll fixed even while Time.timeScale changes.
            timer += Time.unscaledDeltaTime;

            yield return null;
        }

        rolling = false;
    }  

    /// <summary>
    /// Only the first hit while active counts: it clears active so Update stops moving the ship,
    /// plays the particles and places the debris at its position, restores full trail widths, hides
    /// the player and reloads the scene in 2 seconds.
    /// </summary>
    private void OnCollisionEnter(Collision other) {

        if (!GameManager.instance.active)
            return;

        GameManager.instance.active = false;

        deathParticles.transform.position = transform.position;
        deathParticles.Play();

        rigidbodyDebris.transform.position = transform.position;

        shipTrailRenderer.startWidth = startingShipTrailWidth;
        mirrorTrailRenderer.startWidth = startingMirrorTrailWidth;

        gameObject.SetActive(false);
        rigidbodyDebris.SetActive(true);

        Invoke("Restart", 2);
    }

    void Restart() {
        string activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        UnityEngine.SceneManagement.SceneManager.LoadScene(activeScene);
    }

    /// <summary>
    /// Handles trigger colliders only while active. Non-currency triggers are disabled so they fire
    /// once, while currency ones stay enabled; any DOTweenAnimation is rewound and replayed, and
    /// the tweens on the object's transform are played.
    /// </summary>
    private void OnTriggerEnter(Collider other) {

        if (!GameManager.instance.active || !other.isTrigger)
            return;
        if (! other.gameObject.name.ToLower().Contains("currency"))
            other.enabled = false;
        DOTweenAnimation doTweenAnim = other.gameObject.GetComponent<DOTweenAnimation>();
        if (doTweenAnim) {
            doTweenAnim.DORewind();
            doTweenAnim.DOPlay();
        }
        other.gameObject.transform.DOPlay();
    }

    void prepareCharacter() {
        shipMesh = ship.Find("Mesh");
        shipTrail = ship.Find("Trail");
        mirrorMesh = mirror.Find("Mesh");
        mirrorTrail = mirror.Find("Trail");
    }

    /// <summary>
    /// Replaces the models under both Mesh holders with copies of the selected character; Destroy
    /// takes effect at the end of the frame, so old and new children briefly coexist.
    /// </summary>
    public void swapCharacter() {
        foreach (Transform child in shipMesh) {
            Destroy(child.gameObject);
        }

        foreach (Transform child in mirrorMesh) {
            Destroy(child.gameObject);
        }

        GameObject meshObject = Instantiate(CharactersHolder.getSelectedCharacter(), shipMesh);
        meshObject.transform.localPosition = startingMeshPosition;
        meshObject.transform.rotation = Quaternion.identity;

        meshObject = Instantiate(CharactersHolder.getSelectedCharacter(), mirrorMesh);
        meshObject.transform.localPosition = startingMirrorPosition;
        meshObject.transform.rotation = Quaternion.identity;
        meshObject.transform.localScale = Vector3.one;
    }

}
