using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label showing the price of the next ship; the unlock screens refresh every live one.
/// </summary>
public class PriceUpdater : MonoBehaviour
{
	public static List<PriceUpdater> instances = new List<PriceUpdater>();

	public Text price;

	void OnEnable()
	{
		instances.Add(this);
	}

	void Start()
	{
		refreshPrice();
	}

	void OnDisable()
	{
		instances.Remove(this);
	}

	public void refreshPrice()
	{
		price.text = CharactersHolder.instance.getCharacterPrice().ToString();
	}
}
