using UnityEngine;
using TMPro;

/// <summary>
/// Purchase confirmation pop-up: shows what is bought and its price in cash ("CA") or gold ("GO").
/// A warning box (not enough money, go to the store) shows only its message, without a price.
/// Yes and No run the callbacks given to Open and then close the box.
/// </summary>
public class PurchaseBoxPage : Page
{
    public TextMeshProUGUI messageText;
    public TextMeshProUGUI costText;

    [Space(5)]
    public GameObject costHolderGO;
    public GameObject cashIconGO;
    public GameObject goldIconGO;
    public GameObject warningGO;

    public override void Open(string message, int coin, System.Action yesResult, System.Action NoResult, bool warning = false, string currency = "CA")
    {
        base.Open(message, coin, yesResult, NoResult, warning, currency);

        messageText.text = message;
        costText.text = coin.ToString();
        costHolderGO.SetActive(!warning);
        cashIconGO.SetActive(currency == VirtualCurrency.Cash);
        goldIconGO.SetActive(currency == VirtualCurrency.Gold);
        warningGO.SetActive(warning);
    }
}
