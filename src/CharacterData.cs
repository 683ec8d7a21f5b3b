using UnityEngine;
using System.Collections.Generic;

public class CharacterData : MonoBehaviour {
	public string name;
	public string description;
	public int id;

	// this value is only for the free ships selection. The others don't need it
	public bool bUnlocked;

	[Space]
	public List<CharacterDataTrails> trails;

	[Space]
	public bool likeToUnlock;
	public string likeFacebookPage;

	[Space]
	public bool followToUnlock;

	[Space]
	public bool premiumUnlock;

	public Vector3 characterOffset;

	public void init(){
		// The unlockAllCharacters flag overrides saved state. An already unlocked ship (a free
		// one) skips loading.
		if (CharactersHolder.instance.unlockAllCharacters) {
			bUnlocked = true;
		} else if (!bUnlocked) {
			if (ES2.Exists (name + "_bUnlocked")) {
				bUnlocked = ES2.Load<bool> (name + "_bUnlocked");
			} else if (id > 0) {
				bUnlocked = false;
			}
		}
	}

	// called when you unlock a ship or you watch a proper anchor
	public void unlock(){
		bUnlocked = true;
		ES2.Save (bUnlocked, name + "_bUnlocked");
		CharactersHolder.refresh ();
		// The save uses the ship's name as the key, so renaming a ship loses its saved unlock.
		CharacterSelectionManager.instance.refreshShip (id);
	}

	// locks the character again and saves the locked state.
	public void lockPremium(){
		bUnlocked = false;
		ES2.Save (bUnlocked, name + "_bUnlocked");
	}
}
