/*
 * Makes the curved-world bend and bias drift at random while the game is active. Start takes the
 * CurvedWorld_Controller's current values as the first targets, GameStart jumps both vectors to
 * random values inside each enabled axis's ranges, and Update then moves every enabled component
 * by a fixed step per frame toward its target. Each time a value passes its target, a new random
 * target and direction are picked. GameStart sets components of disabled axes to zero, and Update
 * leaves them unchanged.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class CurvedWorldAnimator : MonoBehaviour
{
    [Header("Animate X Axis")]
    public bool xAxisAnimate = true;
    /// <summary>
    /// Has no initializer, so unlike the other minimums it starts at 0 unless set in the Inspector.
    /// </summary>
    public float xBendSizeMin;
    public float xBendSizeMax = 2;
    public float xBiasSizeMin = -2;
    public float xBiasSizeMax = 2;
    /// <summary>
    /// Added to bend.x and bias.x once per rendered frame and not scaled by Time.deltaTime, so the
    /// drift rate follows the frame rate.
    /// </summary>
    public float xSpeed = 0.001f;

    [Space]
    [Header("Animate Y Axis")]
    public bool yAxisAnimate = true;
    public float yBendSizeMin = -2;
    public float yBendSizeMax = 2;
    public float yBiasSizeMin = -2;
    public float yBiasSizeMax = 2;
    public float ySpeed = 0.001f;

    [Space]
    [Header("Animate Z Axis")]
    public bool zAxisAnimate = true;
    public float zBendSizeMin = -2;
    public float zBendSizeMax = 2;
    public float zBiasSizeMin = -2;
    public float zBiasSizeMax = 2;
    public float zSpeed = 0.001f;

    /// <summary>
    /// Values the bend and bias are currently heading for; Update replaces a component once the
    /// value has passed it.
    /// </summary>
    Vector3 targetBend;
    Vector3 targetBias;

    CurvedWorld_Controller curveController;
    Vector3 startingBend;
    Vector3 startingBias;

    /// <summary>
    /// Either +1 or -1: the sign of each component's step, pointed toward its latest target.
    /// </summary>
    private float xDirectionBend = 1;
    private float xDirectionBias = 1;
    private float yDirectionBend = 1;
    private float yDirectionBias = 1;
    private float zDirectionBend = 1;
    private float zDirectionBias = 1;

    // Use this for initialization
    void Start()
    {
        if (!curveController)
        {
            curveController = GetComponent<CurvedWorld_Controller>();
        }
        targetBend = curveController.GetBend();
        targetBias = curveController.GetBias();
        startingBend = curveController.GetBend();
        startingBias = curveController.GetBias();
    }

    public void GameStart()
    {
        if (!curveController)
        {
            curveController = GetComponent<CurvedWorld_Controller>();
        }
        // Axes that are not animated keep the zero from Vector3.zero rather than their previous
        // value.
        Vector3 bend = Vector3.zero;
        Vector3 bias = Vector3.zero;

        if (xAxisAnimate)
        {

            bend.x = Random.Range(xBendSizeMin, xBendSizeMax);
        }
        if (yAxisAnimate)
        {
            bend.y = Random.Range(yBendSizeMin, yBendSizeMax);
        }
        if (zAxisAnimate)
        {
            bend.z = Random.Range(zBendSizeMin, zBendSizeMax);
        }

        if (xAxisAnimate)
        {
            bias.x = Random.Range(xBiasSizeMin, xBiasSizeMax);
        }
        if (yAxisAnimate)
        {
            bias.y = Random.Range(yBiasSizeMin, yBiasSizeMax);
        }
        if (zAxisAnimate)
        {
            bias.z = Random.Range(zBiasSizeMin, zBiasSizeMax);
        }
        curveController.SetBend(bend);
        curveController.SetBias(bias);
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing drifts outside active play, so the values stay where GameStart or the last
        // active frame left them.
        if (!GameManager.instance.active)
        {
            return;
        }
        Vector3 bend = curveController.GetBend();
        Vector3 bias = curveController.GetBias();
        if (xAxisAnimate)
        {
            // Example: bend.x at 0.5 moving up with target 0.4 has passed it, so a new target is
            // drawn. If that target is 1.2, the direction stays +1 and, with xSpeed 0.001, bend.x
            // reaches it after about 700 frames. A target of -1 flips the direction to -1.
            if (xDirectionBend > 0 && bend.x > targetBend.x || xDirectionBend < 0 && bend.x < targetBend.x)
            {
                float newTarget = Random.Range(xBendSizeMin, xBendSizeMax);
                if (newTarget < bend.x)
                {
                    xDirectionBend = -1;
                }
                else
                    xDirectionBend = 1;
                targetBend.x = newTarget;
            }
            // The step is applied in the same frame a new target is chosen, so the value moves on
            // every frame.
            bend.x += xSpeed * xDirectionBend;

            if (xDirectionBias > 0 && bias.x >= targetBias.x || xDirectionBias < 0 && bias.x <= targetBias.x)
            {
                float newTarget = Random.Range(xBiasSizeMin, xBiasSizeMax);
                if (newTarget < bias.x)
                {
                    xDirectionBias = -1;
                }
                else
                    xDirectionBias = 1;
                targetBias.x = newTarget;
            }
            bias.x += xSpeed * xDirectionBias;
        }

        if (yAxisAnimate)
        {
            if (yDirectionBend > 0 && bend.y > targetBend.y || yDirectionBend < 0 && bend.y < targetBend.y)
            {
                float newTarget = Random.Range(yBendSizeMin, yBendSizeMax);
                if (newTarget < bend.y)
                {
                    yDirectionBend = -1;
                }
                else
                    yDirectionBend = 1;
                targetBend.y = newTarget;
            }
            bend.y += ySpeed * yDirectionBend;

            if (yDirectionBias > 0 && bias.y >= targetBias.y || yDirectionBias < 0 && bias.y <= targetBias.y)
            {
                float newTarget = Random.Range(yBiasSizeMin, yBiasSizeMax);
                if (newTarget < bias.y)
                {
                    yDirectionBias = -1;
                }
                else
                    yDirectionBias = 1;
                targetBias.y = newTarget;
            }
            bias.y += ySpeed * yDirectionBias;
        }

        if (zAxisAnimate)
        {
            if (zDirectionBend > 0 && bend.z >= targetBend.z || zDirectionBend < 0 && bend.z <= targetBend.z)
            {
                float newTarget = Random.Range(zBendSizeMin, zBendSizeMax);
                if (newTarget < bend.z)
                {
                    zDirectionBend = -1;
                }
                else
                    zDirectionBend = 1;
                targetBend.z = newTarget;
            }
            bend.z += zSpeed * zDirectionBend;

            if (zDirectionBias > 0 && bias.z >= targetBias.z || zDirectionBias < 0 && bias.z <= targetBias.z)
            {
                float newTarget = Random.Range(zBiasSizeMin, zBiasSizeMax);
                if (newTarget < bias.z)
                {
                    zDirectionBias = -1;
                }
                else
                    zDirectionBias = 1;
                targetBias.z = newTarget;
            }
            bias.z += zSpeed * zDirectionBias;
        }

        // All changes are written back together after the three axes are processed.
        curveController.SetBend(bend);
        curveController.SetBias(bias);

    }
}
