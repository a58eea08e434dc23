/*
 * Fills a player profile panel with name, ID, level, XP bar, stat counts and ratios, either from
 * another User's statistics list or from the signed-in account held by UserManager and
 * NetworkConnector. Both Show overloads deactivate the panel during the refresh, which makes
 * OnDisable reset every EMOpenCloseMotion to its closed state, and the User overload then reopens
 * them through Animate. Statistics are matched by exact name, and a missing stat leaves its label
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RogueAgents.Social;
using PlayFab.ClientModels;

public class UserDisplay : MonoBehaviour
{
    [Header("User Detail texts")]
    public TextMeshProUGUI username_Text;
    public TextMeshProUGUI userLevel_Text, playfabID_Text;

    [Header("Slider")]
    public Image xp_slider;

    [Header("Stats Text")]
    public TextMeshProUGUI kills_Text;
    public TextMeshProUGUI deaths_Text, games_Text, headShots_Text, assits_Text;
    public TextMeshProUGUI KD_Text, KM_Text, AM_Text;

    [Header("Motion")]
    public List<EMOpenCloseMotion> allMotions;


    public void Show(User user)
    {
        gameObject.SetActive(false);
       
        username_Text.text = user.username;
        playfabID_Text.text = user.playfabID;

        // Defaults for missing stats: deaths and games start at 1 so the ratios divide by one
        // rather than zero, and level 1 with xp 0 feeds the XP bar.
        int level = 1;
        int kills = 0, deaths = 1, assist = 0, games = 1, xp = 0;

        for (int i = 0; i < user.statistics.Count; i++)
        {
            switch (user.statistics[i].Name)
            {
                case "XP":
                    xp = user.statistics[i].Value;
                    // The level is derived from the XP total rather than read from a stat.
                    level = UserManager.GetLevelForExperience(xp);
                    userLevel_Text.text = level.ToString();
                    break;
                case "KILLS":
                    kills = user.statistics[i].Value;
                    kills_Text.text = kills.ToString();
                    break;
                case "DEATH":
                    deaths = user.statistics[i].Value;
                    deaths_Text.text = deaths.ToString();
                    break;
                case "GAMES":
                    games = user.statistics[i].Value;
                    games_Text.text = games.ToString();
                    break;
                case "HEADSHOTS":
                    headShots_Text.text = user.statistics[i].Value.ToString();
                    break;
                case "ASSIST":
                    assist = user.statistics[i].Value;
                    assits_Text.text = assist.ToString();
                    break;
                default:
                    break;
            }
        }

        // Uses the level found above, so if no XP stat was present this is GetXpPercentage(0, 1).
        xp_slider.fillAmount = Singleton<UserManager>.GetInstance().GetXpPercentage(xp, level);
  
        // Ratios show up to two decimals with trailing zeros dropped: kills 7 and deaths 2 give
        // "3.5", and kills 6 and deaths 2 give "3". A reported zero shows "0" instead of dividing.
        KD_Text.text = deaths == 0 ? "0" : ((float)kills / (float)deaths).ToString("0.##");
        AM_Text.text = deaths == 0 ? "0" : ((float)assist / (float)deaths).ToString("0.##");
        KM_Text.text = games == 0 ? "0" : ((float)kills / (float)games).ToString("0.##");

        // The panel is re-enabled only after all labels are set, and then the motions are opened.
        gameObject.SetActive(true);
        Animate();
    }

    /// <summary>
    /// Activates each motion's object and opens it. OnDisable puts them back in the closed state.
    /// </summary>
    void Animate()
    {
        for (int i = 0; i < allMotions.Count; i++)
        {
            allMotions[i].gameObject.SetActive(true);
            allMotions[i].Open(true);
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < allMotions.Count; i++)
        {
            allMotions[i].SetStateToClose();
        }
    }

    public void Show()
    {
        // Reads the signed-in account. Name, level and XP bar come from UserManager instead of the
        // statistics list.
        UserAccountInfo accountInfo = NetworkConnector.AccountInfo;
        // Turning the object off and on runs OnDisable, which resets the motions to closed, and
        // this overload does not reopen them.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        username_Text.text = Singleton<UserManager>.GetInstance().username;
        playfabID_Text.text = accountInfo.PlayFabId;

        xp_slider.fillAmount = Singleton<UserManager>.GetInstance().GetXpRequiredForNextLevelPercent();

        List<StatisticValue> stat = Singleton<UserManager>.GetInstance().statisticsValue;

        int kills = 0, deaths = 1, assist = 0, games = 1;

        for (int i = 0; i < stat.Count; i++)
        {
            switch (stat[i].StatisticName)
            {
                case "XP":
                    // The XP stat only triggers showing the level UserManager already holds; its
                    // value is not used.
                    userLevel_Text.text = Singleton<UserManager>.GetInstance().Level.ToString();
                    break;
                case "KILLS":
                    kills = stat[i].Value;
                    kills_Text.text = kills.ToString();
                    break;
                case "DEATH":
                    deaths = stat[i].Value;
                    deaths_Text.text = deaths.ToString();
                    break;
                case "GAMES":
                    games = stat[i].Value;
                    games_Text.text = games.ToString();
                    break;
                case "HEADSHOTS":
                    headShots_Text.text = stat[i].Value.ToString();
                    break;
                case "ASSIST":
                    assist = stat[i].Value;
                    assits_Text.text = assist.ToString();
                    break;
                default:
                    break;
            }
        }

        // Same ratio rules as the other overload; for example, kills 9 and games 4 give "2.25".
        KD_Text.text = deaths == 0 ? "0" : ((float)kills / (float)deaths).ToString("0.##");
        AM_Text.text = deaths == 0 ? "0" : ((float)assist / (float)deaths).ToString("0.##");
        KM_Text.text = games == 0 ? "0" : ((float)kills / (float)games).ToString("0.##");
    }
}
