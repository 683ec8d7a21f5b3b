/*
 * Wraps the ranks.json list; JsonUtility cannot read a bare array.
 */
using System.Collections.Generic;

[System.Serializable]
public class RootRanks
{
	public List<Rank> ranks;
}
