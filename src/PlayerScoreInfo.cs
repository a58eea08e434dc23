using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the game-over score board: the player's name, the score with its currency icon,
/// kills and deaths. The local player's row is highlighted.
/// </summary>
public class PlayerScoreInfo : MonoBehaviour
{
    [Header("Components")]
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI killsText;
    public TextMeshProUGUI deathsText;
    public Image cashIcon;
    public Image background;

    [Space(5)]
    // One icon per Sucessfully.CashType, in the enum's order.
    public Sprite[] cashTypeIcons;

    [Space(5)]
    public Color defaultColor = Color.white;
    public Color localPlayerColor = Color.yellow;

    public void SetPlayerScore(int cashType, string playerName, int score, int kills, int deaths, bool isLocal)
    {
        nameText.text = playerName;
        scoreText.text = score.ToString();
        killsText.text = kills.ToString();
        deathsText.text = deaths.ToString();
        cashIcon.sprite = cashTypeIcons[cashType];

        background.color = isLocal ? localPlayerColor : defaultColor;
    }
}
