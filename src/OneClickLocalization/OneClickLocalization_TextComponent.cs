using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace OneClickLocalization
{
    /// <summary>
    /// Lays out the text of a UI Text or TextMeshPro component in a language's writing direction.
    /// The components draw every line left to right, so the text is rearranged: right-to-left
    /// lines are reversed, and top-to-bottom text becomes columns of one character per line, the
    /// first column on the right.
    /// </summary>
    public static class OneClickLocalization_TextComponent
    {
        /// <summary>
        /// Left to right is how the components draw, so the text stays as written.
        /// </summary>
        public static void SetLTRText(MonoBehaviour text)
        {
        }

        public static void SetRTLText(MonoBehaviour text)
        {
            string[] lines = GetText(text).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                char[] characters = lines[i].ToCharArray();
                System.Array.Reverse(characters);
                lines[i] = new string(characters);
            }

            SetText(text, string.Join("\n", lines));
        }

        public static void SetTBRLText(MonoBehaviour text)
        {
            string[] lines = GetText(text).Split('\n');
            int rows = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                rows = Mathf.Max(rows, lines[i].Length);
            }

            StringBuilder builder = new StringBuilder();
            for (int row = 0; row < rows; row++)
            {
                if (row > 0)
                {
                    builder.Append('\n');
                }

                for (int column = lines.Length - 1; column >= 0; column--)
                {
                    builder.Append(row < lines[column].Length ? lines[column][row] : ' ');
                }
            }

            SetText(text, builder.ToString());
        }

        public static string GetText(MonoBehaviour text)
        {
            if (text is Text)
            {
                return ((Text)text).text;
            }

            if (text is TMP_Text)
            {
                return ((TMP_Text)text).text;
            }

            return string.Empty;
        }

        public static void SetText(MonoBehaviour text, string value)
        {
            if (text is Text)
            {
                ((Text)text).text = value;
            }
            else if (text is TMP_Text)
            {
                ((TMP_Text)text).text = value;
            }
        }
    }
}
