using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

/// <summary>
/// The player's ship in a run: flies forward at a rising speed while the game is active, steers by
/// horizontal drag, barrel-rolls on fast sweeps, scores by distance and on a crash either hands
/// over to the revive screen or ends the run. The mirror copy gets every rotation reflected.
/// </summary>
public class PlayerController : MonoBehaviour {

    public static PlayerController instance;

    [Header("Move out/in")]
    [Space]

    public float moveOutTime = 1f;
    public AnimationCurve moveOutCurve;

    public float moveInTime = 1f;
    public AnimationCurve moveInCurve;

    // how far along -z the ship leaves the menu view when moved out
    public float moveDistance = 30f;

    [Header("Barrel Roll")]
    [Space]
    public float MinXSpeed = 20f;
    public float MinXDistance = 2;
    public float BarrelRollTime = 1.5f;
    public AnimationCurve BarrelRollCurve;

    [Header("Revive")]
    [Space]
    public float reviveMoveInAnimTime = 1f;
    [HideInInspector]
    public bool movingInAfterRevive;

    float barrelDistance;
    float barrelLastDelta;

    IEnumerator barrelRollCoor;
    Coroutine moveCoor;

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
    /// <summary>
    /// Negative while running (Restart sets it to -initSpeed) and Update keeps subtracting, so
    /// forward speed grows each frame.
    /// </summary>
    public static float speed;

    public float acceleration = 10;

    public int scoreInterval = 10; // number of meters to increase the score by one

    public static int score;
    public static int tempScore;
    public static int barrelRolls;
    public static int zonesPassed;
    public static bool bEndRun;

    public float yAxisRotation = 1;
    public float zAxisRotation = 0.5f;
    public float rotationDamping = 3;
    public float counterRotationDamping = 8;

    float startingPlayerZ;
    Vector3 startingShipPosition;
    Vector3 startingMirrorShipPosition;

    Transform shipMesh;
    Transform mirrorMesh;
    CharacterData shipCharacter;
    CharacterData mirrorCharacter;
    bool trailsActive;

    public FollowPlayer followCamera;

    public Transform mirror;
    public Transform ship;

    Rigidbody rb;

    private void Awake() {
        rb = GetComponent<Rigidbody>();
        instance = this;
        // The run's metre 0: LevelSpawner lays chunks from z = 0, so the player's start is the offset.
        startingPlayerZ = transform.position.z;
        startingShipPosition = ship.localPosition;
        startingMirrorShipPosition = mirror.localPosition;
        prepareCharacter();
    }

