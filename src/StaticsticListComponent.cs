using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PlayFab.ClientModels;

/// <summary>
/// The XP leaderboard around the player, one row per entry: rank, name and XP. The row prefab holds
/// TextMeshPro children named "Position", "Name" and "Value".
/// </summary>
public class StaticsticListComponent : MonoBehaviour
{
    public Transform content;
    public GameObject rowPrefab;

    private List<GameObject> allRows = new List<GameObject>();

    /// <summary>
    /// Shows the leaderboard loaded last at once, then asks for a fresh one and shows it when it
    /// arrives.
    /// </summary>
    public void DisplayLeaderBoard()
    {
        if (Singleton<UserManager>.GetInstance().playerLeaderboard != null)
        {
            ShowEntries(Singleton<UserManager>.GetInstance().playerLeaderboard);
        }

        Singleton<UserManager>.GetInstance().GetLeaderBoard((result) =>
        {
            Singleton<UserManager>.GetInstance().LoadLeaderBoard(result.Leaderboard);
            ShowEntries(result.Leaderboard);
        }, (error) =>
        {
            Debug.Log(error.ErrorMessage);
        });
    }

    void ShowEntries(List<PlayerLeaderboardEntry> leaderboard)
    {
        rowPrefab.SetActive(false);
        for (int i = 0; i < allRows.Count; i++)
        {
            Destroy(allRows[i]);
        }
        allRows.Clear();

        List<PlayerLeaderboardEntry> entries = new List<PlayerLeaderboardEntry>(leaderboard);
        entries.Sort(UserManager.GetSortPlayerByXP);

        for (int i = 0; i < entries.Count; i++)
        {
            GameObject row = Instantiate(rowPrefab);
            row.transform.SetParent(content, false);
            allRows.Add(row);

            // Positions count from 0.
            row.transform.Find("Position").GetComponent<TextMeshProUGUI>().text = (entries[i].Position + 1).ToString();
            row.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = string.IsNullOrEmpty(entries[i].DisplayName) ? entries[i].PlayFabId : entries[i].DisplayName;
            row.transform.Find("Value").GetComponent<TextMeshProUGUI>().text = entries[i].StatValue.ToString();
            row.SetActive(true);
        }
    }
}
