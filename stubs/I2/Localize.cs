// Stand-in for I2 Localization's Localize component (not I2): puts its term's translation, with parameters, into the Text beside it.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string mTerm = string.Empty;

		string lastLocalizedLanguage;

		void OnEnable()
		{
			OnLocalize();
		}

		public void OnLocalize(bool Force = false)
		{
			if (!Force && lastLocalizedLanguage == LocalizationManager.CurrentLanguage) return;
			if (string.IsNullOrEmpty(mTerm)) return;
			lastLocalizedLanguage = LocalizationManager.CurrentLanguage;
			string translation = LocalizationManager.GetTermTranslation(mTerm);
			LocalizationManager.ApplyLocalizationParams(ref translation, gameObject);
			Text text = GetComponent<Text>();
			if (text != null) text.text = translation;
		}
	}
}
