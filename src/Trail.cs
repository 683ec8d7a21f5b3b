/*
 * Serializable data for one trail: prefab, icon, id and lock state. init derives unlocked from
 * debug mode, premium status or the saved unlock value, and unlock persists only non-premium ids.
 */
using UnityEngine;

[System.Serializable]
public class Trail {
    public GameObject trailPrefab;
    public Texture2D icon;
    public bool unlocked;
    public bool premium;
    public int id;

    public Trail(GameObject trailPrefab, Texture2D icon, int id, bool _premium) {
        this.trailPrefab = trailPrefab;
        this.icon = icon;
        this.id = id;
        this.premium = _premium;
    }

    public void init() {
        if(TrailSystem.instance.debugMode) {
            unlocked = true;
            return;
        }
        if(premium) {
            unlocked = GameManager.DoubledGems;
        } else if(ES2.Exists("trails_unlocked")) {
            // A trail counts as unlocked when its id is at most the saved value; with no saved
            // key, unlocked keeps its current value.
            unlocked = ES2.Load<int>("trails_unlocked") >= id;
        }
    }

    public void unlock() {
        unlocked = true;
        if(!premium)
            ES2.Save(id, "trails_unlocked");
    }
}
