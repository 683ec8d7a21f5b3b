using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnAnyUIClicked : MonoBehaviour
{
	public EventSystem touchHandler;
	/// <summary>
	/// On a primary press, plays a menu sound for a selected Button or Toggle; other selections
	/// stay silent.
	/// </summary>
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			var currentUI = touchHandler.currentSelectedGameObject;
			if(currentUI != null)
			{
				if(currentUI.GetComponent<Button>() != null)
					AudioManager.instance.playMenuSound("buttonpress");
				else if(currentUI.GetComponent<Toggle>() !=null)
				{
					// The toggle changes on release, after this press, so the sound is for the value it gets.
					var state = !currentUI.GetComponent<Toggle>().isOn;

					AudioManager.instance.playMenuSound(state == true ? "shuffleon":"shuffleoff");
				}
			}
		}	
	}
}
