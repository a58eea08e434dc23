/*
 * Builds the friend request list from a list of users, one spawned component per request, and
 * passes a click on to the social page. InitializeList(SocialPage) has to run first, as it stores
 * the page and creates the component list that the other methods use. Each rebuild destroys the
 * old components, and each new one is given its position in the users list.
 */
using System.Collections.Generic;
using UnityEngine;
using RogueAgents.Social;

// Friend requests UI Component
// Spawns one FriendRequestComponent per request: the ones the player sent (pending) and the ones
// the player received (requested).
public class FriendRequestListComponent : MonoBehaviour, IListComponent
{
    public Transform content;
    public GameObject friendRequestComponentPrefab;
    public GameObject noRequestsGO;

    private List<FriendRequestComponent> allRequestComponents;
    private SocialPage parentPage;

    public void InitializeList(SocialPage _page)
    {
        parentPage = _page;
        allRequestComponents = new List<FriendRequestComponent>();
    }

    public void ClearList()
    {
        for (int i = 0; i < allRequestComponents.Count; i++)
        {
            Destroy(allRequestComponents[i].gameObject);
        }
        allRequestComponents.Clear();
    }

    public void InitializeList(List<User> allRequests)
    {
        ClearList();
        for (int i = 0; i < allRequests.Count; i++)
        {
            GameObject instance = Instantiate(friendRequestComponentPrefab);
            allRequestComponents.Add(instance.GetComponent<FriendRequestComponent>());
            instance.transform.SetParent(content, false);
            // The player is the sender of a pending request.
            allRequestComponents[i].Init(this, i, allRequests[i].username, allRequests[i].friendStateTag == FriendState.PENDING);
            allRequestComponents[i].Selected(false);
        }
        // The empty-state object shows only while the list has no requests.
        noRequestsGO.SetActive(allRequests.Count == 0);
    }

    public void Click(int value)
    {
        for (int i = 0; i < allRequestComponents.Count; i++)
        {
            allRequestComponents[i].Selected(allRequestComponents[i].key == value);
        }
        parentPage.SelectFriendRequest(value);
    }

    /// <summary>
    /// A string key does nothing; only int keys select a request.
    /// </summary>
    public void Click(string value) {}
}
