/*
 * Buttons step the shared DowngradeGraphics profile index by one and show the chosen profile's
 * asset name. Each press sets manualOverride, so DowngradeGraphics skips its fps-based choice when
 * it is destroyed, and each real step applies the profile and saves the index at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DowngradeGraphicsController : MonoBehaviour
{
    public Text currentText;

    // Start is called before the first frame update
    void Start()
    {
        currentText.text = DowngradeGraphics.instance.settings[DowngradeGraphics.instance.currentGraphicsProfile].name;
    }

    public void upgradeGraphics() {
        DowngradeGraphics.instance.manualOverride = true;

        int profileIdx = DowngradeGraphics.instance.currentGraphicsProfile;

        // Higher indexes are the direction the automatic tuner takes when fps is low. The index
        // stops at the last entry, and the label is refreshed either way.
        if(profileIdx < DowngradeGraphics.instance.settings.Count() - 1) {
            ++DowngradeGraphics.instance.currentGraphicsProfile;
            DowngradeGraphics.instance.setGraphicProfile(DowngradeGraphics.instance.settings[DowngradeGraphics.instance.currentGraphicsProfile], true);
        }

        currentText.text = DowngradeGraphics.instance.settings[DowngradeGraphics.instance.currentGraphicsProfile].name;
    }

    public void downgradeGraphics() {
        DowngradeGraphics.instance.manualOverride = true;

        int profileIdx = DowngradeGraphics.instance.currentGraphicsProfile;

        if(profileIdx > 0) {
            --DowngradeGraphics.instance.currentGraphicsProfile;
            DowngradeGraphics.instance.setGraphicProfile(DowngradeGraphics.instance.settings[DowngradeGraphics.instance.currentGraphicsProfile], true);
        }

        currentText.text = DowngradeGraphics.instance.settings[DowngradeGraphics.instance.currentGraphicsProfile].name;
    }
}
