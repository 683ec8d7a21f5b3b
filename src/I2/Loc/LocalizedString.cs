/*
 * A serializable term wrapper that converts to and from string. Assigning a string stores it as
 * the term, and reading it as a string translates the term and applies localization parameters.
 */
using UnityEngine;


namespace I2.Loc
{
    [System.Serializable]
    public struct LocalizedString
    {
        public string mTerm;
        public bool mRTL_IgnoreArabicFix;
        public int mRTL_MaxLineLength;
        public bool mRTL_ConvertNumbers;

        public static implicit operator string(LocalizedString s)
        {
            return s.ToString();
        }

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString() { mTerm = term };
        }

        public override string ToString()
        {
            // The fields are stored as opt-outs and negated here. With default false fields, the
            // RTL fix is applied and numbers are ignored.
            string value = LocalizationManager.GetTermTranslation(mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers);
            LocalizationManager.ApplyLocalizationParams(ref value, null);
            return value;
        }
    }
}
