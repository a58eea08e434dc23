using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The battle page: a choice per game mode (its "Select" button chooses it; choosing the chosen
    /// one again starts matchmaking), the region dropdown wired to OnDropdownChange, and two panels
    /// (the modes and the room list) with an "OpenPanels" tab each, and the way back (PageManager.Back)
    /// to the page before, as the footer is hidden here.
    /// </summary>
    static partial void BattlePageContent(BattlePage page, Transform panel, MainMenuParts menu)
    {
        foreach (RougeGameManager.GameMode mode in System.Enum.GetValues(typeof(RougeGameManager.GameMode)))
        {
            int choice = (int)mode;
            Image highlight = Build.Image(page.modeSelector.transform, mode.ToString());
            page.modeSelector.allChoices.Add(highlight);
            Build.Button(highlight.transform, "Select", () => page.modeSelector.Select(choice));
        }

        page.regions = Build.List(CloudRegionCode.us, CloudRegionCode.eu, CloudRegionCode.asia, CloudRegionCode.jp, CloudRegionCode.au,
            CloudRegionCode.usw, CloudRegionCode.sa, CloudRegionCode.cae, CloudRegionCode.kr, CloudRegionCode.@in);
        page.dropdown.onValueChanged.AddListener(_ => page.OnDropdownChange());

        GameObject rooms = Build.UI("Room List", panel);
        page.panels = Build.List(page.modeSelector.gameObject, rooms);
        Build.Button(Build.UI("Quick Match", panel).transform, "OpenPanels", () => page.OpenPanels(0));
        Build.Button(Build.UI("Rooms", panel).transform, "OpenPanels", () => page.OpenPanels(1));
        RoomListContent(rooms);
        Build.Button(panel, "Back", () => PageManager.Instance.Back());
    }

    /// <summary>
    /// The room list: RoomList with its row prefab (a MatchRoomInfo row, whose children are also the
    /// views its recycled list collects), the panel its rows go under, the no-room text, and the
    /// buttons that fill the rows with all rooms (ServerList) or the friends' rooms.
    /// </summary>
    static void RoomListContent(GameObject rooms)
    {
        GameObject row = EngineLoop.BuildAsset(RoomRow);
        RoomList list = Build.Add<RoomList>(rooms, l =>
        {
            l.RoomInfoPrefab = row;
            l.Parameters.itemPrefab = row.GetComponent<RectTransform>();
            l.RoomListPanel = Build.UI("Content", rooms.transform).transform;
            l.NoRoomText = Build.Tmp(rooms.transform, "NoRoomText");
            l.noRoomTextInfo = "No matches found";
        });
        Build.Button(rooms.transform, "ServerList", list.ServerList);
        Build.Button(rooms.transform, "ServerList_friend", list.ServerList_friend);
    }

    /// <summary>A room row: name, map, players, mode, friend, the Join button and the full mark,
    /// each named as the recycled list's row collects it.</summary>
    static GameObject RoomRow()
    {
        GameObject row = Build.UI("MatchRoomInfo", null);
        MatchRoomInfo info = Build.Add<MatchRoomInfo>(row, r =>
        {
            r.RoomNameText = Build.Tmp(row.transform, "RoomNameText");
            r.MapNameText = Build.Tmp(row.transform, "MapNameText");
            r.PlayersText = Build.Tmp(row.transform, "PlayersText");
            r.GameModeText = Build.Tmp(row.transform, "GameModeText");
            r.FriendName = Build.Tmp(row.transform, "FriendName");
            r.FullText = Build.Tmp(row.transform, "FullText", "Full", false).gameObject;
        });
        info.JoinButton = Build.Button(row.transform, "JoinButton", info.JoinRoom).gameObject;
        return row;
    }
}
