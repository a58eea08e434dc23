/*
 * Drives the battle menu page. Opening it resets the mode, moves the menu camera, rebuilds the
 * region dropdown from the inspector list of cloud regions, subscribes to network events and hides
 * the footer. Closing it unsubscribes the game and mode handlers and shows the footer again
 * shortly before the close wait ends. Picking the mode that is already current starts matchmaking,
 * and network game and cloud events are shown as blocking message boxes. The dropdown options and
 * the regions list share positions, so currentIndex indexes both; it is -1 until the dropdown is
 * first filled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System.Collections.Generic;
using PrivaRex;

public class BattlePage : Page {

    public GameObject footerObject;
    public ChoiceSelector modeSelector;
    /// <summary>
    /// OpenPanels activates exactly one entry of this list, chosen by its position.
    /// </summary>
    public List<GameObject> panels;
    
    [Space(5)]
    public List<CloudRegionCode> regions;

    [Space(2)]
    public Dropdown dropdown;
    

    /// <summary>
    /// Index of the last mode chosen. Choosing the same index a second time counts as confirmation.
    /// </summary>
    private int currentModeIndex = 0;
    private bool hasInitDropbox = false;
    /// <summary>
    /// -1 means the dropdown has not been filled yet, and cloud events are ignored in that state.
    /// </summary>
    private int currentIndex = -1;
    
    public override void Initialize () {
        base.Initialize();
        // The footer starts visible. Open hides it and close shows it again.
        footerObject.SetActive(true);
    }
    

    /// <summary>
    /// Subscribes to network events every time it opens, the cloud event once; close removes the
    /// game event but not the cloud event, so that handler stays attached until the page is
    /// destroyed.
    /// </summary>
    public override void Open (int index = 0) {
        // Example: right after Open, choosing mode 0 joins a match at once, while choosing mode 2
        // only records it until mode 2 is chosen again.
        currentModeIndex = 0;
        Singleton<CharacterMenuViewer>.GetInstance().SetCameraPosition(false);
        SetRegionDropdown();
        // Removing before adding leaves a single subscription, however many times the page
        // reopens.
        PhotonNetworkManager.cloudChangeEvent -= PhotonCloudChangeEvent;
        PhotonNetworkManager.cloudChangeEvent += PhotonCloudChangeEvent;
        // close removes this again, so each open adds one matching subscription.
        PhotonNetworkManager.gameChangeEvent += OnGameChange;
        OpenPanels(0);
        footerObject.SetActive(false);
       
        base.Open(index);
        Singleton<CharacterMenuViewer>.GetInstance().EnableScene(false);
        // Added here and removed in close, so the selector drives this page only while it is open.
        modeSelector.onChoiceChange += SelectMode;
        Singleton<SocialManager>.GetInstance().SetSynchState(false);
    }
    

    public override void close () {
        PhotonNetworkManager.gameChangeEvent -= OnGameChange;
        modeSelector.onChoiceChange -= SelectMode;
        // Scheduled 0.05 seconds before closeWaitTime elapses, so the footer is back just before
        // that wait ends.
        Invoke("EnableFooterObject", closeWaitTime - 0.05f);
        Singleton<SocialManager>.GetInstance().SetSynchState(true);
        base.close();
    }

    private void EnableFooterObject () {
        footerObject.SetActive(true);
    }

    public void OnDestroy() {
        // In C#, removing a delegate that is not subscribed has no effect, so this also works
        // after close has already removed the game handler.
        PhotonNetworkManager.cloudChangeEvent -= PhotonCloudChangeEvent;
        PhotonNetworkManager.gameChangeEvent -= OnGameChange;
    }

    /// <summary>
    /// Example: with mode 1 current, choosing 3 only records 3, and choosing 3 again calls
    /// GotoBattle.
    /// </summary>
    public void SelectMode (int modeIndex) {
        if (currentModeIndex == modeIndex) {
            GotoBattle();
        }  
        else {
            currentModeIndex = modeIndex;
        }
    }

    public void GotoBattle () {
        Singleton<PageManager>.GetInstance().OpenMessageBox("Initializing", true);
        // Joins with the selector's own Value. Progress then comes back as OnGameChange message
        // boxes.
        NetworkSingleton<PhotonNetworkManager>.GetInstance().JoinMatch(modeSelector.Value);
    }

    public void OnDropdownChange () {
        // Reselecting the current index requests no cloud change.
        if (currentIndex == dropdown.value) {
            return;
        }
        currentIndex = dropdown.value;
        // Progress for this change arrives through PhotonCloudChangeEvent, which names the region
        // from the currentIndex set just above.
        NetworkSingleton<PhotonNetworkManager>.GetInstance().ChangeServerCloud(regions[dropdown.value]);
    }

    /// <summary>
    /// Codes not listed here, and none, give an empty string, which appears as a blank dropdown
    /// option.
    /// </summary>
    private string regionToString (CloudRegionCode regionCode) {
        switch (regionCode) {
            case CloudRegionCode.eu: return "Europe";
            case CloudRegionCode.us: return "USA";
            case CloudRegionCode.asia: return "Asia";
            case CloudRegionCode.jp: return "Japan";
            case CloudRegionCode.au: return "Australia";
            case CloudRegionCode.usw: return "USA, West";
            case CloudRegionCode.sa: return "South America";
            case CloudRegionCode.cae: return "Canada";
            case CloudRegionCode.kr: return "South Korea";
            case CloudRegionCode.@in: return "India";
            case CloudRegionCode.ru: return "Russia";
            case CloudRegionCode.rue: return "Russia, East";
            case CloudRegionCode.none:
            default:
                break;
        }
        return string.Empty;
    }

    private void SetRegionDropdown () {
        if (dropdown.options.Count > 0) {
            dropdown.ClearOptions();
        }
        List<string> allString = new List<string>();
        // Stays 0 if the current cloud region is not in the list, so the first region is shown. If
        // a region appears twice, the last match wins.
        int currentValue = 0;
        for(int i = 0; i < regions.Count; i ++) {
            allString.Add(regionToString(regions[i]));
            if (regions[i] == PhotonNetwork.CloudRegion) {
                currentValue = i;
            }
        }

        dropdown.AddOptions(allString);
        // currentIndex is set before dropdown.value, so a change callback fired by the assignment
        // finds no difference in OnDropdownChange and requests no cloud switch.
        currentIndex = currentValue;
        dropdown.value = currentValue;
        dropdown.RefreshShownValue();
    }

    /// <summary>
    /// Each listed state opens a blocking box with progress text. Any other state leaves the
    /// current box as it is.
    /// </summary>
    private void OnGameChange (int evntIndex) {
        switch ((PhotonNetworkManager.CloudGameState)evntIndex) {
            case PhotonNetworkManager.CloudGameState.OnCreate:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Creating new match...", true);
                break;
            case PhotonNetworkManager.CloudGameState.OnSearching:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Searching for a match...", true);
                break;
            case PhotonNetworkManager.CloudGameState.OnJoinBegin:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Match found, Joining match...", true);
                break;
            case PhotonNetworkManager.CloudGameState.OnRandomJoinFail:
                Singleton<PageManager>.GetInstance().OpenMessageBox("No available match found...", true);
                break;
            default:
                break;
        }
    }

    private void PhotonCloudChangeEvent (int eventIndex) {
        // Before the dropdown is filled there is no region to name, so these events are skipped.
        if(currentIndex == -1) {
            return;
        }
        switch ((PhotonNetworkManager.CloudChangeState)eventIndex) {
            case PhotonNetworkManager.CloudChangeState.OnServerChangeStart:
                Singleton<PageManager>.GetInstance().OpenMessageBox("Changing server to: " + regionToString(regions[currentIndex]), true);
                break;
            case PhotonNetworkManager.CloudChangeState.OnServerChangeEnd:
                // Closes the box that was opened when the change started.
                Singleton<PageManager>.GetInstance().CloseMessageBox();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Example: index 1 with three panels activates only panels[1]. An index outside the list
    /// deactivates all of them.
    /// </summary>
    public void OpenPanels(int index) {
        for (int i = 0; i < panels.Count; i++) {
            panels[i].SetActive(i == index);
        }
    }

    private void UpdateRoomList () {

    }
}
