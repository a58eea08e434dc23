/*
 * Keeps global and team chat histories and shows the selected one in a fixed set of message
 * widgets. Chat arrives through static MatchNetworkManager events subscribed from Start to
 * OnDestroy. Each list keeps the newest message first and is trimmed to maxMessage. Redraws happen
 * only while the page is active, so Open catches up by switching to tab 0. While open, the page
 * also listens for the local death event and opens the killed page.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Chat_GamePage : Page
{
    public Color sameTeamColor;
    public Color DefaultColor;
    public Color userColor;

    [System.Serializable]
    public class ChatFeed
    {
        public string username;
        public string message;
        public bool sameTeam;
        public bool localPlayer;

        public ChatFeed(string playerName, string _message, bool _sameTeam, bool _localPlayer)
        {
            username = playerName;
            message = _message;
            sameTeam = _sameTeam;
            localPlayer = _localPlayer;
        }
    }

    [Space(5)]
    public int maxMessage = 11;

    [Space(5)]
    public InputField inputField;
    public GameObject noMessagesGo;
    public Transform chatFeedHolder;

    [SerializeField]
    private List<MessageFeedWidget> messageFeedWidgets;

    public List<ChatFeed> globalChatFeeds;
    public List<ChatFeed> teamChatFeeds;
    /// <summary>
    /// 0 selects the global list and any other value the team list.
    /// </summary>
    private int currentTab;

    [Space(5)]
    public Tab[] tabs = new Tab[2];

    [Space(2)]
    public Color tabColor;

    [System.Serializable]
    public class Tab
    {
        public Image mainIcon;
        public Image arrowIcon;
        public TextMeshProUGUI textMesh;
    }

    private void Start()
    {
        MatchNetworkManager.OnGlobalChat += AddGlobalChat;
        MatchNetworkManager.OnTeamChat += AddTeamChat;
    }

    private void OnDestroy()
    {
        MatchNetworkManager.OnGlobalChat -= AddGlobalChat;
        MatchNetworkManager.OnTeamChat -= AddTeamChat;
        MatchNetworkManager.OnPlayerDead -= OnPlayerDead;
    }

    public override void Initialize()
    {
        globalChatFeeds = new List<ChatFeed>();
        teamChatFeeds = new List<ChatFeed>();

        messageFeedWidgets = new List<MessageFeedWidget>();
        // Only children that carry a MessageFeedWidget are kept, in child order, which is the
        // order messages are written into.
        for (int i = 0; i < chatFeedHolder.childCount; i++)
        {
            MessageFeedWidget messageFeedWidget = chatFeedHolder.GetChild(i).GetComponent<MessageFeedWidget>();
            if (messageFeedWidget)
            {
                messageFeedWidgets.Add(messageFeedWidget);
            }
        }
    }

    private void GetMode()
    {
        //In FFA mode the team tab is hidden
        if (NetworkSingleton<MatchNetworkManager>.GetInstance().gameMode == RougeGameManager.GameMode.FreeForAll)
        {
            // The team tab is hidden through its icon's parent object.
            tabs[1].mainIcon.transform.parent.gameObject.SetActive(false);
        }
    }

    public override void Open(int index = -1)
    {
        GetMode();

        ChangeTab(0);
        // Subscribed on each Open and removed in close and OnDestroy, so a death opens the killed
        // page only while this page is open.
        MatchNetworkManager.OnPlayerDead += OnPlayerDead;
        base.Open(index);
    }

    public override void close()
    {
        base.close();
        MatchNetworkManager.OnPlayerDead -= OnPlayerDead;
    }

    public void AddGlobalChat(string playerName, string message, bool sameTeam, bool localPlayer)
    {
        // The newest message goes to index 0, and the oldest drops off the end once the count
        // passes maxMessage.
        globalChatFeeds.Insert(0, new ChatFeed(playerName, message, sameTeam, localPlayer));

        if (globalChatFeeds.Count > maxMessage)
            globalChatFeeds.RemoveAt(globalChatFeeds.Count - 1);

        if (isActive)
            UpdateChatFeed();
    }

    public void AddTeamChat(string playerName, string message, bool sameTeam, bool localPlayer)
    {
        teamChatFeeds.Insert(0, new ChatFeed(playerName, message, sameTeam, localPlayer));

        if (teamChatFeeds.Count > maxMessage)
            teamChatFeeds.RemoveAt(teamChatFeeds.Count - 1);

        if (isActive)
            UpdateChatFeed();
    }

    /// <summary>
    /// The local player's colour takes precedence over the team colour.
    /// </summary>
    private Color getColor(bool sameTeam = true, bool owner = true)
    {
        if (owner)
            return userColor;

        return sameTeam ? sameTeamColor : DefaultColor;
    }

    private void UpdateChatFeed()
    {
        List<ChatFeed> chatFeeds = currentTab == 0 ? globalChatFeeds : teamChatFeeds;
        if (chatFeeds.Count > 0)
        {
            int k = 0;

            // Walking the list backwards writes the oldest message to widget 0; after A, B and C
            // arrive the list is C, B, A, and widgets 0, 1 and 2 show A, B and C.
            for (int i = chatFeeds.Count - 1; i > -1; i--)
            {
                messageFeedWidgets[k].gameObject.SetActive(true);
                messageFeedWidgets[k].Display(chatFeeds[i].username, chatFeeds[i].message, getColor(chatFeeds[i].sameTeam, chatFeeds[i].localPlayer));
                k += 1;
            }

            // Widgets beyond the message count are hidden, so entries from a longer list, such as
            // the other tab, do not stay on screen.
            if (messageFeedWidgets.Count > k)
            {
                for (int i = k; i < messageFeedWidgets.Count; i++)
                {
                    messageFeedWidgets[i].gameObject.SetActive(false);
                }
            }

            noMessagesGo.SetActive(false);
        }
        else
        {
            for (int i = 0; i < messageFeedWidgets.Count; i++)
            {
                messageFeedWidgets[i].gameObject.SetActive(false);
            }
            noMessagesGo.SetActive(true);
        }
    }

    private void OnPlayerDead(int killer)
    {
        InGamePageManager inGamePageManager = Singleton<PageManager>.GetInstance() as InGamePageManager;
        // The page manager must be an InGamePageManager; otherwise the as cast yields null and
        // OpenPage throws.
        inGamePageManager.OpenPage(InGamePageManager.Pages.KilledPage, killer);
    }

    public void SendChat()
    {
        if (string.IsNullOrEmpty(inputField.text) || inputField.text == string.Empty)
            return;

        // The second argument is true while the global tab is shown; the field is cleared after
        // sending.
        NetworkSingleton<MatchNetworkManager>.GetInstance().sendChat(inputField.text, currentTab == 0);
        inputField.text = string.Empty;

        UpdateChatFeed();
    }

    public void ChangeTab(int index)
    {
        currentTab = index;
        // teamTab is true for tab 1, which UpdateChatFeed treats as the team
        // list; it only picks the highlight colour.
        bool teamTab = index == 1;
        tabs[0].arrowIcon.color = !teamTab ? sameTeamColor : tabColor;
        tabs[0].mainIcon.color = !teamTab ? sameTeamColor : tabColor;
        tabs[0].textMesh.color = !teamTab ? sameTeamColor : tabColor;

        tabs[1].arrowIcon.color = teamTab ? sameTeamColor : tabColor;
        tabs[1].mainIcon.color = teamTab ? sameTeamColor : tabColor;
        tabs[1].textMesh.color = teamTab ? sameTeamColor : tabColor;

        UpdateChatFeed();
    }

    public void ClosePage()
    {
        InGamePageManager inGamePageManager = Singleton<PageManager>.GetInstance() as InGamePageManager;
        inGamePageManager.OpenPage(InGamePageManager.Pages.MainPage);
    }
}
