/*
 * Component that replaces the text of a sibling UI Text or TextMeshPro component with the entry
 * for textId. It then sets the text direction from the language that was actually returned. The
 * lookup goes through OneClickLocalization_Tools, and if no translation exists it falls back to
 * the original-language entry or to the text already on the component. DontUseTranslation leaves
 * the component untouched, and DontUseTextFormat keeps the translated text but skips the direction
 * change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace OneClickLocalization
{
    public class OneClickLocalization_TextLocalization : MonoBehaviour
    {
        public int textId;
        public bool DontUseTranslation;
        public bool DontUseTextFormat;
        public bool Translate = true;

        /// <summary>
        /// Receives the language of the text that was shown, through the out parameter of the
        /// lookup; it stays Unknown until Start runs.
        /// </summary>
        private SystemLanguage currentLanguage = SystemLanguage.Unknown;

        /// <summary>
        /// Shows the translation of textId in the device language on the Text or TextMeshPro
        /// component beside it, laid out in the direction of the language it was found in.
        /// </summary>
        private void Start()
        {
            // The legacy Text component is tried first and TMP_Text second; both are held as
            // MonoBehaviour so the TextComponent helpers can work with either.
            MonoBehaviour text = GetComponent<Text>();
            if (text == null)
                text = GetComponent<TMP_Text>();
            if (text == null || DontUseTranslation)
                return;

            // The current text is passed as the original, so with no table entry the authored text
            // stays and currentLanguage becomes the settings' original language.
            OneClickLocalization_TextComponent.SetText(text, OneClickLocalization_Tools.FindTextTranslationById(textId,
                OneClickLocalization_Tools.CurrentLanguage, gameObject, OneClickLocalization_TextComponent.GetText(text),
                OneClickLocalization_Settings.Instance.OriginalLanguage, out currentLanguage));
            // The returned language is used rather than the device language: on an Arabic device
            // whose text fell back to an English entry, the layout is set left-to-right.
            if (!DontUseTextFormat)
                AdaptFormatTextToLanguague(text, currentLanguage);
        }

        private void AdaptFormatTextToLanguague(MonoBehaviour text, SystemLanguage language)
        {
            switch (language)
            {
                // These languages get left-to-right layout.
                case SystemLanguage.Afrikaans:
                case SystemLanguage.Basque:
                case SystemLanguage.Belarusian:
                case SystemLanguage.Bulgarian:
                case SystemLanguage.Catalan:
                case SystemLanguage.Czech:
                case SystemLanguage.Danish:
                case SystemLanguage.Dutch:
                case SystemLanguage.English:
                case SystemLanguage.Estonian:
                case SystemLanguage.Faroese:
                case SystemLanguage.Finnish:
                case SystemLanguage.French:
                case SystemLanguage.German:
                case SystemLanguage.Greek:
                case SystemLanguage.Hungarian:
                case SystemLanguage.Icelandic:
                case SystemLanguage.Indonesian:
                case SystemLanguage.Italian:
                case SystemLanguage.Latvian:
                case SystemLanguage.Lithuanian:
                case SystemLanguage.Norwegian:
                case SystemLanguage.Polish:
                case SystemLanguage.Portuguese:
                case SystemLanguage.Romanian:
                case SystemLanguage.Russian:
                case SystemLanguage.SerboCroatian:
                case SystemLanguage.Slovak:
                case SystemLanguage.Slovenian:
                case SystemLanguage.Spanish:
                case SystemLanguage.Swedish:
                case SystemLanguage.Thai:
                case SystemLanguage.Turkish:
                case SystemLanguage.Ukrainian:
                case SystemLanguage.Vietnamese:
                    OneClickLocalization_TextComponent.SetLTRText(text);
                    break;

                // Arabic and Hebrew get right-to-left layout.
                case SystemLanguage.Arabic:
                case SystemLanguage.Hebrew:
                    OneClickLocalization_TextComponent.SetRTLText(text);
                    break;

                // The Chinese, Japanese and Korean values go to SetTBRLText.
                case SystemLanguage.Chinese:
                case SystemLanguage.Japanese:
                case SystemLanguage.Korean:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    OneClickLocalization_TextComponent.SetTBRLText(text);
                    break;

                // Unknown, and any language value not listed here, leaves the component's current
                // layout as it is.
                case SystemLanguage.Unknown:
                    break;
            }
        }
    }
}
