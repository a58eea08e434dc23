/*
 * Shows the player's post-match results and then returns to the main menu. Start shows the waiting
 * panel. Guest accounts then see a rewarded ad and continue whatever its outcome. For other
 * accounts, statistics are updated through UserManager, and GetStatsUpdate fills the kill, cash,
 * XP, level and weapon views and picks the crate or summary panel. Continue clears the stored
 * match data and loads the main menu, and Double offers a rewarded ad that grants the earned cash
 * a second time.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatsSceneControl : Singleton<StatsSceneControl>
{
    [FoldoutGroup("User")]
    public TextMeshProUGUI killAmountText;
    [FoldoutGroup("User")]
    public TextMeshProUGUI deathAmountText;
    [FoldoutGroup("User")]
    public TextMeshProUGUI assistAmountText;
    [FoldoutGroup("User")]
    public TextMeshProUGUI xpAmountText;
    [FoldoutGroup("User")]
    public TextMeshProUGUI levelAmountText;
    [FoldoutGroup("User")]
    public Slider xpSlider;
    [FoldoutGroup("User")]
    public TextMeshProUGUI resourceEarnedText;
    [FoldoutGroup("User")]
    public GameObject doubleButton;
    
    [Space(5)]
    [FoldoutGroup("Bonus")]
    public GameObject leveledUpGO;
    [FoldoutGroup("Bonus")]
    public TextMeshProUGUI levelUpBonusText;
    
    [Space(5)]
    [FoldoutGroup("Primary Weapon")]
    public TextMeshProUGUI pWeaponName;
    [FoldoutGroup("Primary Weapon")]
    public TextMeshProUGUI pKillAmountText;
    [FoldoutGroup("Primary Weapon")]
    public TextMeshProUGUI pXpAmountText;
    [FoldoutGroup("Primary Weapon")]
    public TextMeshProUGUI pLevelAmountText;
    [FoldoutGroup("Primary Weapon")]
    public Slider pWeaponXpSlider;
    
    [Space(5)]
    [FoldoutGroup("Secondary Weapon")] 
    public TextMeshProUGUI sWeaponName;
    [FoldoutGroup("Secondary Weapon")]
    public TextMeshProUGUI sKillAmountText;
    [FoldoutGroup("Secondary Weapon")]
    public TextMeshProUGUI sXpAmountText;
    [FoldoutGroup("Secondary Weapon")]
    public TextMeshProUGUI sLevelAmountText;
    [FoldoutGroup("Secondary Weapon")]
    public Slider sWeaponXpSlider;

    [Space(10)]
    
    public GameObject savingPanel;

    [Space(10)]
    public List<GameObject> mainPanels;
    
    [Space(5)]
    [FoldoutGroup("Match Crate Sprits")]
    public Image crateImage;
    public List<Sprite> allCrateIcon;
    public int cashEarned;
    public bool leveledUp;
    
    /// <summary>
    /// Prefix for every gained amount shown, e.g. "+3" for three kills.
    /// </summary>
    private string ADD_SYMBOL = "+";
    
    // Start is called before the first frame update
    public void Start()
    {
        // mainPanels needs at least three entries: 0 is shown until results arrive, 1 holds the
        // crate reward and 2 the stats summary.
        mainPanels[0].SetActive(true);
        mainPanels[1].SetActive(false);
        mainPanels[2].SetActive(false);
        savingPanel.SetActive(false);

        // Guest accounts get no statistics update; whether the rewarded ad succeeds or fails, the
        // scene moves on to the main menu.
        if (UserManager.isGuestAccount == true)
        {
            Singleton<UserManager>.GetInstance().ShowRewardedAd(() =>
            {
                Continue(); 
            },
                () =>
                {
                    Continue();
                }, true);
        }
        else
        {
            // On success, GetStatsUpdate fills the screen. On a PlayFab error the results are
            // skipped and the player goes straight to the main menu.
            Singleton<UserManager>.GetInstance().UpdatePlayerStatistics(GetStatsUpdate, (PlayFabError failure) => {
                Continue();
            });
        }
    }

    /// <summary>
    /// Linear search for a statistic by name: the first match wins, and a missing name or an empty
    /// list gives 0.
    /// </summary>
    private int getStatsValue(GetPlayerStatisticsResult result, string key)
    {
        if (result.Statistics.Count > 0)
        {
            for (int i = 0; i < result.Statistics.Count; i++)
            {
                if (result.Statistics[i].StatisticName == key)
                {
                    return result.Statistics[i].Value;
                }
            }
        }
        
        return 0;
    }
    
    // update the UI after stats have been saved and a player gets what they earned
    private void GetStatsUpdate(StatsUpdateData statsData, PlayerMatchStatData gameStatData)
    {
        killAmountText.text = ADD_SYMBOL + gameStatData.killCount.ToString();
        deathAmountText.text = ADD_SYMBOL + gameStatData.deathCount.ToString();
        assistAmountText.text = ADD_SYMBOL + gameStatData.assist.ToString();

        // Earned cash is the new balance minus UserManager's Cash, e.g. 1250 - 1000 gives +250, so
        // Cash must still hold the pre-match balance when this runs.
        cashEarned = statsData.Balance - Singleton<UserManager>.GetInstance().Cash;
        resourceEarnedText.text = ADD_SYMBOL + cashEarned.ToString();
        
        int newXP = getStatsValue(statsData.Result.playerStatistics, "XP");
        int lvl = UserManager.GetLevelForExperience(getStatsValue(statsData.Result.playerStatistics, "XP"));
        xpSlider.value = Singleton<UserManager>.GetInstance().GetXpPercentage(newXP, lvl);
        levelAmountText.text = lvl.ToString();
        // leveledUp is set only when the level derived from the new XP is above UserManager's
        // stored Level.
        leveledUp = (lvl - Singleton<UserManager>.GetInstance().Level) > 0;
        leveledUpGO.SetActive(leveledUp);
    
        //Player Weapon
        Weapon pWeapon = Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(true);
        // The weapon fetched with true fills the primary fields and the one fetched with false
        // fills the secondary ones; each level comes from that weapon's XP in the update result.
        pWeaponName.text = pWeapon.weaponID;
        pKillAmountText.text = ADD_SYMBOL + gameStatData.pKillCount.ToString();
        int newPWLvl = UserManager.GetLevelForExperience(statsData.Result.primaryWeaponXP);
        pLevelAmountText.text = newPWLvl.ToString();
        pWeaponXpSlider.value = Singleton<UserManager>.GetInstance().GetXpRequiredForNextWeaponLevelPercent(statsData.Result.primaryWeaponXP, newPWLvl);
    
        //SecondaryWeapon
        Weapon sWeapon = Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(false);
        sWeaponName.text = sWeapon.weaponID;
        sKillAmountText.text = ADD_SYMBOL + gameStatData.sKillCount.ToString();
        int newSWLvl = UserManager.GetLevelForExperience(statsData.Result.secondaryWeaponXP);
        sLevelAmountText.text = newSWLvl.ToString();
        sWeaponXpSlider.value = Singleton<UserManager>.GetInstance().GetXpRequiredForNextWeaponLevelPercent(statsData.Result.secondaryWeaponXP, newSWLvl);

        mainPanels[0].SetActive(false);
        // With no crate type the player goes straight to the summary panel. Otherwise the crate
        // panel shows allCrateIcon[1] for "WINNER" and allCrateIcon[0] for any other type, so that
        // list needs two sprites.
        if (string.IsNullOrEmpty(statsData.Result.CrateType)) {
            mainPanels[2].SetActive(true);
        }
        else {
            string crateType = statsData.Result.CrateType;
            crateImage.sprite = crateType == "WINNER" ? allCrateIcon[1] : allCrateIcon[0];
            mainPanels[1].SetActive(true);
        }

        // Doubling is offered only when at least 2 cash was earned.
        doubleButton.SetActive(cashEarned > 1);
    }
    
    /// <summary>
    /// Moves from the crate panel to the summary panel.
    /// </summary>
    public void OpenMainStat()
    {
        mainPanels[0].SetActive(false);
        mainPanels[1].SetActive(false);
        mainPanels[2].SetActive(true);
    }
    
    public void TryContinue()
    {
        Continue();
    }

    private void Continue()
    {
        // Match stat data is cleared before the main menu load starts.
        Singleton<UserManager>.GetInstance().ClearStatData();
        
        Singleton<RougeGameManager>.GetInstance().LoadLevel_Async(RougeGameManager.GameScenes.MainMenu, false);

    }
    
    /// <summary>
    /// Try to double the reward.
    /// </summary>
    public void Double()
    {
        Singleton<UserManager>.GetInstance().ShowRewardedAd(AdSucess, AdFail, true);
    }


    private void AdSucess()
    {
        // Grants cashEarned again under the "CA" currency with no callback, then doubles the shown
        // figure, so 250 earned becomes +500; the button is then hidden.
        Singleton<NetworkConnector>.GetInstance().addVirtualCurrency(null, "CA", cashEarned);
        cashEarned += cashEarned;
        resourceEarnedText.text = ADD_SYMBOL + cashEarned.ToString();
        doubleButton.SetActive(false);
    }
    
    private void AdFail()
    {
        // A failed ad only logs, and the double button stays visible.
        Debug.Log("Add fail");
    }
}
