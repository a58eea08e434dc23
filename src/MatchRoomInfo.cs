/*
 * Fills one room entry from a network RoomInfo: the name, the map and game mode from the room's
 * custom properties, the player count, and whether Join or Full is shown. The second GetInfo also
 * fills the friend name. JoinRoom joins by the name shown in RoomNameText.
 */
using UnityEngine;
using TMPro;
using PrivaRex;

public class MatchRoomInfo : MonoBehaviour
{
    public TextMeshProUGUI RoomNameText;

    public TextMeshProUGUI MapNameText;
    public TextMeshProUGUI PlayersText;

    public TextMeshProUGUI GameModeText;

    public TextMeshProUGUI FriendName;

    public GameObject JoinButton, FullText;

    RoomInfo cacheInfo;

    public void GetInfo(RoomInfo info)
    {
        cacheInfo = info;

        RoomNameText.text = info.Name;
        MapNameText.text = (string)info.CustomProperties["LevelName"];
        // The GameMode property is unboxed as a byte before the cast to the enum, so it must have
        // been stored as a byte.
        RougeGameManager.GameMode mode = (RougeGameManager.GameMode)(byte)info.CustomProperties["GameMode"];
        GameModeText.text = mode.ToString();
        PlayersText.text = info.PlayerCount + "/" + info.MaxPlayers;

        // A room is joinable only while it has a free slot: 3/4 shows JoinButton and 4/4 shows
        // FullText.
        bool state = info.PlayerCount < info.MaxPlayers ? true: false;

        JoinButton.SetActive(state);
        FullText.SetActive(!state);
    }

    public void GetInfo(RoomInfo info, string friendName)
    {
        cacheInfo = info;
        FriendName.text = friendName;
        RoomNameText.text = info.Name;
        MapNameText.text = (string)info.CustomProperties["LevelName"];
        RougeGameManager.GameMode mode = (RougeGameManager.GameMode)(byte)info.CustomProperties["GameMode"];
        GameModeText.text = mode.ToString();
        PlayersText.text = info.PlayerCount + "/" + info.MaxPlayers;

        bool state = info.PlayerCount < info.MaxPlayers ? true : false;

        JoinButton.SetActive(state);
        FullText.SetActive(!state);
    }

    public void JoinRoom()
    {
        NetworkSingleton<PhotonNetworkManager>.GetInstance().JoinMatch(RoomNameText.text);
    }
}
