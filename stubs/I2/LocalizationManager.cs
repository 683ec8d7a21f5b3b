// Stand-in for I2 Localization's LocalizationManager (not I2): terms read from Resources/I2Languages.json; an unknown term returns the term.
// The chosen language is kept in PlayerPrefs ("I2 Language") and taken again at the next start.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();
		public static bool IsRight2Left;

		static List<string> languages;
		static List<string> codes;
		static Dictionary<string, string[]> terms;
		static int languageIndex;
		static bool changeCultureInfo;

		static LocalizationManager()
		{
			StandIns.FrameQueue.EngineReset += () => terms = null;
		}

		/// <summary>Reads the language source once a start: {"languages":[...],"codes":[...],"terms":{"term":[text per language]}},
		/// then starts in the saved language, else the first.</summary>
		static void Load()
		{
			StandIns.FrameQueue.CheckReset();
			if (terms != null) return;
			languages = new List<string>();
			codes = new List<string>();
			terms = new Dictionary<string, string[]>();
			TextAsset asset = Resources.Load<TextAsset>("I2Languages");
			if (asset == null) return;
			using (JsonDocument doc = JsonDocument.Parse(asset.text))
			{
				foreach (JsonElement e in doc.RootElement.GetProperty("languages").EnumerateArray()) languages.Add(e.GetString());
				foreach (JsonElement e in doc.RootElement.GetProperty("codes").EnumerateArray()) codes.Add(e.GetString());
				foreach (JsonProperty p in doc.RootElement.GetProperty("terms").EnumerateObject())
				{
					List<string> texts = new List<string>();
					foreach (JsonElement e in p.Value.EnumerateArray()) texts.Add(e.GetString());
					terms[p.Name] = texts.ToArray();
				}
			}
			languageIndex = System.Math.Max(0, FindLanguage(PlayerPrefs.GetString("I2 Language", ""), true));
			IsRight2Left = IsRTL(CurrentLanguageCode);
		}

		public static string CurrentLanguage
		{
			get
			{
				Load();
				return languageIndex < languages.Count ? languages[languageIndex] : "English";
			}
			set
			{
				int i = FindLanguage(value, true);
				if (i < 0 || i == languageIndex) return;
				languageIndex = i;
				PlayerPrefs.SetString("I2 Language", languages[i]);
				IsRight2Left = IsRTL(CurrentLanguageCode);
				if (changeCultureInfo) SetCurrentCultureInfo();
				LocalizeAll(true);
			}
		}

		static string CurrentLanguageCode
		{
			get
			{
				Load();
				return languageIndex < codes.Count ? codes[languageIndex] : "en";
			}
		}

		static int FindLanguage(string language, bool allowDiscartingRegion)
		{
			Load();
			for (int i = 0; i < languages.Count; i++)
			{
				if (string.Compare(languages[i], language, true) == 0) return i;
			}
			if (allowDiscartingRegion)
			{
				string bare = WithoutRegion(language);
				for (int i = 0; i < languages.Count; i++)
				{
					if (string.Compare(WithoutRegion(languages[i]), bare, true) == 0) return i;
				}
			}
			return -1;
		}

		static string WithoutRegion(string language)
		{
			int i = language == null ? -1 : language.IndexOfAny(new[] { '(', '[' });
			return i < 0 ? language : language.Substring(0, i).Trim();
		}

		static bool IsRTL(string code)
		{
			switch (code)
			{
				case "ar": case "arc": case "dv": case "fa": case "ha": case "he": case "khw": case "ks": case "ku": case "ps": case "ur": case "yi":
					return true;
			}
			return false;
		}

		/// <summary>
		/// Initialize and SkipDisabled are ignored, so every language in the source counts. I2,
		/// when SkipDisabled is set, passes over languages marked disabled.
		/// </summary>
		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
		{
			return FindLanguage(Language, AllowDiscartingRegion) >= 0;
		}

		public static void EnableChangingCultureInfo(bool bEnable)
		{
			if (!changeCultureInfo && bEnable) SetCurrentCultureInfo();
			changeCultureInfo = bEnable;
		}

		static void SetCurrentCultureInfo()
		{
			CultureInfo culture = CultureInfo.GetCultureInfo(CurrentLanguageCode);
			CultureInfo.CurrentCulture = culture;
			CultureInfo.CurrentUICulture = culture;
		}

		/// <summary>
		/// FixForRTL, maxLineLengthForRTL and ignoreRTLnumbers are ignored, so the text comes back
		/// exactly as stored. I2 instead reorders right-to-left text for display when FixForRTL is
		/// set and the current language is right-to-left.
		/// </summary>
		public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
		{
			Load();
			string[] texts;
			string translation = Term;
			if (Term != null && terms.TryGetValue(Term, out texts) && languageIndex < texts.Length && !string.IsNullOrEmpty(texts[languageIndex]))
				translation = texts[languageIndex];
			return translation;
		}

		/// <summary>Replaces each {[NAME]} by the value a global parameter manager gives (the game passes no root).</summary>
		public static void ApplyLocalizationParams(ref string translation, GameObject root)
		{
			if (translation == null) return;
			int idx0 = 0;
			while ((idx0 = translation.IndexOf("{[", idx0)) >= 0)
			{
				int idx1 = translation.IndexOf("]}", idx0);
				if (idx1 < 0) break;
				string param = translation.Substring(idx0 + 2, idx1 - idx0 - 2);
				string value = GetLocalizationParam(param);
				if (value == null)
				{
					idx0 = idx1 + 2;
					continue;
				}
				translation = translation.Substring(0, idx0) + value + translation.Substring(idx1 + 2);
				idx0 += value.Length;
			}
		}

		static string GetLocalizationParam(string param)
		{
			foreach (ILocalizationParamsManager manager in ParamManagers)
			{
				string value = manager.GetParameterValue(param);
				if (value != null) return value;
			}
			return null;
		}

		/// <summary>No Localize component has a term (see Localize), so there is no text to refresh.</summary>
		public static void LocalizeAll(bool Force = false)
		{
		}
	}

	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}
}
