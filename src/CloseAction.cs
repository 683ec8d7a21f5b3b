using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// What closes a screen; the back key runs it (GameMenu).
/// </summary>
public class CloseAction : MonoBehaviour
{
	public UnityEvent closeEvent;

	public void invokeCloseEvent()
	{
		closeEvent.Invoke();
	}
}