    void Start()
    {
        swapCharacter();
        Restart();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance.active)
        {
            steering();

            speed -= Time.smoothDeltaTime * acceleration;

            // Speed is negative, so the -1 keeps DOTween's time scale positive and proportional to
            // the speed, e.g. -60 over 40 gives 1.5.
            DOTween.timeScale = speed / initSpeed * -1;

            // MovePosition lets the rigidbody still detect collisions while the ship advances
            // along z.
            rb.MovePosition(transform.position + new Vector3(0, 0, speed * Time.deltaTime));

            updateScore();
        } else {
            // Stops leftover physics motion while the game is inactive.
            rb.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Distance to LevelSpawner's z = 0 from the run's start; zone distances count from there.
    /// </summary>
    public float getScoreOffset() {
        return -startingPlayerZ;
    }

    /// <summary>
    /// One point per scoreInterval metres from the run's start; after a revive the ship is put
    /// back, so points only come again past the farthest distance reached.
    /// </summary>
    void updateScore() {
        int reached = Mathf.FloorToInt((startingPlayerZ - transform.position.z) / scoreInterval);
        while (score < reached) {
            score++;
            tempScore = score;
            GameManager.instance.scoreCounter.text = score.ToString();
            ChallengeDispatcher.instance.checkProgress(progressType.PointUP);
        }
    }

    /// <summary>
    /// Puts the run's state back for the next run, without reloading the scene.
    /// </summary>
    public void Restart() {
        StopAllCoroutines();

        targetXposition = 0f;
        targetYrotation = 0f;
        targetZrotation = 0f;
        lastPos = 0f;

        score = 0;
        tempScore = 0;
        barrelRolls = 0;
        zonesPassed = 0;
        bEndRun = false;

        // Stored negative; Update and the time scale formula both rely on that sign.
        speed = initSpeed * -1f;

        rolling = false;
        movingInAfterRevive = false;

        rb.velocity = Vector3.zero;
        ship.rotation = Quaternion.identity;
        mirror.rotation = Quaternion.identity;
        ship.localPosition = startingShipPosition;
        mirror.localPosition = startingMirrorShipPosition;
    }

    /// <summary>
    /// Shows the ship again after a crash hid it.
    /// </summary>
    public void setActive() {
        ship.gameObject.SetActive(true);
        mirror.gameObject.SetActive(true);
        rb.WakeUp();
    }

    /// <summary>
    /// Reads one-finger or mouse drag: press records the anchor, hold converts the horizontal delta
    /// into position and tilt targets, release levels the ship.
    /// </summary>
    void steering() {
        if (Input.GetMouseButtonDown(0)) {
            lastPos = Input.mousePosition.x;
            barrelDistance = 0;
        }
        else if (Input.GetMouseButton(0)) {
            float swipeMultiplier = swipeXIntensity * GameManager.sensitivitySetting;
            // Divides by 133 so the drag delta is scaled into world units before the intensity is
            // applied.
            float xMove = (Input.mousePosition.x - lastPos) * swipeMultiplier / 133; // 133 = screen size

            barrelDistance += Math.Abs(xMove);

            // The accumulated swipe distance resets when the drag stalls or changes direction, so
            // a roll needs one sustained sweep.
            if (Math.Abs(xMove) < 0.01f || ( xMove < 0 && barrelLastDelta > 0 ) || ( xMove > 0 && barrelLastDelta < 0) ) {
                barrelDistance = 0;
            }

            // Needs both enough accumulated distance and a fast single-frame delta; the distance
            // resets so one swipe gives one roll.
            if (barrelDistance >= MinXDistance && Math.Abs(xMove) >= MinXSpeed) {
                barrelDistance = 0;
                StatisticsData.totalBarrelRolls++;
                barrelRolls++;
                AudioManager.instance.playBarrelRoll();
                ChallengeDispatcher.instance.checkProgress(progressType.barrelRoll);
                // A new roll replaces any running one instead of stacking rotations.
                if (barrelRollCoor != null)
                    StopCoroutine(barrelRollCoor);
                barrelRollCoor = BarrelRoll(xMove > 0);
                StartCoroutine(barrelRollCoor);
            }

            targetXposition += xMove * -1;
            // Dividing by the frame time turns the delta into a rate, so tilt follows swipe speed;
            // clamped to plus or minus shipRotationClamp degrees.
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

        position.x = Mathf.Lerp(position.x, targetXposition, Time.smoothDeltaTime * 2f);

        transform.position = position;

        if (!rolling) {
            Vector3 currentShipRotation = ship.eulerAngles;

            // Uses the slower damping while tilting into a turn and the faster one while returning
            // to level.
            if (Mathf.Abs(targetYrotation) > 0.1f) {
                currentShipRotation.y =  Mathf.LerpAngle(currentShipRotation.y, targetYrotation, Time.smoothDeltaTime * rotationDamping);
            } else {
                currentShipRotation.y = Mathf.LerpAngle(currentShipRotation.y, targetYrotation, Time.smoothDeltaTime * counterRotationDamping);
            }

            currentShipRotation.z = Mathf.LerpAngle(currentShipRotation.z, targetZrotation, Time.smoothDeltaTime * counterRotationDamping);

            ship.eulerAngles = currentShipRotation;

            // The mirror gets the ship's rotation with y and z negated, so it stays a reflection.
            currentShipRotation.y *= -1;
            currentShipRotation.z *= -1;

            mirror.eulerAngles = currentShipRotation;
        }
    }

    /// <summary>
    /// Spins the ship about z from its current angle to 360 or 0 over BarrelRollTime; while rolling
    /// is set, steering leaves the rotation alone.
    /// </summary>
    IEnumerator BarrelRoll(bool left) {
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

            rot.y *= -1;
            rot.z *= -1;

            mirror.eulerAngles = rot;

            // Uses unscaled time, so the roll lasts the same length whatever the time scale.
            timer += Time.unscaledDeltaTime;

            yield return null;
        }

        rolling = false;
    }

    /// <summary>
    /// The first collision in an active run is the crash; none while the tag is "Temp" (set by
    /// PlayerAfterReviveState just after a revive).
    /// </summary>
    private void OnCollisionEnter(Collision other) {

        if (!GameManager.instance.active || CompareTag("Temp"))
            return;

        GameManager.instance.active = false;
        rb.velocity = Vector3.zero;

        ship.gameObject.SetActive(false);
        mirror.gameObject.SetActive(false);

        StartCoroutine(afterCrash());
    }

    /// <summary>
    /// Tutorial: starts it over. Otherwise offers a revive when the ReviveController has one and
    /// waits for the answer (screenState above 1 accepts); declined or none ends the run.
    /// </summary>
    IEnumerator afterCrash() {
        if (TutorialManager.instance && TutorialManager.instance.isTutorialOn) {
            TutorialManager.instance.resetTutorial();
            yield break;
        }

        ReviveType reviveType = ReviveController.instance.initReviveScreen();
        if (reviveType != ReviveType.none) {
            ReviveController.instance.showRevive(reviveType);

            yield return new WaitWhile(() => ReviveController.screenState == 0);

            if (ReviveController.screenState > 1) {
                StartCoroutine(revive());
                yield break;
            }
        }

        bEndRun = true;
        GameManager.instance.GameOver(score, barrelRolls);
    }

    /// <summary>
    /// Places the revive chunk, lets the camera carry the ship back to it, then flies the ship back
    /// in with collisions blocked for a moment.
    /// </summary>
    IEnumerator revive() {
        LevelSpawner.instance.revive();

        targetXposition = 0f;
        targetYrotation = 0f;
        targetZrotation = 0f;
        Vector3 position = transform.position;
        position.x = 0f;
        transform.position = position;

        movingInAfterRevive = true;
        followCamera.revive();

        yield return new WaitWhile(() => followCamera.Reviving);

        setActive();
        // Blocks collisions for a moment, then hides the countdown and removes itself.
        gameObject.AddComponent<PlayerAfterReviveState>().canvas = ReviveController.instance.countdownObject;

        GameManager.instance.active = true;

        yield return new WaitForSeconds(reviveMoveInAnimTime);

        movingInAfterRevive = false;
    }

    /// <summary>
    /// Only trigger colliders count. Objects whose name has no "currency" are disabled after one
    /// hit; their tweens are rewound and replayed.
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

    /// <summary>
    /// Brings the ship into the menu view over moveInTime.
    /// </summary>
    public void moveIn() {
        if (moveCoor != null)
            StopCoroutine(moveCoor);
        moveCoor = StartCoroutine(moveShip(ship.localPosition - startingShipPosition, Vector3.zero, moveInTime, moveInCurve));
    }

    /// <summary>
    /// Flies the ship out of the menu view over moveOutTime.
    /// </summary>
    public void moveOut() {
        if (moveCoor != null)
            StopCoroutine(moveCoor);
        moveCoor = StartCoroutine(moveShip(ship.localPosition - startingShipPosition, Vector3.back * moveDistance, moveOutTime, moveOutCurve));
    }

    /// <summary>
    /// Moves ship and mirror together from one offset of their starting positions to another.
    /// </summary>
    IEnumerator moveShip(Vector3 from, Vector3 to, float time, AnimationCurve curve) {
        float timer = 0;
        while (timer < time) {
            Vector3 offset = Vector3.Lerp(from, to, curve.Evaluate(timer / time));
            ship.localPosition = startingShipPosition + offset;
            mirror.localPosition = startingMirrorShipPosition + offset;

            timer += Time.deltaTime;
            yield return null;
        }
        ship.localPosition = startingShipPosition + to;
        mirror.localPosition = startingMirrorShipPosition + to;
    }

    void prepareCharacter() {
        shipMesh = ship.Find("Mesh");
        mirrorMesh = mirror.Find("Mesh");
    }

    /// <summary>
    /// Replaces the visible mesh on both ship and mirror with the selected character and gives it
    /// the current trail; needs prepareCharacter to have run first.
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
        shipCharacter = meshObject.GetComponent<CharacterData>();

        meshObject = Instantiate(CharactersHolder.getSelectedCharacter(), mirrorMesh);
        meshObject.transform.localPosition = startingMirrorPosition;
        meshObject.transform.rotation = Quaternion.identity;
        // Only the mirror copy's scale is reset to one.
        meshObject.transform.localScale = Vector3.one;
        mirrorCharacter = meshObject.GetComponent<CharacterData>();

        swapTrails();
    }

