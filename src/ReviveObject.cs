/*
 * Forwards its reviveOption to ReviveController.changeState when a button calls changeState.
 */
using UnityEngine;

public class ReviveObject : MonoBehaviour {

    public int reviveOption;
	
    public void changeState()
    {
        ReviveController.instance.changeState(reviveOption);
    }
}
