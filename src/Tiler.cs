/*
 * Spawns the next tile 200 units along negative z once the player passes this tile's z, then
 * destroys this tile 200 units later.
 */
using UnityEngine;

public class Tiler : MonoBehaviour {

	public GameObject prefab;
	Transform player;
	bool bDoOnce = true;

	void Start ()
	{
		player = PlayerController.instance.transform;
	}

	void Update ()
	{
		if(player.position.z < transform.position.z && bDoOnce)
		{
			Instantiate(prefab,(transform.position+(-Vector3.forward*200)),Quaternion.Euler(0,0,0));
			bDoOnce = false;
		}
		else if (player.position.z < transform.position.z - 200 && !bDoOnce)
		{
			Destroy(gameObject);
		}
	}
}
