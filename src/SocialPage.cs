using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using RogueAgents.Social;

/// <summary>
/// Friends page: the friend list (by XP) and the friend requests from SocialManager, and the
/// profile of the player chosen in them or found by name. The one button shown fits that player:
/// 0 = send a friend request, 1 = accept the request, 2 = remove the friend or the request.
/// </summary>
public class SocialPage : Page
{
    public FriendListComponent friendListComponent;
    public FriendRequestListComponent friendRequestListComponent;
    public UserDisplay userDisplay;

    [Space(5)]
    public InputField searchInputField;
    public List<GameObject> buttons;

    private List<User> friends = new List<User>();
    private List<User> friendRequests = new List<User>();
    private User selectedUser;

    public override void Initialize()
    {
        base.Initialize();
        friendListComponent.InitializeList(this);
        friendRequestListComponent.InitializeList(this);
    }

    /// <summary>
    /// Shows the friends as SocialManager holds them (loaded at login and kept in sync by it).
    /// </summary>
    public override void Open(int index = 0)
    {
        base.Open(index);

        CharacterMenuViewer.GetInstance().SetCameraPosition();
        CharacterMenuViewer.GetInstance().EnableScene(false);

        UpdateLists();
    }

    /// <summary>
    /// Rebuilds both lists from SocialManager; the first friend is shown.
    /// </summary>
    void UpdateLists()
    {
        friends = SocialManager.GetInstance().allFriends.Values.ToList();
        friends.Sort(SocialManager.GetSortPlayerByXP);
        friendRequests = SocialManager.GetInstance().allFriendRequest.Values.Concat(SocialManager.GetInstance().allFriendPending.Values).ToList();

        friendListComponent.InitializeList(friends);
        friendRequestListComponent.InitializeList(friendRequests);

        if (friends.Count > 0)
        {
            SelectFriend(0);
        }
        else
        {
            ShowUser(null);
        }
    }

    public void SelectFriend(int index)
    {
        ShowUser(friends[index]);
    }

    public void SelectFriendRequest(int index)
    {
        ShowUser(friendRequests[index]);
    }

    void ShowUser(User user)
    {
        selectedUser = user;

        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetActive(false);
        }

        if (user == null)
        {
            userDisplay.gameObject.SetActive(false);
            return;
        }

        userDisplay.Show(user);

        switch (user.friendStateTag)
        {
            case FriendState.NOTFRIENDS:
                buttons[0].SetActive(true);
                break;
            case FriendState.REQUESTED:
                buttons[1].SetActive(true);
                buttons[2].SetActive(true);
                break;
            default:
                buttons[2].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Finds a player by username and shows the profile. Players already in the lists are shown
    /// with the reason no request can be sent.
    /// </summary>
    public void SearchUser()
    {
        string username = searchInputField.text;
        User user;

        try
        {
            user = SocialManager.GetInstance().GetUser(username, true);
        }
        catch (Exception e)
        {
            PageManager.GetInstance().OpenMessageBox(e.Message, false, true);
            return;
        }

        if (user != null)
        {
            ShowUser(user);
            return;
        }

        PageManager.GetInstance().OpenMessageBox("Searching for " + username, true, false);

        SocialManager.GetInstance().GetUserAccountInfo(username, (accountResult) =>
        {
            SocialManager.GetInstance().GetUserProfile(accountResult.AccountInfo.PlayFabId, (profileResult) =>
            {
                PageManager.GetInstance().CloseMessageBox();

                PlayerProfileModel profile = profileResult.PlayerProfile;
                if (profile.DisplayName == null)
                {
                    profile.DisplayName = username;
                }

                User found = SocialManager.GetInstance().ConverProfileToUSer(profile);
                SocialManager.GetInstance().allSearchedUsers[found.username] = found;
                ShowUser(found);
            }, ShowError);
        }, ShowError);
    }

    public void SendFriendRequest()
    {
        User user = selectedUser;
        PageManager.GetInstance().OpenMessageBox("Sending friend request to " + user.username, true, false);

        SocialManager.GetInstance().SendFriendRequest(user.playfabID, (result) =>
        {
            if (ScriptFailed(result))
            {
                return;
            }

            SocialManager.GetInstance().AddFriendToRequest(user);
            PageManager.GetInstance().CloseMessageBox();
            UpdateLists();
            ShowUser(user);
        }, ShowError);
    }

    public void AcceptFriendRequest()
    {
        User user = selectedUser;
        PageManager.GetInstance().OpenMessageBox("Accepting friend request from " + user.username, true, false);

        SocialManager.GetInstance().AcceptFriendRequest(user.playfabID, (result) =>
        {
            if (ScriptFailed(result))
            {
                return;
            }

            SocialManager.GetInstance().AddToFriendList(user);
            PageManager.GetInstance().CloseMessageBox();
            UpdateLists();
            ShowUser(user);
        }, ShowError);
    }

    public void RemoveFriend()
    {
        User user = selectedUser;
        PageManager.GetInstance().OpenMessageBox("Removing " + user.username, true, false);

        SocialManager.GetInstance().RemoveFriend(user.playfabID, (result) =>
        {
            if (ScriptFailed(result))
            {
                return;
            }

            SocialManager.GetInstance().RemoveFriendFromRequest(user);
            PageManager.GetInstance().CloseMessageBox();
            UpdateLists();
        }, ShowError);
    }

    /// <summary>
    /// A cloud script that fails answers with its error in the result; the error is shown.
    /// </summary>
    bool ScriptFailed(ExecuteCloudScriptResult result)
    {
        if (result.Error == null)
        {
            return false;
        }

        PageManager.GetInstance().OpenMessageBox(result.Error.Message, false, true);
        return true;
    }

    void ShowError(PlayFabError error)
    {
        PageManager.GetInstance().OpenMessageBox(error.ErrorMessage, false, true);
    }
}
