/*
 * Fills a scroll content with one FriendComponent per friend, keyed by position, and highlights
 * the first row. The SocialPage overload of InitializeList must run first, because it creates the
 * list that ClearList and the User overload use. Clicks flow from a row back here and then on to
 * SocialPage.SelectFriend.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using RogueAgents.Social;

// Friends List UI Component
// UI friend list, spwans instances of FriendComponent
// FriendComponent is a UI component that will have each individual friend info.
public class FriendListComponent : MonoBehaviour, IListComponent
{
    public Transform content;
    public GameObject friendComponentPrefab;
    public GameObject noFriendsGO;

    [Space(5)]
    public TextMeshProUGUI onlineText;

    private List<FriendComponent> allFriendComponents;
    private SocialPage parentPage;

    public void InitializeList(SocialPage _page)
    {
        parentPage = _page;
        allFriendComponents = new List<FriendComponent>();
    }

    public void ClearList()
    {
        for(int i = 0 ; i < allFriendComponents.Count; i++)
        {
            Destroy(allFriendComponents[i].gameObject);
        }
        allFriendComponents.Clear();
    }
    
    public void InitializeList(List<User> allFriends)
    {
        ClearList();
        onlineText.text = SocialManager.GetInstance().onlineFriendsCount.ToString();
        if(allFriends.Count > 0)
        {
            for(int i = 0 ; i < allFriends.Count; i++)
            {
                GameObject instance = Instantiate(friendComponentPrefab);
                allFriendComponents.Add(instance.GetComponent<FriendComponent>());
                // With worldPositionStays set to false, the prefab keeps its local layout values
                // under the content parent instead of preserving its world position.
                instance.transform.SetParent(content,false);
                allFriendComponents[i].Init(this,i,allFriends[i].username, allFriends[i].IsOnline, allFriends[i].Room);
                allFriendComponents[i].Selected(false);
            }
            // Keys equal indices, so three friends get keys 0, 1 and 2, and key 0 starts
            // highlighted.
            allFriendComponents[0].Selected(true);
            noFriendsGO.SetActive(false);
        }
        else
        {
            noFriendsGO.SetActive(true);
        }
    }
    public void Click(int value)
    {
        for(int i = 0 ; i < allFriendComponents.Count; i++)
        {
            // A row is highlighted only if its key matches. Click(1) highlights the second row and
            // clears the rest before SocialPage is told.
            allFriendComponents[i].Selected(allFriendComponents[i].key == value);
        }
        parentPage.SelectFriend(value);
    }

    public void Click(string value) {}
}
