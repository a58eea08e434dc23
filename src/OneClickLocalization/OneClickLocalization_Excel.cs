/*
 * Exports the shared localization table to a comma-separated text file. The first row is "ID"
 * followed by one column per language enum value. Each text id then gets one row with a quoted
 * translation in each language column, or an empty cell where that language has no entry.
 * ConvertStringToLanguage maps a language name back to its enum value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace OneClickLocalization
{
    public class OneClickLocalization_Excel
    {
        private static String excelSeparator = ",";

        /// <summary>
        /// Wraps the text in double quotes and doubles any inner quote, so commas, quotes and line
        /// breaks stay inside one cell: say "hi" becomes "say ""hi""".
        /// </summary>
        static string EncodeStringCSV(string toEncode)
        {
            return "\"" + toEncode.Replace("\"", "\"\"") + "\"";
        }

        public static void SaveExcelLocalizationDictionary(string path)
        {
            string content = string.Empty;
            content += "ID";
            // The header and every data row use the same bound and the same enum-value order, so
            // each translation lands under its own language column.
            for (int lang = 0; lang < Enum.GetValues(typeof(SystemLanguage)).Length - 2; lang++)
            {
                content += excelSeparator + ((SystemLanguage) lang);
            }

            content += '\n';
            foreach (var entry in OneClickLocalization_Tools.LocalizationDictionary)
            {
                string id = entry.Key + string.Empty;
                content += id;
                for (int lang = 0; lang < Enum.GetValues(typeof(SystemLanguage)).Length - 2; lang++)
                {
                    if (entry.Value.ContainsKey((SystemLanguage) lang))
                    {
                        // Each present translation is always quoted, even when it holds no special
                        // characters.
                        string translation = EncodeStringCSV(entry.Value[(SystemLanguage) lang]) + string.Empty;
                        content += excelSeparator + translation;
                    }
                    else
                    {
                        // A missing language still writes a separator, so later columns stay
                        // aligned.
                        content += excelSeparator;
                    }
                }

                content += '\n';
            }

            File.WriteAllText(path, content, Encoding.UTF8);
        }

        public static Dictionary<int, Dictionary<SystemLanguage, string>> LoadDictionaryExcel(string path)
        {
            Dictionary<int, Dictionary<SystemLanguage, string>> dico =
                new Dictionary<int, Dictionary<SystemLanguage, string>>();
            List<List<string>> rows = new List<List<string>>();

            return dico;
        }

        /// <summary>
        /// The match is an exact, case-sensitive comparison with the enum name; any other string,
        /// including null, yields SystemLanguage.Unknown.
        /// </summary>
        static SystemLanguage ConvertStringToLanguage(string language)
        {
            foreach (SystemLanguage systemLanguage in Enum.GetValues(typeof(SystemLanguage)))
            {
                if (systemLanguage.ToString().Equals(language))
                    return systemLanguage;
            }

            return SystemLanguage.Unknown;
        }
    }
}
