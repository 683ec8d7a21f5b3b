/*
 * Lists trail definitions as an asset. Init rebuilds the runtime Trail list from them, giving each
 * trail its position in the list as its id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trails group")]
public class TrailsGroup : ScriptableObject
{
    [Serializable]
    public struct TrailStruct
    {
        public GameObject trailPrefab;
        public Texture2D icon;
        public bool unlocked, premium;
    }

    public List<TrailStruct> list = new List<TrailStruct>();

    public List<Trail> trails = new List<Trail>();

    public void Init()
    {
        // Cleared first so repeated Init calls don't append a second copy. The struct's unlocked
        // flag is not passed to Trail.
        trails.Clear();
        int i = 0;
        foreach (var t in list)
        {
            Trail trail = new Trail(t.trailPrefab, t.icon, i++, t.premium);
            trail.init();
            trails.Add(trail);
        }
    }
}
