/*
 * Keeps news bar items in priority order. Init and updateBars pass init and intervalStep to every
 * item, and getItem returns the first available item, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewsBarPriorityList : MonoBehaviour
{
	public List<NewsBarItem> priorityList;

	public void Init()
	{
		foreach (NewsBarItem item in priorityList)
		{
			item.init();
		}
	}

	public NewsBarItem getItem()
	{
		NewsBarItem result = null;
		for (int i = 0; i < priorityList.Count; i++)
		{
			if (!priorityList[i].checkAvailability())
			{
				continue;
			}
			result = priorityList[i];
			break;
		}
		return result;
	}

	public void updateBars()
	{
		foreach (NewsBarItem item in priorityList)
		{
			item.intervalStep();
		}
	}
}
