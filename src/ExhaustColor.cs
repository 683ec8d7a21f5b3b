/*
 * Stores one inspector-set color on a game object for other code to read.
 */
using UnityEngine;

public class ExhaustColor : MonoBehaviour
{
    public Color exhaustColor;
}
