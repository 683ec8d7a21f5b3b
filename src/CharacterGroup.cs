using UnityEngine; 
using System.Collections.Generic; 

// contains all the infos about a group. Useful for scriptable data
public class CharacterGroup : ScriptableObject {

    // not currently used but might be in the future
	public string groupName;

    // in the ship selection the color used in the header/off state buttons and the footer/on state button
	public Color textColor;

	/// <summary>
	/// Defaults to true, so a group can be bought unless this is turned off in its asset.
	/// </summary>
	public bool canBeBought = true;

    // not currently used but might be in the future
    public Material lockedShipMaterial;

    // a simple list of all ships in this group
    public List<GameObject> charactersList = new List<GameObject>(); 
}
