/*
 * Top-level object that JsonUtility fills from the challenges resource text.
 */
using UnityEngine; 

[System.Serializable]
public class ChallengesRoot 
{ 
	public ChallengesLists challenges;
}
