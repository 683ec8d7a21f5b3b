/*
 * Keeps a per-object store of named localization parameters as a list searched linearly by name.
 * Changing a value can re-localize the Localize component on the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

namespace I2.Loc
{
	public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
	{
        [System.Serializable]
        public struct ParamValue
        {
            public string Name;
            public string Value;
        }

        [SerializeField]
        public List<ParamValue> _Params = new List<ParamValue>();

        /// <summary>
        /// Returns the value of the first entry with a matching name, or null when the name is
        /// absent or the list is null.
        /// </summary>
        public string GetParameterValue( string ParamName )
        {
            if (_Params != null)
            {
                for (int i = 0, imax = _Params.Count; i < imax; ++i)
                {
                    if (_Params[i].Name == ParamName)
                    {
                        return _Params[i].Value;
                    }
                }
            }

            return null;
        }

        public void SetParameterValue(string ParamName, string ParamValue, bool localize=true )
        {
            bool found = false;
            for (int i = 0, imax = _Params.Count; i < imax; ++i)
            {
                if (_Params[i].Name == ParamName)
                {
                    // ParamValue is a struct, so the element is copied, changed and written back.
                    // Assigning to _Params[i].Value directly would not compile.
                    var p = _Params[i];
                    p.Value = ParamValue;
                    _Params[i] = p;

                    found = true;
                    break;
                }
            }

            // Unknown names are appended, so names stay unique as long as entries are added only
            // through this method.
            if (!found)
            {
                _Params.Add(new ParamValue{ Name = ParamName, Value = ParamValue });
            }

            // Pass false to batch several updates, then call OnLocalize once.
            if (localize) OnLocalize();
        }

        public void OnLocalize()
        {
            Localize loc = GetComponent<Localize>();
            if (loc != null)
            {
                loc.OnLocalize(true);
            }
        }
	}
}
