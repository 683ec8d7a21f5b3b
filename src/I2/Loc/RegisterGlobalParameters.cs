/*
 * Registers itself as a global parameter source while enabled and removes itself when disabled. A
 * full re-localization runs only when it is newly added.
 */
using UnityEngine;
using System.Collections.Generic;

namespace I2.Loc
{
	public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
	{
        public virtual void OnEnable()
        {
            if (!LocalizationManager.ParamManagers.Contains (this)) {
                LocalizationManager.ParamManagers.Add (this);
                LocalizationManager.LocalizeAll (true);
            } 
        }

        public virtual void OnDisable()
        {
            LocalizationManager.ParamManagers.Remove (this);
        }

        /// <summary>
        /// Supplies no values here; subclasses override this to return them.
        /// </summary>
        public virtual string GetParameterValue( string ParamName )
        {
			return null;
        }
	}
}
