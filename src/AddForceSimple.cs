/*
 * Each time the object is enabled, it spawns one shard per prefab at the player's position and
 * pushes each with a random force. After three seconds it destroys the shards and deactivates
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AddForceSimple : MonoBehaviour {

    public int numberOfShards;
    public GameObject[] shardPrefabs;
    public GameObject playerCharacter;
    GameObject[] shards;
    public Vector3 spawnBoundsSize;


    // Use this for initialization
    void Start () {
		
	}

    void OnDisable()
    {
        foreach (GameObject shard in shards)
        {
            Destroy(shard);
        }
    }

    void OnEnable()
    {
        // The count is always taken from the prefab array, so any inspector value is overwritten.
        numberOfShards = shardPrefabs.Length;
        shards = new GameObject[numberOfShards];
        for (int i = 0; i < numberOfShards; i++)
        {
            shards[i] = GameObject.Instantiate(shardPrefabs[i], playerCharacter.transform);
            // The shard is created under the player and zeroed locally so it starts at the
            // player's position. It is then unparented so it moves on its own.
            shards[i].transform.localPosition = Vector3.zero;
            shards[i].transform.parent = null;
            // The int overload of Random.Range excludes the max, so x and y fall in -10..9 and z
            // in -400..-301, a strong push along negative z.
            shards[i].GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), Random.Range(-400, -300)));
        }
        StartCoroutine(DestroyShards());
    }

    IEnumerator DestroyShards()
    {
        yield return new WaitForSeconds(3);
        foreach (GameObject shard in shards)
        {
            Destroy(shard);
        }
        gameObject.SetActive(false);
    }
}
