/// <summary>
/// A promoted game as kept in cps.dat (XmlSerializer): public fields and the default constructor.
/// </summary>
public class CPSGame
{
    public string name;
    public string appId;
    public string bundleId;
    public string tag;
    public string url;
    public int version;
    public string manualIcon;
    public int order; // position in the server's list
    public string assetPath; // local folder of the downloaded assets
}
