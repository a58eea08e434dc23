/*
 * Holds game settings as named groups of string key/value pairs and copies the recognised ones
 * into per-mode numeric settings. LoadSettings keeps the passed list as gameSetting. For the
 * groups keyed "FFA_Data" and "TDM_Data" it parses each value as an integer and writes it into the
 * matching field of gameModeSettings. GenerateData serialises gameSetting back to JSON and logs it
 * for inspection.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class KeyValue
{
    public string key;
    public string value;
}

[Serializable]
public class GameSettingData
{
    public string Key;
    public List<KeyValue> allData;
}
 
[Serializable]
public class GameSettingsListData
{
    public List<GameSettingData> allGameSettings;
}

[Serializable]
public class BaseModeSettings
{
    public int Enabled;
    /// <summary>
    /// These defaults stay in force for any field whose key is absent from the loaded group.
    /// </summary>
    public int MaxPlayer = 10;
    public int MaxScore = 20;
    public int MatchLength = 600;
}

[Serializable]
public class GameModeSettings
{
    public BaseModeSettings teamDeathMatchSettings;
    public BaseModeSettings freeForAllMatchSettings;
}

/// <summary>
/// Game Settings
/// </summary>
public class GameSettingsManager : Singleton<GameSettingsManager>
{
    public GameSettingsListData gameSetting;
    
    [Space(5)]
    public GameModeSettings gameModeSettings;

    //generate a string of the setting.
    [Button("Generate SettingData")]
    private void GenerateData()
    {
        Debug.Log(JsonUtility.ToJson(gameSetting));
    }
    
    public void LoadSettings(GameSettingsListData _loadData)
    {
        gameSetting = _loadData;
        for (var i = 0; i < gameSetting.allGameSettings.Count; i++)
        {
            BaseModeSettings mode = null;
            // Group keys other than these two leave mode null, so the group is skipped. A null
            // BaseModeSettings in gameModeSettings also skips its group.
            if (gameSetting.allGameSettings[i].Key == "FFA_Data")
            {
                mode = gameModeSettings.freeForAllMatchSettings;
            }
            else if (gameSetting.allGameSettings[i].Key == "TDM_Data")
            {
                mode = gameModeSettings.teamDeathMatchSettings;
            }

            if (mode == null)
                continue;
            
            for (var c = 0; c < gameSetting.allGameSettings[i].allData.Count; c++)
            {
                // Every value is parsed before its key is checked, so even entries with
                // unrecognised keys must hold integer text, or Int32.Parse throws and stops the
                // load. Example: key "Max_Score" with value "30" in the "TDM_Data" group sets
                // teamDeathMatchSettings.MaxScore to 30.
                int number = Int32.Parse(gameSetting.allGameSettings[i].allData[c].value);
                switch (gameSetting.allGameSettings[i].allData[c].key)
                {
                    case "Max_Score":
                        mode.MaxScore = number;
                        break;
                    case "Match_Length":
                        mode.MatchLength = number;
                        break;
                    case "Max_Player":
                        mode.MaxPlayer = number;
                        break;
                    case "Enabled":
                        mode.Enabled = number;
                        break;
                }
            }
        }
    }
    
}
