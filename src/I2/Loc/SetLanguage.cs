/*
 * Switches the current localization language to _Language on click or when ApplyLanguage is
 * called. Nothing changes if that language is not available.
 */
using UnityEngine;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage")]
	public class SetLanguage : MonoBehaviour 
	{
        public string _Language;

        void OnClick()
        {
            ApplyLanguage();
        }

        public void ApplyLanguage()
        {
            if (LocalizationManager.HasLanguage(_Language, true, true))
            {
                LocalizationManager.CurrentLanguage = _Language;
            }
        }
    }
}
