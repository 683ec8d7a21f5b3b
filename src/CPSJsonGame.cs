using System;

/// <summary>
/// One game in the promo list server's answer, with the server's short field names.
/// </summary>
[Serializable]
public class CPSJsonGame
{
    public string n; // name
    public string i; // app id
    public string s; // bundle id
    public string gi; // game tag
    public string u; // url
    public int v; // assets version
    public string mi; // manual icon
}
