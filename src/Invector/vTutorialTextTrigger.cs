/*
 * Shows the stored text in a UI panel while a collider tagged Player is inside this trigger, and
 * hides the panel and label again when it leaves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Invector
{
    public class vTutorialTextTrigger : MonoBehaviour
    {
        [TextArea(5, 3000)]
        [Multiline]
        public string text;
        public Text _textUI;
        public GameObject painel;

        private void OnTriggerEnter(Collider other)

        {
            // Colliders with any other tag are ignored on both enter and exit.
            if (other.gameObject.tag.Equals("Player"))
            {
                painel.SetActive(true);
                _textUI.gameObject.SetActive(true);
                _textUI.text = text;
            }
          
        }

        void OnTriggerExit(Collider other)

        {
            if (other.gameObject.tag.Equals("Player"))
            {
                painel.SetActive(false);
                _textUI.gameObject.SetActive(false);
                // The label is reset to a single space while hidden.
                _textUI.text = " ";
            }
        }
    }
}
