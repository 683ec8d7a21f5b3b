/*
 * Keeps a static handle to the latest instance so other code can write a chunk name into its Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChunkDebugBox : MonoBehaviour
{
    public static ChunkDebugBox instance;
    public Text textObject;

    void Awake() {
        instance = this;
    }

    public void setChunkName(string cName)
    {
        textObject.text = cName;
    }
}
