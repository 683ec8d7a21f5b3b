/*
 * Asks Unity for a 60 frames-per-second target once the scene starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameInit : MonoBehaviour
{
	void Start()
	{
		Application.targetFrameRate = 60;
	}
}
