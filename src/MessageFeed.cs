using UnityEngine;
using System.Collections.Generic;
using Unbounded;

[System.Serializable]
public class KillFeedMessage
{
    public string m_Killer;         // Who made the kill
    public string m_HowKill;         // How kill was made
    public string m_Killed;         // Who died
    public Color m_killerColor;      // Who made the kill
    public Color m_KilledColor;      // Who died
    public float m_Timer;           // Life timer of a message
    public string message;

    bool isDone;
    public bool isMessage;

    /// <summary>
    /// Kill entry: two names, each with its own colour.
    /// </summary>
    public KillFeedMessage(string t_Killer, string t_Killed, Color t_killerColor, Color tkilledColor, float t_Timer)
    {
        this.m_Killer = t_Killer;
        this.m_Killed = t_Killed;
        this.m_killerColor = t_killerColor;
        this.m_KilledColor = tkilledColor;
        this.m_Timer = t_Timer;
        this.isMessage = false;
        this.isDone = false;

    }
    /// <summary>
    /// Join or leave entry; " : " is appended to the name and isMessage selects the one-colour
    /// display.
    /// </summary>
    public KillFeedMessage(string messanger, string t_message, Color t_color, float t_Timer)
    {
        this.m_Killer = messanger + " : ";
        this.message = t_message;
        this.m_killerColor = t_color;

        this.m_Timer = t_Timer;
        this.isMessage = true;
        this.isDone = false;

    }
}
public class MessageFeed : MonoBehaviour
{

    /// <summary>
    /// sameTeam is for the local player's side (or the local player in Free mode); oppositeTeam is
    /// for everyone else.
    /// </summary>
    public Color sameTeam, oppositeTeam;

    /// <summary>
    /// Index i of m_KillFeed is drawn by killFeedUI[i]; entries are appended in Start, so widgets
    /// already listed in the inspector come first.
    /// </summary>
    public List< MessageFeedWidget> killFeedUI;
    public Transform killFeedWidgetHolder;                        // Holder for storing Killfeed message widgets as children.
    public List<KillFeedMessage> m_KillFeed = new List<KillFeedMessage>();      // List of all killfeed meessages in queue.

    public int maxMessage = 2;                                      // How many messages to store in queue.
    public float killFeedTime = 10.0f;                              // Time to display a killfeed message.

    bool k_Rephresh;                                                // Rephresh messages.

    // Use this for initialization

    public void Start()
    {

        // Without a holder, the first child is taken to hold the widgets.
        if (killFeedWidgetHolder == null)
        {
            killFeedWidgetHolder = transform.GetChild(0);
        }

        // Every child widget starts hidden and is shown only when a message reaches its index.
        for (int i = 0; i < killFeedWidgetHolder.childCount; i++)
        {
            killFeedUI.Add(killFeedWidgetHolder.GetChild(i).GetComponent<MessageFeedWidget>());
            killFeedWidgetHolder.GetChild(i).gameObject.SetActive(false);
        }
        // Overrides the inspector value so the queue never outgrows the widgets.
        maxMessage = killFeedWidgetHolder.childCount;
    }


   

    /// <summary>
    /// Subscribing and unsubscribing with enable state keeps the static events from calling a
    /// disabled or destroyed feed.
    /// </summary>
    private void OnEnable()
    {
        MatchNetworkManager.OnKillFeed += OnKillFeed;
        MatchNetworkManager.OnJoinedMatch+= OnJoinMatch;
    }

    private void OnDisable()
    {
        MatchNetworkManager.OnKillFeed -= OnKillFeed;
        MatchNetworkManager.OnJoinedMatch -= OnJoinMatch;
    }


