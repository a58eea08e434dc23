using UnityEngine;
using TMPro;

/// <summary>
/// Pop-up that shows a message. While it waits for an event (a purchase or a load in progress) it
/// shows the waiting indicator and no Okay button; the code that started the event closes it.
/// Otherwise the player closes it with Okay.
/// </summary>
public class MessageBoxPage : Page
{
    public TextMeshProUGUI messageText;

    [Space(5)]
    public GameObject okayButtonGO;
    public GameObject waitingGO;
    public GameObject warningGO;

    public override void Open(string message, bool wait, bool warning)
    {
        base.Open(message, wait, warning);

        messageText.text = message;
        okayButtonGO.SetActive(!wait);
        waitingGO.SetActive(wait);
        warningGO.SetActive(warning);
    }
}
