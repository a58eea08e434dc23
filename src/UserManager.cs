/*
 * Keeps the local player's currencies, stats, match record, match crates and graphic settings in
 * one singleton, and exchanges them with PlayFab. Gold and Cash change only through the add,
 * remove and update methods, which raise onUpdateCurrency with the currency code and the new
 * total. A match runs MatchStarted, then the kill, assist and death counters, then MatchEnded,
 * after which UpdatePlayerStatistics sends the record to a cloud script and loads the returned
 * stats, weapon XP, cash and crate. Opening crates and buying loot boxes also go through cloud
 * scripts, share ScriptFailed for script errors, and pass HTTP code 0 to the connector as a lost
 * connection.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using PlayFab.Internal;

using UnityEngine.Advertisements;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing;
using Unbounded;
using Unbounded.Connector;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Debug = UnityEngine.Debug;

public class UserManager : Singleton<UserManager>
{
    /// <summary>
    /// Static, so it is shared by every instance; SetAsGuest sets it, and it zeroes availableAd and
    /// stops UpdatePlayerStatistics.
    /// </summary>
    public static bool isGuestAccount = false;
    [Header("Reward")]
    public UserReward userReward;

    [Space(5)]
    [Header("Virtual Currency")]
    public int Gold;
    public int Cash;
    
    public delegate void UpdateCurrency(string currency, int amount);
    /// <summary>
    /// Raised with "GO" or "CA" and the new total after every add or remove, but by updateGold and
    /// updateCash only when the value actually changed.
    /// </summary>
    public event UpdateCurrency onUpdateCurrency;

    [Space(5)]
    [Header("Player Stats")]
    public int XP;
    public int KillCount;
    public int DeathCount;
    /// <summary>
    /// Derived from XP on each read, so it is never stored and can't drift from XP.
    /// </summary>
    [ShowInInspector] public int Level { get { return GetLevelForExperience(XP); } }

    [Header("User settings")]
    [Space(5)]
    
    public List<Vector2> resolutionList;
    public List<GraphicProfile> allProfile;
    public PlayerMatchStatData playerMatchStatData;

    public List<StatisticValue> statisticsValue { get; private set; }
    public List<PlayerLeaderboardEntry> playerLeaderboard { get; private set; }

    /// <summary>
    /// Ads left this session: adPerSession minus the ads counted by ShowRewardedAd, or 0 for a
    /// guest; adWatched is never reset here.
    /// </summary>
    public int availableAd { get { return isGuestAccount ? 0 : userReward.adPerSession - adWatched; } }

    /// <summary>
    /// A guest name from SetAsGuest wins; otherwise the title display name is used, falling back to
    /// the account username when the display name is empty.
    /// </summary>
    public string username {
        get {
            if (!string.IsNullOrEmpty(guestUsername)) {
                return guestUsername;
            }
            if (string.IsNullOrEmpty(NetworkConnector.AccountInfo.TitleInfo.DisplayName)) {
                return NetworkConnector.AccountInfo.Username;
            }
            return NetworkConnector.AccountInfo.TitleInfo.DisplayName;
        }
    }

    public enum AdType {
        DoublePoints,
        RewardRequest
    }

    [Header("Match Crate")]
    [Space(5)]
    public string[] matchCrates = new string[4];

    public enum LootBox
    {
        massive_box,
        epic_box,
        legendary_box
    }

    private int adWatched = 0;

    public bool playfabAccount;

    private AdType displayAdType = AdType.RewardRequest;

    private string guestUsername = string.Empty;

    [Button("GenerateStats")]
    private void GenerateStates()
    {
        Debug.Log(JsonUtility.ToJson(playerMatchStatData));
    }

    protected override void SingletonAwake()
    {
        // Remembers the count so it can tell whether either AddResolution call succeeded.
        int cacheResolution = resolutionList.Count;

        AddResolution(2);
        AddResolution(1);

        // When the device lists too few resolutions for both lookups, the current screen
        // resolution is added, so the list always grows by at least one entry.
        if(resolutionList.Count == cacheResolution)
            resolutionList.Add(new Vector2(Screen.currentResolution.width, Screen.currentResolution.height));
    }

    /// <summary>
    /// Adds the entry that is offset places from the end of Screen.resolutions; with fewer than
    /// offset entries the index is out of range, and the exception is caught and only logged.
    /// </summary>
    void AddResolution(int offset)
    {
        Resolution[] resolutions = Screen.resolutions;
        try
        {
            resolutionList.Add(new Vector2(resolutions[resolutions.Length - offset].width, resolutions[resolutions.Length - offset].height));
        }
        catch
        {
            Debug.Log("Failed to add resolution");
        }
    }

    /// <summary>
    /// Resets the stats and starts an empty match record; Gold and Cash are left untouched.
    /// </summary>
    public void InitiliazedLoad()
    {
        XP = 0;
        KillCount = 0;
        DeathCount = 0;
        playerMatchStatData = new PlayerMatchStatData();
    }

    public void SetAsGuest(bool set)
    {
        isGuestAccount = set;
        // Random.Range with ints excludes its upper bound, so the number lies between 1000 and
        // 9999, e.g. "player_4821"; clearing the flag also clears the name, so username falls back
        // to the account info.
        guestUsername = set ? "player_" + UnityEngine.Random.Range(1000, 10000) : string.Empty;
    }
    
    #region Currency_HandlerS
    /// <summary>
    /// An unknown currency code can never buy; for example, with Gold 50, canBuy("GO", 60) is
    /// false.
    /// </summary>
    public bool canBuy(string currency, int amount)
    {
        switch (currency)
        {
            case "CA": return Cash >= amount;
            case "GO": return Gold >= amount;
            default: return false;
        }
    }
    
    /// <summary>
    /// Any code other than "GO" is taken from Cash, and the balance is not checked here, so callers
    /// are expected to test canBuy first.
    /// </summary>
    public void RemoveCurrency(string currency, int amount)
    {
        if (currency == "GO")
            LocalRemoveGold(amount);
        else
            LocalRemoveCash(amount);
    }

    private void LocalRemoveGold(int amount)
    {
        Gold -= amount;
        if (onUpdateCurrency != null)
            onUpdateCurrency("GO", Gold);
    }

    private void LocalRemoveCash(int amount)
    {
        Cash -= amount;
        if (onUpdateCurrency != null)
            onUpdateCurrency("CA", Cash);
    }

    /// <summary>
    /// As with RemoveCurrency, any code other than "GO" goes to Cash.
    /// </summary>
    public void AddCurrency(string currency, int amount)
    {
        if (currency == "GO")
            LocalAddGold(amount);
        else
            LocalAddCash(amount);
    }

    private void LocalAddGold(int amount)
    {
        Gold += amount;
        if (onUpdateCurrency != null)
            onUpdateCurrency("GO", Gold);
    }

    private void LocalAddCash(int amount)
    {
        Cash += amount;
        if (onUpdateCurrency != null)
            onUpdateCurrency("CA", Cash);
    }
    
    /// <summary>
    /// Sets an absolute total, for use with server balances; any code other than "CA" updates Gold.
    /// </summary>
    public void UpdateLocalCurrency(string currencyType, int newAmount)
    {
        if (currencyType == "CA")
            updateCash(newAmount);
        else
            updateGold(newAmount);
    }
    
    public void updateGold(int amount)
    {
        if (Gold == amount)
            return;
        
        Gold = amount;

        if(onUpdateCurrency != null)
            onUpdateCurrency("GO", Gold);
    }
    
    public void updateCash(int amount)
    {
        if (Cash == amount)
            return;

        Cash = amount;
        
        if(onUpdateCurrency != null)
            onUpdateCurrency("CA", Cash);
    }
    
    public int GetCurrency(string currency)
    {
        if (currency == "CA")
        {
            return Cash;
        }
        else
            return Gold;
    }
    #endregion

    #region PLAYFAB_PLAYER_STATS
    /// <summary>
    /// Level is computed from XP at serialization time, so the JSON always agrees with the XP it
    /// carries.
    /// </summary>
    public string GetPlayerStatData()
    {
        PlayerStatData data = new PlayerStatData
        {
            XP = XP,
            KillCount = KillCount,
            DeathCount = DeathCount,
            Level = Level
        };
        return JsonUtility.ToJson(data);
    }
    
    /// <summary>
    /// Only XP, KILLS and DEATH are read and other names are ignored; when the list is not empty, a
    /// missing name keeps its previous value, while an empty list resets all three to zero.
    /// </summary>
    public void HandleStatLoad(GetPlayerStatisticsResult result)
    {
        if (result.Statistics.Count > 0)
        {
            for (int I = 0; I < result.Statistics.Count; I++)
            {
                switch (result.Statistics[I].StatisticName)
                {
                    case "XP": XP = result.Statistics[I].Value; break;
                    case "KILLS": KillCount = result.Statistics[I].Value; break;
                    case "DEATH": DeathCount = result.Statistics[I].Value; break;
                }
            }
        }
        else
        {
            XP = 0; KillCount = 0; DeathCount = 0;
        }
        // The raw list is kept in both cases, including when it is empty.
        this.statisticsValue = result.Statistics;
    }
    #endregion

    #region PLAYFAB_LEADERBOARD
    public void GetLeaderBoard(Action<GetLeaderboardAroundPlayerResult> successMethod, Action<PlayFabError> failureMethod)
    {
        Singleton<NetworkConnector>.GetInstance().GetLeaderBoardAroundPlayer(successMethod, failureMethod);
    }

    public void LoadLeaderBoard(List<PlayerLeaderboardEntry> playerLeaderboardEntry)
    {
        playerLeaderboard = playerLeaderboardEntry;
    }

    /// <summary>
    /// A comparison for List.Sort that orders entries by StatValue from highest to lowest.
    /// </summary>
    public static int GetSortPlayerByXP(PlayerLeaderboardEntry user1, PlayerLeaderboardEntry user2)
    {
        return user2.StatValue - user1.StatValue;
    }
    #endregion
    
    #region Level
    /// <summary>
    /// Inverts the XpRequiredForNextLevel curve: XP 0 gives floor((1 + 1) / 2) = 1; XP 1000 gives
    /// sqrt(8 + 1) = 3, so floor(4 / 2) = 2; XP 3000 gives sqrt(25) = 5, so level 3.
    /// </summary>
    public static int GetLevelForExperience(int xp)
    {
        return Mathf.FloorToInt((1 + Mathf.Sqrt(xp / (float)125 + 1)) / 2f);
    }

    /// <summary>
    /// Builds n choose m as a running float product and truncates it: Combinations(2, 2) is 2/1 *
    /// 1/2 = 1, and Combinations(1, 2) is 1/1 * 0/2 = 0.
    /// </summary>
    protected virtual int Combinations(int n, int m)
    {
        float denominator = 1;

        for (int i = 0; i < m; i++)
        {
            denominator *= (n - i) / ((i + 1) * 1f);
        }

        return (int)denominator;
    }

    public virtual int XpRequiredForNextLevel()
    {
        // Total XP at which the current level ends, 1000 * L * (L + 1) / 2: level 1 ends at 1000
        // and level 2 at 3000, which matches the thresholds in GetLevelForExperience.
        return 1000 * (Level + Combinations(Level, 2));
    }

    public virtual int XpRequiredForNextLevel(int _Level)
    {
        return 1000 * (_Level + Combinations(_Level, 2));
    }
    #endregion

    #region XP_Calculations
    /// <summary>
    /// Gets a percentage (0 to 1) representing the progress to the next level.
    /// </summary>
    public float GetXpRequiredForNextLevelPercent(int addedXp = 0, int level = -1)
    {
        // A level of -1 means the player's current level.
        level = level == -1 ? this.Level : level;
        // XP already earned inside the level: the current XP plus addedXp, minus the total at
        // which the previous level ended.
        float denominator = ((XP + addedXp) - XpRequiredForNextLevel(level - 1)) * 1f;
        float divisor = (XpRequiredForNextLevel(level) * 1f) - (XpRequiredForNextLevel(level - 1) * 1f);

        // For example, at level 1 with XP 500: (500 - 0) / (1000 - 0) = 0.5; an addedXp that
        // crosses the level end gives a value above 1.
        return denominator / divisor;
    }

    /// <summary>
    /// The same ratio as above, but for any XP and level the caller passes in, with no link to the
    /// player's own XP.
    /// </summary>
    public float GetXpPercentage(int currentXp = 0, int playerlevel = 0)
    {
        float denominator = (currentXp - XpRequiredForNextLevel(playerlevel - 1)) * 1f;
        float divisor = (XpRequiredForNextLevel(playerlevel) * 1f) - (XpRequiredForNextLevel(playerlevel - 1) * 1f);

        return denominator / divisor;
    }

    /// <summary>
    /// Uses the player level curve for weapon XP as well.
    /// </summary>
    public float GetXpRequiredForNextWeaponLevelPercent(int xp = 0, int level = 0)
    {
        float denominator = (xp - XpRequiredForNextLevel(level - 1)) * 1f;
        float divisor = (XpRequiredForNextLevel(level) * 1f) - (XpRequiredForNextLevel(level - 1) * 1f);

        return denominator / divisor;
    }
    #endregion

    #region MATCH_STATS
    public void MatchStarted()
    {
        // MatchTime holds the start time until MatchEnded turns it into a duration, so
        // MatchStarted must run first.
        playerMatchStatData.MatchTime = (int)Time.time;
        playerMatchStatData.WinFlag = 0;
    }

    public void MatchEnded(bool won)
    {
        // E.g. started at 120 s and ended at 420 s gives 300; the (int) casts drop fractions of a
        // second.
        playerMatchStatData.MatchTime = (int)Time.time - playerMatchStatData.MatchTime;
        playerMatchStatData.WinFlag = won ? 1 : 0;

        Debug.Log("In Game Time: " + playerMatchStatData.MatchTime + "|| Win: " + playerMatchStatData.WinFlag);
    }

    public void ClearStatData()
    {
        playerMatchStatData = new PlayerMatchStatData();
    }

    public void AddPlayerKill(int weaponIndex, bool headShot)
    {
        playerMatchStatData.killCount++;
        // Weapon index 0 feeds the p counters, and any other index feeds the s counters.
        if (weaponIndex == 0)
        {
            playerMatchStatData.pKillCount++;
            playerMatchStatData.pHeadShotCount   += headShot ? 1 : 0;
        }
        else
        {
            playerMatchStatData.sKillCount++;
            playerMatchStatData.sHeadShotCount += headShot ? 1 : 0;
        }
        
    }
    
    public void AddPlayerAssit(int assitScore)
    {
        playerMatchStatData.assist++;
        playerMatchStatData.assistScore += assitScore;
    }
    
    public void AddPlayerDeath()
    {
        playerMatchStatData.deathCount++;
    }

    /// <summary>
    /// A cloud script that failed, or does not exist, reports its message through the failure method.
    /// </summary>
    private bool ScriptFailed(ExecuteCloudScriptResult result, Action<PlayFabError> failureMethod)
    {
        // A null Error means the script ran; the caller goes on to parse FunctionResult.
        if (result.Error == null)
            return false;

        failureMethod?.Invoke(new PlayFabError() { ErrorMessage = result.Error.Message });
        return true;
    }

    public void UpdatePlayerStatistics(Action<StatsUpdateData, PlayerMatchStatData> successMethod, Action<PlayFabError> failureMethod)
    {
        // For a guest, or with no record, it returns without calling either callback.
        if (playerMatchStatData == null || isGuestAccount)
            return;
        
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "UpdateMatchStatistics",
            FunctionParameter = new
            {
                StatisticData = JsonUtility.ToJson(playerMatchStatData),
                primaryInstanceId = Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(true).instanceID,
                secondaryInstanceId = Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(false).instanceID
            }
        };
        
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            if (ScriptFailed(result, failureMethod)) return;
            StatsUpdateData statsUpdate = JsonUtility.FromJson<StatsUpdateData>(result.FunctionResult.ToString());
            // The caller gets a deep copy taken before ClearStatData runs on the next line, so it
            // keeps the finished match's numbers.
            successMethod(statsUpdate, playerMatchStatData.DeepCopy());
           
            ClearStatData();
            // The server's statistics replace the local XP, kills and deaths through the same
            // parser used at load.
            HandleStatLoad(statsUpdate.Result.playerStatistics);
            Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(true).weaponXP = statsUpdate.Result.primaryWeaponXP;
            Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(false).weaponXP = statsUpdate.Result.secondaryWeaponXP;
            // The returned Balance is taken as the absolute Cash total; the event fires only if it
            // changed.
            updateCash(statsUpdate.Balance);
            AddMatchCrate(statsUpdate.Result.CrateType);
        }, 
            (error) =>
            {
                // HTTP code 0 means no response was received, so the connector handles it as a
                // lost connection instead of the caller.
                if(error.HttpCode == 0)
                    Singleton<NetworkConnector>.GetInstance().LostConnection();
                else
                    failureMethod?.Invoke(error);
            });
    }

    /// <summary>
    /// Puts the crate in the first empty slot; with every slot full, or with an empty crateType,
    /// nothing changes.
    /// </summary>
    private void AddMatchCrate(string crateType)
    {
        if (!string.IsNullOrEmpty(crateType))
        {
            for (int i = 0; i < matchCrates.Length; i++)
            {
                if (string.IsNullOrEmpty(matchCrates[i]))
                {
                    matchCrates[i] = crateType;
                    break;
                }
            }
        }
    }

    #endregion
    
    /// <summary>
    /// Clears only the currencies; stats, crates and the guest state are left as they are.
    /// </summary>
    public void Logout()
    {
        Gold = 0;
        Cash = 0;
    }
    
    public void SaveUserToPlayerPrefs(string username, string password)
    {
        PlayerPrefsUser playerPrefUser = new PlayerPrefsUser()
        {
            username = username,
            password = password
        };

        // Stored as JSON under the "PlayerPrefsUser" key, and playfabAccount is set to mark that
        // an account was saved.
        PlayerPrefs.SetString("PlayerPrefsUser", JsonUtility.ToJson(playerPrefUser));
        playfabAccount = true;
    }
    
    public void SetGraphicProfile(int index)
    {
        // Started before the range check, so an out-of-range index is still saved, at the end of
        // the frame, even though no profile is applied.
        StartCoroutine(GraphicProfile_Save(index));
        if (index >= allProfile.Count)
            return;

        GraphicProfile profile = allProfile[index];
        
        // Each pref is written before UpdateSettings is called, because UpdateSettings reads its
        // value back from PlayerPrefs.
        PlayerPrefs.SetInt("Resolution", profile.resolutionIndex);
        UpdateSettings("Resolution");

        PlayerPrefs.SetInt("TextureSampler", profile.TextureQuality);
        UpdateSettings("TextureSampler");

        PlayerPrefs.SetInt("Quality", profile.gameQuality);
        UpdateSettings("Quality");
    }

    IEnumerator GraphicProfile_Save(int index)
    {
        yield return new WaitForEndOfFrame();
        PlayerPrefs.SetInt("GraphicProfile", index) ;
    }

    public void UpdateSettings(string name)
    {
        if (name == "Resolution")
        {
            // The stored index must be valid for resolutionList, which SingletonAwake fills; the
            // game switches to full screen.
            Screen.SetResolution((int)resolutionList[PlayerPrefs.GetInt("Resolution")].x, (int)resolutionList[PlayerPrefs.GetInt("Resolution")].y, true);
        }
        if (name == "TextureSampler")
        {
            // Higher values skip more mipmap levels, so the value read here lowers texture
            // resolution.
            QualitySettings.masterTextureLimit = PlayerPrefs.GetInt("TextureSampler");
        }
        if (name == "Quality")
        {
            // The three arrays are indexed by quality level, so the stored level must lie between
            // 0 and 3; for example, level 2 gives 60 fps with vSyncCount 1.
            int[] myFrameRates = new int[] { 30, 30, 60, 60 };
            float[] myPhysicsframeRate = new float[] { 0.0333f, 0.0333f, 0.0333f, 0.0333f };
            int[] vSynCounts = new int[] { 2, 2, 1, 1 };
            // False leaves the expensive quality changes, such as anti-aliasing, unapplied until
            // later.
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality"), false);

            Application.targetFrameRate = myFrameRates[PlayerPrefs.GetInt("Quality")];
            QualitySettings.vSyncCount = vSynCounts[PlayerPrefs.GetInt("Quality")];
            Time.fixedDeltaTime = myPhysicsframeRate[PlayerPrefs.GetInt("Quality")];
        }
    }
    
    #region ADVERTISMENT CALLS
    public void ShowRewardedAd(Action success, Action failed = null, bool free = false)
    {
        // When no ad is ready, failed runs at once and nothing is shown.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = result =>
            {
                switch (result)
                {
                    case ShowResult.Finished:
                        Debug.Log("The ad was successfully shown.");
                        // Free ads are not counted, so they leave availableAd as it was.
                        if (!free)
                            adWatched++;

                        success?.Invoke();
                        break;
                    case ShowResult.Skipped:
                        Debug.Log("The ad was skipped before reaching the end.");
                        failed?.Invoke();
                        break;
                    case ShowResult.Failed:
                        Debug.LogError("The ad failed to be shown.");
                        failed?.Invoke();
                        break;
                }
            }
        };
        Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.LogError("The ad failed to be shown.");
            failed?.Invoke();
        }
    }

    /// <summary>
    /// Logs each ad outcome and calls no callback.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");

                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");

                break;
        }
    }
    #endregion

    #region MATCH_CRATES
    public void HandleMatchCrateData(LoadUserData.CrateUserData crateData)
    {
        for (int i = 0; i < matchCrates.Length; i++)
        {
            // Fills slots in order from the saved list and empties the slots past its end, so a
            // longer list is cut to the array length.
            matchCrates[i] = crateData.crates.Count > i ? crateData.crates[i] : string.Empty;
        }
    }

    public void OpenMatchCrate(int index, Action<LootBoxItem> successMethod, Action<PlayFabError> failureMethod)
    {
        // The index is not range-checked, so it must lie within matchCrates.
        var itemInstanceId = matchCrates[index];
        if (string.IsNullOrEmpty(itemInstanceId))
        {
            PlayFabError fabError = new PlayFabError();
            fabError.ErrorMessage = "ID is null";
            failureMethod?.Invoke(fabError);
            return;
        }

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "OpenMatchCrate",
            FunctionParameter = new
            {
                instanceId = itemInstanceId
            }
        };

        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            if (ScriptFailed(result, failureMethod)) return;
            LootBoxItem lootBoxItem = JsonUtility.FromJson<LootBoxItem>(result.FunctionResult.ToString());

            // Every non-None error type is reported to the caller as InsufficientFunds.
            if (lootBoxItem.Error != LootBoxItem.ErrorType.None)
            {
                Debug.Log(lootBoxItem.Error);
                PlayFabError fabError = new PlayFabError();
                fabError.Error = PlayFabErrorCode.InsufficientFunds;
                
                failureMethod?.Invoke(fabError);
            }
            else
            {
                // After the slot is emptied, the nested loops move each remaining crate into the
                // first empty slot before it, keeping their order: ["", "b", "", "d"] becomes
                // ["b", "d", "", ""].
                matchCrates[index] = string.Empty;
                for (int i = 0; i < matchCrates.Length; i++)
                {
                    for (int j = i; j < matchCrates.Length; j++)
                    {
                        if (matchCrates[i] == string.Empty && matchCrates[j] != string.Empty)
                        {
                            matchCrates[i] = matchCrates[j];
                            matchCrates[j] = string.Empty;
                        }
                    }
                }
                
                // The caller is called only after the slots are packed, so it sees the updated
                // array; Cash itself is not changed here.
                successMethod(lootBoxItem);

                // The balance holds the crate's cash, which each cash card adds as it flips.
                if (lootBoxItem.Balance.cash > 0)
                {
                    Debug.Log(Cash + " = new cash = " + lootBoxItem.Balance.cash);
                }
            }
        },
            (error) =>
            {
                if(error.HttpCode == 0)
                    Singleton<NetworkConnector>.GetInstance().LostConnection();
                else
                    failureMethod?.Invoke(error);
            });
    }
    #endregion

    #region PURCHASE_LOOTBOX
    
    /// <summary>
    /// The loot box enum name is sent as the crate type, so the enum names must match the names the
    /// cloud script expects.
    /// </summary>
    public void PurchaseLootBox(LootBox lootBox, Action<LootBoxItem> successMethod, Action<PlayFabError> failureMethod)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "PurchaseLootBox",
            FunctionParameter = new
            {
                ceratetype = lootBox.ToString(),
            }
        };
        
        Debug.Log(lootBox);
        
        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            if (ScriptFailed(result, failureMethod)) return;
            Debug.Log(result.FunctionResult);
            LootBoxItem lootBoxItem = JsonUtility.FromJson<LootBoxItem>(result.FunctionResult.ToString());
            if (lootBoxItem.Error != LootBoxItem.ErrorType.None)
            {
                Debug.Log(lootBoxItem.Error);
                PlayFabError fabError = new PlayFabError();
                fabError.Error = PlayFabErrorCode.InsufficientFunds;
                
                failureMethod?.Invoke(fabError);
            }
            else
            {
                Debug.Log("Old gold: " + Gold);
                // successMethod runs before Gold is updated below, so code inside it still sees
                // the old Gold.
                successMethod(lootBoxItem);

                if (lootBoxItem.Balance.cash > 0)
                {
                    Debug.Log(Cash + " = new cash = " + lootBoxItem.Balance.cash);
                }

                // A gold of zero is also applied, while a negative value leaves Gold untouched;
                // Cash is only logged.
                if (lootBoxItem.Balance.gold >= 0)
                {
                    Debug.Log(Gold + " = new gold = " + lootBoxItem.Balance.gold);
                    UpdateLocalCurrency("GO", lootBoxItem.Balance.gold);
                }
            }
        },
        (error) =>
        {
            if(error.HttpCode == 0)
                Singleton<NetworkConnector>.GetInstance().LostConnection();
            else
                failureMethod?.Invoke(error);
        });
    }
    #endregion
}

/// <summary>
/// A result shape with an error code, message, item instance and integer balance; ErrorType numbers
/// its first four values 0 to 3, and WrongParameter is set to 10.
/// </summary>
public class PurchaseObject
{
    public enum ErrorType
    {
        None,
        NotFound,
        InsufficientLevel,
        InsufficientFunds,
        WrongParameter = 10
    }

    public ErrorType Error;
    public string ErrorMessage;
    public ItemInstance Result;
    public int Balance;
}