    /// <summary>
    /// In team modes the colour follows the team; in Free mode it depends only on whether nickname
    /// is the local player's.
    /// </summary>
    Color getColor(Team pTeam, string nickname = "")
    {
        //if its a free match team his not important our best scenario is check who is the local player (us)
        if (NetworkSingleton<MatchNetworkManager>.GetInstance().gameMode != RougeGameManager.GameMode.FreeForAll)
        {
            return NetworkSingleton<MatchNetworkManager>.GetInstance().OwnerPlayersTeam == pTeam ? sameTeam : oppositeTeam;
        }
        else
        {
            return PhotonNetwork.player.NickName == nickname ? sameTeam : oppositeTeam;
        }
 
    }

    // Update the killfeed.
    public void Update()
    {
        UpdateKillFeed();
    }

    // Update the killfeed with information about messages
    private void UpdateKillFeed()
    {
        for (int i = 0; i < m_KillFeed.Count; i++)
        {
            if (m_KillFeed[i].m_Timer > 0 || k_Rephresh)
            {
                m_KillFeed[i].m_Timer -= Time.deltaTime;
                // Alpha is the seconds left; e.g. 0.4 s left gives alpha 0.4.
                killFeedUI[i].getCanvas().alpha = m_KillFeed[i].m_Timer;

                if (m_KillFeed[i].m_Timer > 0)
                {

                    if (!killFeedUI[i].GetGameObject().activeInHierarchy || k_Rephresh)
                    {
                        killFeedUI[i].GetGameObject().SetActive(true);
                        // Join and leave entries always show the name in white and hide the weapon
                        // image.
                        if (m_KillFeed[i].isMessage)
                        {
                            killFeedUI[i].Display(m_KillFeed[i].m_Killer, m_KillFeed[i].message, Color.white);
                        }
                        else
                            killFeedUI[i].Display(m_KillFeed[i].m_Killer, m_KillFeed[i].m_Killed, m_KillFeed[i].m_killerColor, m_KillFeed[i].m_KilledColor);
                    }
                }
                else
                {
                    if (killFeedUI[i].GetGameObject().activeInHierarchy)
                        killFeedUI[i].GetGameObject().SetActive(false);

                    // The next entry moves into index i and is handled next frame.
                    m_KillFeed.RemoveAt(i);
                }
            }
            else
            {
                // Expired entries waiting for removal stay invisible.
                killFeedUI[i].getCanvas().alpha = 0;
            }
        }

        if (k_Rephresh)
        {
            k_Rephresh = false;
        }
    }

    public void OnJoinMatch(string pName, bool join)
    {
        m_KillFeed.Insert(0, new KillFeedMessage(pName, join ? "joined match" : "left match", Color.white, killFeedTime));
        k_Rephresh = true;

        if (m_KillFeed.Count > maxMessage)
        {
            // The last widget is hidden before the oldest entry is dropped.
            killFeedUI[maxMessage - 1].GetGameObject().SetActive(false);
            m_KillFeed.RemoveAt(m_KillFeed.Count - 1);
        }
    }

    public void OnKillFeed(string killerName, string deadPlayerName, Team killerTeam, int wep)
    {
        Team deadPlayerTeam = Team.Free;
        if (NetworkSingleton<MatchNetworkManager>.GetInstance().gameMode != RougeGameManager.GameMode.FreeForAll)
        {
            // Only Blue and Red are assumed: the victim is taken to be on the other team from the
            // killer.
            deadPlayerTeam = killerTeam == Team.Blue ? Team.Red : Team.Blue; //all we need to know here is who is in the different team ! 
        }
        // Newest first; k_Rephresh then redraws every widget with the shifted entries.
        m_KillFeed.Insert(0, new KillFeedMessage(killerName, deadPlayerName, getColor(killerTeam, killerName), getColor(deadPlayerTeam, deadPlayerName), killFeedTime));
        k_Rephresh = true;

        // If there are too many messages destory the oldest message
        if (m_KillFeed.Count > maxMessage)
        {
            killFeedUI[maxMessage - 1].GetGameObject().SetActive(false);
            m_KillFeed.RemoveAt(m_KillFeed.Count - 1);
        }
    }


}
