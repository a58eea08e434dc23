using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FeedMessage
{
    public float m_Timer;       // Life timer of a message

    public string message;


    /// <summary>
    /// Index into GenericMessageFeed.icons, so it must be below icons.Count.
    /// </summary>
    public int feedType;

    public FeedMessage(float t_Timer, int _feedType)
    {
        this.m_Timer = t_Timer;
        this.feedType = _feedType;

    }
    public FeedMessage(string t_message, int _feedType, float t_Timer)
    {
        this.message = t_message;
        this.m_Timer = t_Timer;
        this.feedType = _feedType;
    }
}
public class GenericMessageFeed : MonoBehaviour
{
    public enum PlayerKillFeedType
    {
        Kill = 0,
        HeadShot = 1,
        Generic = 2
    }
    /// <summary>
    /// Newest first; the message at index i is drawn by feedWidgets[i], so feedWidgets needs at
    /// least maxMessage entries.
    /// </summary>
    public List<FeedMessage> feedMessages = new List<FeedMessage>();



    public List<PlayerKillFeedWidget> feedWidgets;

    public int maxMessage = 3;                              // How many messages to store in queue.
    public float killFeedTime = 5.0f;                       // Time to display a killfeed message.

    [Space(5)]
    public List<Sprite> icons;

    private bool rephresh;                                  // Rephresh messages.



    public void Update()
    {
        UpdateKillFeed();
    }

    // Update the killfeed with information about messages
    private void UpdateKillFeed()
    {
        for (int i = 0; i < feedMessages.Count; i++)
        {
            if (feedMessages[i].m_Timer > 0 || rephresh)
            {
                feedMessages[i].m_Timer -= Time.deltaTime;
                // Alpha is the seconds left, so a message stays opaque until its last second and
                // then fades; 0.4 s left gives alpha 0.4.
                feedWidgets[i].getCanvas().alpha = feedMessages[i].m_Timer;

                if (feedMessages[i].m_Timer > 0)
                {

                    // Text is rewritten only when a widget is hidden or after an insert, because
                    // an insert at 0 shifts every message down one widget.
                    if (!feedWidgets[i].GetGameObject().activeInHierarchy || rephresh)
                    {

                        feedWidgets[i].GetGameObject().SetActive(true);
                        feedWidgets[i].Display(feedMessages[i].message, icons[feedMessages[i].feedType]);

                    }
                }


                else
                {
                    if (feedWidgets[i].GetGameObject().activeInHierarchy)
                        feedWidgets[i].GetGameObject().SetActive(false);

                    // After RemoveAt the next message moves into index i and is skipped until the
                    // next frame.
                    feedMessages.RemoveAt(i);
                }

            }
        }

        // Cleared only after a full pass, so every widget redraws once.
        if (rephresh)
        {
            rephresh = false;
        }
    }



    // Add message to killfeed
    public void AddKillFeed(string message, PlayerKillFeedType feedType)
    {
        feedMessages.Insert(0, new FeedMessage(message, (int)feedType, killFeedTime));
        rephresh = true;

        // If there are too many messages destory the oldest message
        if (feedMessages.Count > maxMessage)
        {
            // The last widget is hidden before the oldest message is dropped; with maxMessage 3,
            // the fourth message goes.
            feedWidgets[maxMessage - 1].GetGameObject().SetActive(false);
            feedMessages.RemoveAt(feedMessages.Count - 1);
        }


    }

}
