/*
 * Shows the match clock, both scores and the goal score in the header. On match events, JoinMatch
 * starts the clock and writes the goal score once, and UpdateScoreBoard with content rereads both
 * scores from MatchNetworkManager. From then on Update redraws the clock every frame.
 */
using TMPro;
using UnityEngine;

public class MatchHeader : MonoBehaviour
{
    [Header("Components")]
    public TextMeshProUGUI minuteText;
    public TextMeshProUGUI secondsText;

    [Space(5)]
    public TextMeshProUGUI ownerScore;
    public TextMeshProUGUI otherScore;

    [Space(5)]
    public TextMeshProUGUI goalText;

    /// <summary>
    /// Set by JoinMatch; until then Update leaves the clock text as it is.
    /// </summary>
    private bool start;
    private bool started;

    private void Start()
    {
        // Subscribes once at Start; OnEnable subscribes again only after Start has run, so
        // re-enabling reconnects the handler.
        NetworkSingleton<MatchNetworkManager>.GetInstance().matchEvents += updateScore;
        started = true;
    }

    private void OnEnable()
    {
        if (started)
            NetworkSingleton<MatchNetworkManager>.GetInstance().matchEvents += updateScore;
    }

    private void OnDisable()
    {
        // Removing a handler that is not subscribed does nothing, so disabling before any
        // subscription does not throw.
        NetworkSingleton<MatchNetworkManager>.GetInstance().matchEvents -= updateScore;
    }

    public void Update()
    {
        if (start)
        {
            // If getGameTime returns whole seconds, 125 shows as 02 and 05; PadLeft only pads, so
            // 100 minutes or more shows three digits.
            minuteText.text = (NetworkSingleton<MatchNetworkManager>.GetInstance().getGameTime() / 60).ToString().PadLeft(2, '0');
            secondsText.text = (NetworkSingleton<MatchNetworkManager>.GetInstance().getGameTime() % 60).ToString().PadLeft(2, '0');
        }
    }


    private void updateScore(MatchNetworkManager.MatchEventCode matchEventCode, object[] content)
    {
        switch (matchEventCode)
        {
            case MatchNetworkManager.MatchEventCode.EnterGame:
                break;

            case MatchNetworkManager.MatchEventCode.Waiting:
                break;

            case MatchNetworkManager.MatchEventCode.JoinMatch:

                start = true;
                goalText.text = NetworkSingleton<MatchNetworkManager>.GetInstance().getGoalScore().ToString();
                break;

            case MatchNetworkManager.MatchEventCode.UpdateScoreBoard:

                // A scoreboard event without content leaves both score texts unchanged.
                if (content != null)
                {
                    ownerScore.text = NetworkSingleton<MatchNetworkManager>.GetInstance().getOwnerScore().ToString();
                    otherScore.text = NetworkSingleton<MatchNetworkManager>.GetInstance().getOtherScore().ToString();
                }
                break;

            case MatchNetworkManager.MatchEventCode.KillEvent:
                break;

            case MatchNetworkManager.MatchEventCode.GameOver:
                break;
        }
    }
}
