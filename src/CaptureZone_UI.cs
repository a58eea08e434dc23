/*
 * Shows how much of each capture point is owned as a fill bar. Match events from
 * MatchNetworkManager drive it: JoinMatch sets start, and each UpdateScoreBoard copies ownership
 * and owner colour from CapturePoint_Mode into the four CapturePointComponent targets. Update then
 * eases every bar toward its target each frame. The InZone event shows or hides the extra main bar
 * and points it at a location. InitializeHandler must run before the object is first enabled,
 * because OnEnable reads capturePointMode.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Holds one bar's state: location selects which CapturePointData feeds it, and ownerShip is the
/// target value that Update eases fillImage.fillAmount toward.
/// </summary>
[System.Serializable]
public class CapturePointComponent
{
    public CapturePoint_Mode.CapturePointLocation location;
    public GameObject gameObject;
    public TextMeshProUGUI captureName;
    public Image fillImage;
    public float ownerShip;
}

public class CapturePointUIHandler : Singleton<CapturePointUIHandler>, ModeDependent
{
    public CapturePoint_Mode capturePointMode;
    public CapturePointComponent capturePointA;
    public CapturePointComponent capturePointB;
    public CapturePointComponent capturePointC;
    public CapturePointComponent mainCapturePoint;
    public bool mainPointOpen;
    /// <summary>
    /// Stays false until the JoinMatch event, so no bar animates before the match starts.
    /// </summary>
    private bool start;
    private void Start()
    {
    }

    public void InitializeHandler(CapturePoint_Mode capturePoint_Mode)
    {
        capturePointMode = capturePoint_Mode;
        // Activating the object runs OnEnable, which subscribes both handlers; the lines after this
        // remove each before adding it, so each stays subscribed once.
        gameObject.SetActive(true);        

        capturePointMode.InZone -= OnEnterZone;
        capturePointMode.InZone += OnEnterZone;
        NetworkSingleton<MatchNetworkManager>.GetInstance().matchEvents -= GetMatchEvent;
        NetworkSingleton<MatchNetworkManager>.GetInstance().matchEvents += GetMatchEvent;
    }

    private void OnEnable()
    {
        NetworkSingleton<MatchNetworkManager>.GetInstance().matchEvents += GetMatchEvent;
        capturePointMode.InZone += OnEnterZone;
    }

    private void OnDisable()
    {
        NetworkSingleton<MatchNetworkManager>.GetInstance().matchEvents -= GetMatchEvent;
        capturePointMode.InZone -= OnEnterZone;
    }

    private void Update()
    {
        if (start)
        {
            HandleCapturePointHeader(capturePointA);
            HandleCapturePointHeader(capturePointB);
            HandleCapturePointHeader(capturePointC);

            if (mainPointOpen)
                HandleCapturePointHeader(mainCapturePoint);
        }
    }

    /// <summary>
    /// Location 0 hides the main bar and stops its easing. Any other value is cast to a location,
    /// labelled with the enum name and filled at once, so the bar does not animate from the
    /// previous zone's value.
    /// </summary>
    private void OnEnterZone(int location)
    {
        if (location == 0)
        {
            mainPointOpen = false;
            mainCapturePoint.gameObject.SetActive(false);
        }
        else
        {
            mainPointOpen = true;
            mainCapturePoint.location = (CapturePoint_Mode.CapturePointLocation)location;
            mainCapturePoint.captureName.text = ((CapturePoint_Mode.CapturePointLocation)location).ToString();
            mainCapturePoint.ownerShip = capturePointMode.getCapturePointData((CapturePoint_Mode.CapturePointLocation)location).ownerShipPercent;
            mainCapturePoint.fillImage.fillAmount = mainCapturePoint.ownerShip;
            mainCapturePoint.gameObject.SetActive(true);
        }        
    }

    /// <summary>
    /// With t = deltaTime * 10, t is about 0.17 at 60 frames per second, so a bar going from 0 to 1
    /// reads about 0.17 after one frame. Mathf.Lerp clamps t, so frames of 0.1 seconds or longer
    /// jump straight to the target.
    /// </summary>
    private void HandleCapturePointHeader(CapturePointComponent capturePointComponent)
    {
        capturePointComponent.fillImage.fillAmount = Mathf.Lerp(capturePointComponent.fillImage.fillAmount, capturePointComponent.ownerShip, Time.deltaTime * 10);
    }

    private void GetOwnerShip(CapturePointComponent capturePointComponent)
    {
        CapturePointData capturePointData = capturePointMode.getCapturePointData(capturePointComponent.location);

        // Missing data leaves the bar's previous target and colour in place.
        if (capturePointData == null)
            return;

        capturePointComponent.ownerShip = capturePointData.ownerShipPercent;
        capturePointComponent.fillImage.color = capturePointMode.getColor(capturePointData.owner);
    }

    public void Initialize()
    {
        gameObject.SetActive(true);
    }

    public void DestroyMode()
    {
        Destroy(gameObject);
    }

    private void GetMatchEvent(MatchNetworkManager.MatchEventCode matchEventCode, object[] content)
    {
        switch (matchEventCode)
        {
            case MatchNetworkManager.MatchEventCode.EnterGame:
                break;

            case MatchNetworkManager.MatchEventCode.Waiting:
                break;

            case MatchNetworkManager.MatchEventCode.JoinMatch:

                start = true;
                break;

            case MatchNetworkManager.MatchEventCode.UpdateScoreBoard:

                GetOwnerShip(capturePointA);
                GetOwnerShip(capturePointB);
                GetOwnerShip(capturePointC);
                // The main bar is updated even while hidden, using whichever location it last
                // held.
                GetOwnerShip(mainCapturePoint);
                break;

            case MatchNetworkManager.MatchEventCode.KillEvent:
                break;

            case MatchNetworkManager.MatchEventCode.GameOver:
                break;
        }
    }
}
