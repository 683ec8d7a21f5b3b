/*
 * Holds an inspector-set API key and a static instance slot.
 */
using UnityEngine;

public class TenjinController : MonoBehaviour {
    public string APIKey;

    public static TenjinController Instance;
}
