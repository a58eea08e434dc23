using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One button of a list (weapons, parts, part options, character sets): icon, name, lock with the
/// level that unlocks it, "new" badge, a highlight for the entry being looked at (Active) and a mark
/// for the one in use (Select). A click passes the button's id key back to its list, or its
/// position key when it has no id.
/// </summary>
public class IconButton : MonoBehaviour
{
    public int key;
    public string skey;

    [Space(5)]
    public Image icon;
    public TextMeshProUGUI iconName;
    public TextMeshProUGUI unlockLevelText;

    [Space(5)]
    public GameObject activeGO;
    public GameObject selectedGO;
    public GameObject lockGO;
    public GameObject newGO;

    private IListComponent listComponent;

    public void Initialize(IconButtonData data, IListComponent _listComponent)
    {
        listComponent = _listComponent;
        key = data.key;
        skey = data.sKey;

        icon.sprite = data.icon;
        iconName.text = data.text;
        unlockLevelText.text = data.unlockLevel > 0 ? data.unlockLevel.ToString() : string.Empty;
        newGO.SetActive(data.newComponent);

        Active(false);
        Select(data.selected);
        Lock(data.locked);

        // The list may hide its template before copying it, so the copy is shown here.
        gameObject.SetActive(true);
    }

    public void Click()
    {
        if (string.IsNullOrEmpty(skey))
        {
            listComponent.Click(key);
        }
        else
        {
            listComponent.Click(skey);
        }
    }

    public void Active(bool active)
    {
        activeGO.SetActive(active);
    }

    public void Select(bool selected)
    {
        selectedGO.SetActive(selected);
    }

    public void Lock(bool locked)
    {
        lockGO.SetActive(locked);
    }
}
