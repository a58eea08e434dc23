/*
 * Fills the main menu header with the user's name, level, gold, cash and XP bar from UserManager,
 * and updates a single currency label when told of a change.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MainMenuHeader : MonoBehaviour
{
    [Header("User")]
    public TextMeshProUGUI usernameText;
    public TextMeshProUGUI userLevelText;
    public Image userXPSlider;

    [Header("IAP")]
    public TextMeshProUGUI cashAmountText, goldAmountText;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Currency codes are matched exactly: "CA" sets the cash label, "GO" sets the gold label, and
    /// any other code changes nothing.
    /// </summary>
    public void onUpdateCurrency(string currency, int amount)
    {
        switch (currency)
        {
            case "CA":
                cashAmountText.text = amount.ToString();
                break;
            case "GO":
                goldAmountText.text = amount.ToString();
                break;
            default:

                break;
        }
    }

    void UpdateXP()
    {

    }

    void UpdateLevel()
    {

    }

    public void InitializeHeader()
    {
        // Any exception is swallowed, so if a read fails partway the labels set before it keep
        // their new values and the rest keep their old ones.
        try
        {
            usernameText.text = Singleton<UserManager>.GetInstance().username;
            userLevelText.text = Singleton<UserManager>.GetInstance().Level.ToString();
            goldAmountText.text = Singleton<UserManager>.GetInstance().Gold.ToString();
            cashAmountText.text = Singleton<UserManager>.GetInstance().Cash.ToString();
            userXPSlider.fillAmount = Singleton<UserManager>.GetInstance().GetXpRequiredForNextLevelPercent();
        }
        catch { }
    }
}
