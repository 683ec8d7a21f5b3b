using UnityEngine;

public class RateUsBar : NewsBarBehaviour
{
    public static RateUsBar instance;
    public bool barClicked = false;
    public bool bHidden;
    public string googlePlayPackageName = "com.telbetor.gravityswitch";
    public string appStoreID = string.Empty;

    public RateUsBar()
    {
        instance = this;
    }

    /// <summary>
    /// Loads the stored click flag (the rate screen saves it too) so a player who has already rated
    /// never sees the bar again.
    /// </summary>
    public bool requirements()
	{
        if (ES2.Exists("RateUsClicked"))
        {
            barClicked = ES2.Load<bool>("RateUsClicked");
        }
	    return !barClicked;
	}

	public void actionOnTap()
	{
	    NPBinding.Utility.OpenStoreLink(VoxelBusters.NativePlugins.NPSettings.Application.StoreIdentifier);
        barClicked = true;
		// Persisted before the store returns, so the bar stays gone after a restart.
		ES2.Save(barClicked, "RateUsClicked");
    }

	/// <summary>
	/// Hides the bar two seconds after the player comes back from the store.
	/// </summary>
	public void unPause()
	{
		if (!barClicked)
			return;
		HideNewsBar.instance.Invoke("rewind", 2);
		bHidden = true;
	}

	public void updatedBehaviour(object go)
	{

	}

	public bool isHidden()
	{
		return bHidden;
	}
}
