/*
 * One row of the friend-request list. Init shows the name and the request direction and stores the
 * row's key, Click sends that key to the owning FriendRequestListComponent, and Selected recolours
 * the row's Image.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FriendRequestComponent : MonoBehaviour {

    public Color selectedColor;
    public Color nonSelectedColor;
    
    [Space(5)]
    public TextMeshProUGUI statusText;
    public TextMeshProUGUI displayNameText;

    public int key;
    
    private FriendRequestListComponent listComponent;
    private Image image;

    public void Init(FriendRequestListComponent parentComponent, int _key, string displayName, bool sender)
    {
        displayNameText.text = displayName;
        statusText.text = sender ? "request pending..." : "requested";
        key = _key;
        listComponent = parentComponent;
        gameObject.SetActive(true);
    }

    public void Click()
    {
        listComponent.Click(key);
    }

    public void Selected(bool isSelected)
    {
        // The Image is looked up lazily here, because this class has no Start that caches it.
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
