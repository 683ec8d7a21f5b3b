using System;
using System.Collections.Generic;

/// <summary>
/// The promo list server's answer, read with JsonUtility: { "h": [ game, ... ] }.
/// </summary>
[Serializable]
public class CPSJson
{
    public List<CPSJsonGame> h;
}