    /// <summary>
    /// Puts the selected trail into every trail slot of the ship and of the mirror.
    /// </summary>
    public void swapTrails() {
        createTrails(shipCharacter);
        createTrails(mirrorCharacter);
        setTrailsActive(trailsActive);
    }

    void createTrails(CharacterData character) {
        GameObject trailPrefab = TrailSystem.instance.currentTrail.trailPrefab;
        foreach (CharacterDataTrails slot in character.trails) {
            foreach (Transform child in slot.position.transform) {
                Destroy(child.gameObject);
            }
            GameObject trail = Instantiate(trailPrefab, slot.position.transform);
            trail.transform.localPosition = Vector3.zero;
            trail.transform.localEulerAngles = Vector3.zero;
            trail.transform.localScale = slot.scale * Vector3.one;
        }
    }

    /// <summary>
    /// Trails are drawn only in a run; the state is kept for trails made later.
    /// </summary>
    public void setTrailsActive(bool active) {
        trailsActive = active;
        foreach (TrailRenderer trail in ship.GetComponentsInChildren<TrailRenderer>(true)) {
            trail.enabled = active;
        }
        foreach (TrailRenderer trail in mirror.GetComponentsInChildren<TrailRenderer>(true)) {
            trail.enabled = active;
        }
    }

    /// <summary>
    /// Gives every material of the ship and the mirror the hue of the level colour, keeping each
    /// one's saturation and brightness.
    /// </summary>
    public void changeRimHUE(Color targetColor) {
        float hue = new HSBColor(targetColor).h;

        foreach (Renderer rend in GetComponentsInChildren<Renderer>()) {
            foreach (Material mat in rend.materials) {
                HSBColor hueColor = new HSBColor(mat.GetColor("_Color"));
                hueColor.h = hue;
                mat.SetColor("_Color", hueColor.ToColor());

                if (mat.HasProperty("_UnlitColor")) {
                    hueColor = new HSBColor(mat.GetColor("_UnlitColor"));
                    hueColor.h = hue;
                    mat.SetColor("_UnlitColor", hueColor.ToColor());
                }
            }
        }
    }

}
