using UnityEngine.UI;

/// <summary>
/// A toggle that SwitchController flips by tap or slides to a side.
/// </summary>
public class Switch : Toggle
{
	public void InternalToggle()
	{
		isOn = !isOn;
	}

	public void SetToggle(bool value)
	{
		isOn = value;
	}
}
