/*
 * One row of the friends list. Init fills in the name and online status and stores the row's key,
 * Click reports that key to the owning FriendListComponent, and Selected recolours the row's
 * Image.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FriendComponent : MonoBehaviour
{
    public Color OnlineColor;
    public Color OfflineColor;

    [Space(2)]
    public Color selectedColor;
    public Color nonSelectedColor;

    [Space(5)]
    public GameObject onlineGO;
    public GameObject offlineGO;

    public TextMeshProUGUI statusText;
    public TextMeshProUGUI displayNameText;

    /// <summary>
    /// The row's index in the list that created it. Click sends it back, and FriendListComponent
    /// compares it to decide which row to highlight.
    /// </summary>
    public int key;

    private FriendListComponent listComponent;
    Image image;
    string roomName;
    // Use this for initialization
    void Start ()
    {
        image = GetComponent<Image>();
    }

    public void Init(FriendListComponent parentComponent, int _key, string displayName, bool online, string _roomName)
    {
        listComponent = parentComponent;

        roomName = _roomName;
        displayNameText.text = displayName;
        onlineGO.SetActive(online);
        offlineGO.SetActive(!online);
        statusText.text = online ? "(Online)" : "(Offline)";
        statusText.color = online ? OnlineColor : OfflineColor;
        key = _key;
        gameObject.SetActive(true);
    }

    public void Click()
    {
        listComponent.Click(key);
    }

    public void Selected(bool isSelected)
    {
        // FriendListComponent calls Selected right after Instantiate and Init, before Start has
        // run, so the Image may not be cached yet.
        if(!image)
        {
            image = GetComponent<Image>();
        }
        if(image)
        {
            image.color = isSelected ? selectedColor : nonSelectedColor;
        } 
    }

    
}
