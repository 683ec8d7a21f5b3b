/*
 * Holds any Animator still, then spins by rotationPerSecond degrees, scaled by frame time, once
 * enable() is called.
 */
using UnityEngine;

public class RotateWithSpeed : MonoBehaviour {

	public Vector3 rotationPerSecond;
    bool bEnable =false;
	void Start () {
	    if(GetComponent<Animator>() != null)
            GetComponent<Animator>().SetFloat("speed", 0.0f);
	}

    public void enable()
    {


        bEnable = true;
            
    }

	void Update () {
	    if(bEnable)
         transform.Rotate(rotationPerSecond * Time.deltaTime);
	}
}
