// Stand-in for UnityEngine.UI.InputField: holds its text.
// The host types like a player: ActivateInputField (refused unless active and interactable),
// set text, DeactivateInputField.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        string m_Text = string.Empty;
        bool m_Focused;

        public bool isFocused => m_Focused;

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
            }
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable()) m_Focused = true;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
        }
    }
}
