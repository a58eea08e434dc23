using UnityEngine;

namespace OneClickLocalization
{
    public class OneClickLocalization_TextLocalization : MonoBehaviour
    {
        public int textId;
        public bool DontUseTranslation;
        public bool DontUseTextFormat;
        public bool Translate = true;

        private SystemLanguage currentLanguage = SystemLanguage.Unknown;

        /// <summary>
        /// Picks a text direction per language: left-to-right, right-to-left, or top-to-bottom
        /// right-to-left for Chinese, Japanese and Korean.
        /// </summary>
        private void AdaptFormatTextToLanguague(MonoBehaviour text, SystemLanguage language)
        {
            switch (language)
            {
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

                case SystemLanguage.Arabic:
                case SystemLanguage.Hebrew:
                case SystemLanguage.Hungarian:
                    OneClickLocalization_TextComponent.SetRTLText(text);
                    break;

                case SystemLanguage.Chinese:
                case SystemLanguage.Japanese:
                case SystemLanguage.Korean:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    OneClickLocalization_TextComponent.SetTBRLText(text);
                    break;

                // Unknown and any language not listed leave the text component unchanged.
                case SystemLanguage.Unknown:
                    break;
            }
        }
    }
}
