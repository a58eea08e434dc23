/*
 * Serializable result shapes: each top-level type carries an error code, an error message, a
 * result payload and a balance. The loot-box result reports balance as separate cash and gold
 * through BalanceData, while the stats update reports one integer. Error codes jump from 3 to 10,
 * so code reading them must not assume the values are contiguous.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LootBoxItem {
    public ErrorType Error;
    public string ErrorMessage;

    public List<LootItem> Result;
    public BalanceData Balance;

    public enum ErrorType {
        None = 0,
        NotFound = 1,
        InsufficientFunds = 2,
        InsufficientLevel = 3,
        WrongParameter = 10,
    }
}

[System.Serializable]
public class BalanceData
{
    public int cash;
    public int gold;
}

[System.Serializable]
public class StatsUpdateData {
    public ErrorType Error;
    public string ErrorMessage;

    public StatsResult Result;
    public int Balance;

    public enum ErrorType {
        None = 0,
        NotFound = 1,
        InsufficientFunds = 2,
        InsufficientLevel = 3,
        WrongParameter = 10,
    }
}

[System.Serializable]
public class StatsResult
{
    public PlayFab.ClientModels.GetPlayerStatisticsResult playerStatistics;
    public int primaryWeaponXP;
    public int secondaryWeaponXP; 
    
    public string CrateType;
}

[System.Serializable]
public class LootItem
{
    public string ID;
    public string ItemInstanceId;
    public int Amount;
}
