/*
 * Project-wide localization settings stored as a ScriptableObject: the original language, the
 * chosen translation provider, the service keys and one availability flag per language. Instance
 * loads the asset named "OneClickLocalization_Settings" from Resources on first use and caches it
 * in a static field. When no such asset exists, it builds an in-memory instance, fills its
 * defaults through Reset and logs a notice.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OneClickLocalization
{
    public class OneClickLocalization_Settings : ScriptableObject
    {
        private static OneClickLocalization_Settings _instance;

        private static string SettingsFileName
        {
            get { return "OneClickLocalization_Settings"; }
        }

        public static OneClickLocalization_Settings Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed object as null, so a
                // destroyed cached instance is loaded again.
                if (_instance == null)
                {
                    _instance = Resources.Load<OneClickLocalization_Settings>(SettingsFileName);

                    if (_instance == null)
                    {
                        _instance = CreateInstance<OneClickLocalization_Settings>();
                        _instance.Reset();
                        Debug.Log("[OneClickLocalization] Missing config file. Using Default!");
                    }
                }

                return _instance;
            }
        }

        public SystemLanguage OriginalLanguage = SystemLanguage.English;

        public OneClickLocalization_Translate.TranslationProvider AvailableTranslationProvider =
            OneClickLocalization_Translate.TranslationProvider.FreeGoogle;

        public string YandexKey;
        public string BingKey;
        public string GoogleKey;

        public List<bool> AvailableTranslationLanguage = new List<bool>();

        private void Reset()
        {
            // The flag list is indexed by the integer value of SystemLanguage, so it needs an
            // entry for each index that is looked up.
            int langueNumberMax = System.Enum.GetValues(typeof(SystemLanguage)).Length - 1;
            // The list is refilled only when its size differs from the expected count; the loop
            // appends one true per slot to whatever the list already holds.
            if (AvailableTranslationLanguage.Count != langueNumberMax)
            {
                for (int i = 0; i < langueNumberMax; i++)
                    AvailableTranslationLanguage.Add(true);
                // Unknown is switched off by using its enum value as the index into the list.
                AvailableTranslationLanguage[(int) SystemLanguage.Unknown] = false;
            }
        }

        public bool IsLanguageAvailable(SystemLanguage langue)
        {
            // The enum value is used directly as the list index; a value past the end of the list
            // throws ArgumentOutOfRangeException.
            return AvailableTranslationLanguage[(int) langue];
        }
    }
}
