/*
 * Two components set LocalizationManager.CurrentLanguage: a button that applies a fixed language
 * name if the manager reports it available, and a dropdown that fills itself with all languages on
 * enable, selects the current one and applies the chosen option's text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu( "I2/Localization/SetLanguage Button" )]
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

		void OnClick()
		{
			ApplyLanguage();
		}
		
		public void ApplyLanguage()
        {
            // The language is set only when this check passes; otherwise the call does nothing.
            if (LocalizationManager.HasLanguage(_Language, true, true, true))
            {
                LocalizationManager.CurrentLanguage = _Language;
            }
        }
    }
	
	//--[ Dropdown ]-----------------------

    [AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
    public class SetLanguageDropdown : MonoBehaviour
    {
        void OnEnable()
        {
            var dropdown = GetComponent<Dropdown>();
            if (dropdown == null)
                return;

            var currentLanguage = LocalizationManager.CurrentLanguage;
            // Loads sources when none exist, so the list below is not empty only because nothing
            // was loaded yet.
            if (LocalizationManager.Sources.Count == 0)
                LocalizationManager.UpdateSources ();
            var list = LocalizationManager.GetAllLanguages(true);

            dropdown.ClearOptions();
            dropdown.AddOptions(list);
            // IndexOf gives -1 when the current language is not in the list.
            dropdown.value = list.IndexOf(currentLanguage);

            // Removing first keeps repeated enables from adding the listener more than once.
            dropdown.onValueChanged.RemoveListener(OnValueChanged);
            dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(int index)
        {
            var dropdown = GetComponent<Dropdown>();
            // A negative index falls back to the first option and updates the dropdown to match.
            if (index < 0)
            {
                index = 0;
                dropdown.value = index;
            }

            LocalizationManager.CurrentLanguage = dropdown.options[index].text;
        }
    }
}
