/*
 * A tutorial page whose SetLanguage moves the new-user scene on to its next state.
 */
using TMPro;
using UnityEngine;

namespace RogueAgents.Tutorial
{
    public class LanguagePage : Page
    {
        public TMP_Dropdown dropdown;

        public LanguagePage() : base()
        { }

        public void SetLanguage()
        {
            NewUserSceneControl.Instance.NextState();
        }
    }
}
