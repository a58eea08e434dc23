using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The settings page: a label on the guest account panel, and the Logout and clearPlayerPrefs
    /// buttons.
    /// </summary>
    static partial void SettingsPageContent(SettingsPage page, Transform panel, MainMenuParts menu)
    {
        Build.Tmp(page.accountPanels[0].transform, "Label", "Guest account");
        Build.Button(panel, "Logout", page.Logout);
        Build.Button(panel, "clearPlayerPrefs", page.clearPlayerPrefs);
    }

    /// <summary>
    /// The home page's player details: the local player's texts and level bar (no motions: Show()
    /// does not replay them), and the leaderboard with its inactive row template (TMP children
    /// "Position", "Name", "Value").
    /// </summary>
    static partial void PlayerDetailsContent(UserDisplay userDisplay, StaticsticListComponent leaderboard, MainMenuParts menu)
    {
        UserDisplayTexts(userDisplay, userDisplay.transform, userDisplay.transform);

        GameObject row = Build.UI("Row", leaderboard.transform, false);
        Build.Tmp(row.transform, "Position");
        Build.Tmp(row.transform, "Name");
        Build.Tmp(row.transform, "Value");
        leaderboard.rowPrefab = row;
        leaderboard.content = Build.UI("Content", leaderboard.transform).transform;
    }

    /// <summary>
    /// The social page: the friend list (FriendComponent row template with its "Click" button, the
    /// online count, the no-friends note), the request list (FriendRequestComponent rows), the
    /// profile of the chosen player (its own UserDisplay, whose two motions replay on Show(User)),
    /// the search field and SearchUser, and the three action buttons in SocialPage's order.
    /// </summary>
    static partial void SocialPageContent(SocialPage page, Transform panel, MainMenuParts menu)
    {
        FriendListComponent friends = page.friendListComponent;
        friends.onlineText = Build.Tmp(friends.transform, "onlineText");
        friends.noFriendsGO = Build.Tmp(friends.transform, "No Friends", "No friends yet", false).gameObject;
        GameObject friendRow = Build.UI("FriendComponent", friends.transform, false);
        FriendComponent friend = Build.Add<FriendComponent>(friendRow, f =>
        {
            f.OnlineColor = Color.green;
            f.OfflineColor = Color.grey;
            f.selectedColor = Color.yellow;
            f.nonSelectedColor = Color.white;
            f.onlineGO = Build.Image(friendRow.transform, "Online").gameObject;
            f.offlineGO = Build.Image(friendRow.transform, "Offline").gameObject;
            f.displayNameText = Build.Tmp(friendRow.transform, "displayNameText");
            f.statusText = Build.Tmp(friendRow.transform, "statusText");
        });
        Build.Add<Image>(friendRow);
        Build.Button(friendRow.transform, "Click", friend.Click);
        friends.friendComponentPrefab = friendRow;
        friends.content = Build.UI("Content", friends.transform).transform;

        FriendRequestListComponent requests = page.friendRequestListComponent;
        requests.noRequestsGO = Build.Tmp(requests.transform, "No Requests", "No friend requests", false).gameObject;
        GameObject requestRow = Build.UI("FriendRequestComponent", requests.transform, false);
        FriendRequestComponent request = Build.Add<FriendRequestComponent>(requestRow, r =>
        {
            r.selectedColor = Color.yellow;
            r.nonSelectedColor = Color.white;
            r.displayNameText = Build.Tmp(requestRow.transform, "displayNameText");
            r.statusText = Build.Tmp(requestRow.transform, "statusText");
        });
        Build.Add<Image>(requestRow);
        Build.Button(requestRow.transform, "Click", request.Click);
        requests.friendRequestComponentPrefab = requestRow;
        requests.content = Build.UI("Content", requests.transform).transform;

        GameObject profile = Build.UI("User Display", panel);
        page.userDisplay = Build.Add<UserDisplay>(profile);
        GameObject details = Build.UI("Details", profile.transform);
        GameObject stats = Build.UI("Stats", profile.transform);
        page.userDisplay.allMotions = Build.List(Build.Add<EMOpenCloseMotion>(details), Build.Add<EMOpenCloseMotion>(stats));
        UserDisplayTexts(page.userDisplay, details.transform, stats.transform);

        page.searchInputField = Build.Field(panel, "searchInputField");
        Build.Button(panel, "SearchUser", page.SearchUser);
        Transform actions = Build.UI("Actions", panel).transform;
        page.buttons = Build.List(
            Build.Button(actions, "SendFriendRequest", page.SendFriendRequest, false).gameObject,
            Build.Button(actions, "AcceptFriendRequest", page.AcceptFriendRequest, false).gameObject,
            Build.Button(actions, "RemoveFriend", page.RemoveFriend, false).gameObject);
    }

    /// <summary>A UserDisplay's texts: name, level, id and the XP bar under details; the stats and
    /// ratios under stats.</summary>
    static void UserDisplayTexts(UserDisplay display, Transform details, Transform stats)
    {
        display.username_Text = Build.Tmp(details, "username_Text");
        display.userLevel_Text = Build.Tmp(details, "userLevel_Text");
        display.playfabID_Text = Build.Tmp(details, "playfabID_Text");
        display.xp_slider = Build.Image(details, "xp_slider");
        display.kills_Text = Build.Tmp(stats, "kills_Text");
        display.deaths_Text = Build.Tmp(stats, "deaths_Text");
        display.games_Text = Build.Tmp(stats, "games_Text");
        display.headShots_Text = Build.Tmp(stats, "headShots_Text");
        display.assits_Text = Build.Tmp(stats, "assits_Text");
        display.KD_Text = Build.Tmp(stats, "KD_Text");
        display.KM_Text = Build.Tmp(stats, "KM_Text");
        display.AM_Text = Build.Tmp(stats, "AM_Text");
    }
}
