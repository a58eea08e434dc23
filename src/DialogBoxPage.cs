using UnityEngine;
using TMPro;

/// <summary>
/// Yes/No pop-up: shows the question; its buttons call Page.Yes and Page.No, which run the callback
/// given to Open and then close the box.
/// </summary>
public class DialogBoxPage : Page
{
    public TextMeshProUGUI messageText;

    [Space(5)]
    public GameObject warningGO;

    public override void Open(string message, System.Action yesResult, System.Action NoResult, bool warning = false)
    {
        base.Open(message, yesResult, NoResult, warning);

        messageText.text = message;
        warningGO.SetActive(warning);
    }
}
