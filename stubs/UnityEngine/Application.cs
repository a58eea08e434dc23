// Stand-in for UnityEngine.Application, Screen, QualitySettings and SystemInfo: plain values.
// Application.persistentDataPath is the folder named by GAME_DATA_PATH (default: a folder under
// the user's local application data). OpenURL prints the address. systemLanguage, the device's
// language, is the machine's (its UI culture, from the locale): Unknown where it has no name here.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RougeGame");

        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>
        /// isEditor is always false in this stub, while Unity's Application.isEditor is true when
        /// the game runs inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage
        {
            get
            {
                // The invariant culture (a C or POSIX locale) is the English language's.
                CultureInfo culture = CultureInfo.CurrentUICulture;
                string name = culture.Name == "" ? "English" : culture.EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static Resolution s_Current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width => s_Current.width;
        public static int height => s_Current.height;
        public static Resolution currentResolution => s_Current;
        /// <summary>
        /// This stub always gives the same two modes, whatever the display; Unity lists the modes
        /// the monitor supports.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int w, int h, bool full)
        {
            s_Current = new Resolution { width = w, height = h, refreshRate = s_Current.refreshRate };
            fullScreen = full;
        }
    }

    public static class QualitySettings
    {
        static int s_Level = 2;

        public static int vSyncCount { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This stub builds the value from the machine name, so two machines with the same name
        /// share it; Unity's value is a per-device identifier that does not come from the machine
        /// name.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName.ToLowerInvariant() + "-device";
    }
}
