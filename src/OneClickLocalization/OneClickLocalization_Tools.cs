/*
 * Static access to the translation table, which maps text id to language to text. The table is
 * read lazily from an XML TextAsset named "OneClickLocalization" in Resources and cached until the
 * property is set again. FindTextTranslationById serves lookups with two levels of fallback, and
 * CurrentLanguage supplies the device language. BuildXmlPath gives an on-disk location under the
 * project's Assets folder and creates the folder if needed. A static list records the enumerators
 * passed to StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace OneClickLocalization
{
    public class OneClickLocalization_Tools
    {
        public const string DebugTag = "[OneClickLocalization] ";
        /// <summary>
        /// Backing store for LocalizationDictionary; setting it to null makes the next read load
        /// the XML again.
        /// </summary>
        public static Dictionary<int, Dictionary<SystemLanguage, string>> _LocalizationDictionary;

        private const string emptyLocalization = "<OneClickLocalization></OneClickLocalization>";
        private const string xmlFileName = "OneClickLocalization";

        public static Dictionary<int, Dictionary<SystemLanguage, string>> LocalizationDictionary
        {
            get
            {
                if (_LocalizationDictionary == null)
                    _LocalizationDictionary = LoadDictionaryXML(XmlFilePath);
                return _LocalizationDictionary;
            }
            set { _LocalizationDictionary = value; }
        }

        /// <summary>
        /// Only records the enumerator in CoroutineInProgress and hands it back; nothing in this
        /// method advances it.
        /// </summary>
        public static IEnumerator StartCoroutine(IEnumerator newCorou)
        {
            CoroutineInProgress.Add(newCorou);
            return newCorou;
        }

        public static List<IEnumerator> CoroutineInProgress = new List<IEnumerator>();

        public static SystemLanguage CurrentLanguage
        {
            get { return Application.systemLanguage; }
        }

        private const string xmlFileArchiveName = "OneClickLocalizationArchive";

        /// <summary>
        /// This is a bare resource name with no folder or extension, which is the form
        /// Resources.Load expects.
        /// </summary>
        public static string XmlFilePath
        {
            get { return xmlFileName; }
        }

        /// <summary>
        /// For example, name "Foo" with the defaults gives
        /// &lt;dataPath&gt;/OneClickLocalization/Resources/Foo.xml, and the Resources folder is
        /// created first if absent.
        /// </summary>
        public static string BuildXmlPath(string name, string subFolder = "Resources", string extension = ".xml")
        {
            string folder = Path.Combine(Application.dataPath, xmlFileName);
            folder = Path.Combine(folder, subFolder);
            if (!Directory.Exists(folder))
            {
                Debug.Log(DebugTag + folder + " doesn't exist. \nCreating missing directory");
                Directory.CreateDirectory(folder);
            }

            return Path.Combine(folder, name + extension);
        }
        
        public static string GetXmlTextFromResources(string fileName)
        {
            TextAsset resource = Resources.Load<TextAsset>(fileName);
            // A missing resource yields an empty string rather than null.
            if (resource == null)
            {
                return string.Empty;
            }

            return resource.text;
        }

        private static XmlDocument LoadXmlLocalizationDocument(string fileNameOrPath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched.
            doc.XmlResolver = null;
            try
            {
                // An empty string makes LoadXml throw, so both a missing resource and malformed
                // XML fall through to an empty root element.
                doc.LoadXml(GetXmlTextFromResources(fileNameOrPath));
            }
            catch
            {
                Debug.LogWarning("Creating New Localizatoin file\nNew user, or your Localization file is broken");
                doc.LoadXml(emptyLocalization);
            }

            return doc;
        }

        public static Dictionary<int, Dictionary<SystemLanguage, string>> LoadDictionaryXML(string fileNameOrPath)
        {
            Dictionary<int, Dictionary<SystemLanguage, string>> tempLocalizationDictionary =
                new Dictionary<int, Dictionary<SystemLanguage, string>>();

            var doc = LoadXmlLocalizationDocument(fileNameOrPath);
            var root = doc.DocumentElement;
            foreach (XmlElement child in root.ChildNodes)
            {
                // The first two characters of each child element's name are skipped and the rest
                // must parse as an int, for example "ab42" gives id 42; otherwise int.Parse
                // throws.
                var id = int.Parse(child.Name.Substring(2));
                // A repeated id element replaces the entries read for the earlier one.
                tempLocalizationDictionary[id] = new Dictionary<SystemLanguage, string>();
                foreach (XmlElement languageElement in child.ChildNodes)
                {
                    // Each inner element name must be a SystemLanguage name in matching case, or
                    // Enum.Parse throws; its inner text becomes the translation.
                    tempLocalizationDictionary[id][(SystemLanguage) Enum.Parse(typeof(SystemLanguage), languageElement.Name)] =
                        languageElement.InnerText;
                }
            }

            return tempLocalizationDictionary;
        }

        /// <summary>
        /// Resolves in three steps: the requested language, then the settings' original language,
        /// then the caller's originalText. endLanguage reports which step was used. For example,
        /// with a French device and an entry holding only English as the original, the English text
        /// comes back with endLanguage English. With no entry at all, originalText comes back with
        /// endLanguage set to startLanguage.
        /// </summary>
        public static string FindTextTranslationById(int textId, SystemLanguage translatedLanguage,
            GameObject referenceForDebug, string originalText, SystemLanguage startLanguage, out SystemLanguage endLanguage)
        {
            if (!LocalizationDictionary.ContainsKey(textId) ||
                !LocalizationDictionary[textId].ContainsKey(translatedLanguage))
            {
                // referenceForDebug is dereferenced here, so it must be non-null whenever a
                // translation is missing.
                Debug.Log("[OneClickLocalization] \"" + GetGameObjectPath(referenceForDebug.transform) +
                          "\" not translated yet to " + translatedLanguage +
                          ".\n Please run Localization/Translate from the Unity top bar.");
                if (!LocalizationDictionary.ContainsKey(textId) ||
                    !LocalizationDictionary[textId].ContainsKey(OneClickLocalization_Settings.Instance.OriginalLanguage))
                {
                    endLanguage = startLanguage;
                    return originalText;
                }

                endLanguage = OneClickLocalization_Settings.Instance.OriginalLanguage;
                return LocalizationDictionary[textId][OneClickLocalization_Settings.Instance.OriginalLanguage];
            }

            endLanguage = translatedLanguage;
            return LocalizationDictionary[textId][translatedLanguage];
        }
        
        /// <summary>
        /// Walks up the parents and prepends each name, giving a path such as "Canvas/Panel/Title"
        /// for log messages.
        /// </summary>
        private static string GetGameObjectPath(Transform transform)
        {
            string path = transform.name;
            while (transform.parent != null)
            {
                transform = transform.parent;
                path = transform.name + "/" + path;
            }

            return path;
        }
    }
}
