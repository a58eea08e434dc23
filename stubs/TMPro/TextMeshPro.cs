// Stand-in for TextMeshPro's UI text (TMP_Text, TextMeshProUGUI: text and colour held, nothing
// drawn) and TMP_Dropdown (only declared by the callers).
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable { }
}
