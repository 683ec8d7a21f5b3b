using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Updates score text in the in-game menu.
/// </summary>
public class UIGameScene : MonoBehaviour
{
    public Text score;

    void Update()
    {
        // The score text is rewritten every frame.
        score.text = PlayerController.score.ToString();
    }
}
