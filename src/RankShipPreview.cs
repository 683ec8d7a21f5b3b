/*
 * After a delay, spawns the next ship granted by the rank system into a UI slot and tints it with
 * the ranks group colour. Start waits delay seconds, asks RankSystem for the sphere, parents a
 * copy under slot with the character-selection rotation and a uniform sphereScale, and moves it to
 * the UI layer. colorShip then shifts only the hue of the player materials, keeping each one's
 * saturation and brightness.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankShipPreview : MonoBehaviour
{

	public Transform slot;
	public float delay = 4f;
	public float sphereScale = 150.0f;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(delay);
		GameObject sphere = RankSystem.instance.getUnlockedSphere();
		// No rank character is left to give: the slot stays empty.
		if (sphere == null) yield break;
		GameObject child = Instantiate(sphere);
		child.transform.SetParent(slot);
		child.transform.localPosition = Vector3.zero;
		child.transform.localEulerAngles = CharacterSelectionManager.instance.localCharacterRotation;
		child.transform.localScale = Vector3.one * sphereScale;
		// Layer 5 is Unity's built-in UI layer; only the root and its direct children are moved,
		// not deeper descendants.
		child.layer = 5;
		for (int o = 0; o < child.transform.childCount; o++)
		{
			child.transform.GetChild(o).gameObject.layer = 5;
		}
		colorShip(child);
	}

	/// <summary>
	/// Materials are matched by a name substring, and Renderer.materials hands back per-renderer
	/// instances, so recolouring leaves the shared material assets untouched.
	/// </summary>
	public void colorShip(GameObject ship)
	{
		var shipMaterials = new List<Material>();
		for (int o = 0; o < ship.transform.childCount; o++)
		{
			var childRenderers = ship.transform.GetChild(o).GetComponentsInChildren<Renderer>();
			for (int j = 0; j < childRenderers.Length; j++)
			{
				for (int k = 0; k < childRenderers[j].materials.Length; k++)
				{
					var curName = childRenderers[j].materials[k].name;
					if (curName.Contains("playerColor1") || curName.Contains("playerEpic") || curName.Contains("playerBase") || curName.Contains("playerColor2"))
					{
						shipMaterials.Add(childRenderers[j].materials[k]);
					}
				}
			}
		}
		var shipRenderers = ship.GetComponentsInChildren<Renderer>();
		for (int j = 0; j < shipRenderers.Length; j++)
		{
			for (int k = 0; k < shipRenderers[j].materials.Length; k++)
			{
				var curName = shipRenderers[j].materials[k].name;
				if (curName.Contains("playerColor1") || curName.Contains("playerEpic") || curName.Contains("playerBase") || curName.Contains("playerColor2"))
				{
					shipMaterials.Add(shipRenderers[j].materials[k]);
				}
			}
		}

		HSBColor color_HSB;
		// Blue is kept when no group is named ranks; if several groups match, the last one wins.
		var groupColor = Color.blue;
		for (int k = 0; k < CharactersHolder.staticCharGroups.Length; k++)
		{
			if (CharactersHolder.staticCharGroups[k].groupName.Equals("ranks"))
			{
				groupColor = CharactersHolder.staticCharGroups[k].textColor;
			}
		}
		var newHue = new HSBColor(groupColor).h;

		foreach (var m in shipMaterials)
		{
			color_HSB = new HSBColor(m.GetColor("_Color"));
			color_HSB.h = newHue;
			m.SetColor("_Color", color_HSB.ToColor());
			if (m.HasProperty("_UnlitColor"))
			{
				color_HSB = new HSBColor(m.GetColor("_UnlitColor"));
				color_HSB.h = newHue;
				m.SetColor("_UnlitColor", color_HSB.ToColor());
			}
		}
	}
}
