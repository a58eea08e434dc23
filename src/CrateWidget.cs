/*
 * Shows one match-crate slot from the crate type string that UserManager stores at crateIndex.
 * WINNER shows crateGO with the parent MainPage's first icon, DEFAULT shows it with the second
 * icon, and anything else shows emptyGO. Clicking passes the index to MainPage.OpenMatchCrate, or
 * shows a message box when the slot is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchCrateType
{
    public const string WINNER = "WINNER";

    public const string DEFAULT = "DEFAULT";
}
public class CrateWidget : MonoBehaviour
{
    public GameObject emptyGO, crateGO;
    public Image crateImage;
    public string crateType;
    public int crateIndex;
    public MainPage parentPage;

    public bool isEmpty = true;

    /// <summary>
    /// Both objects are hidden first, so only the one picked below ends up active. crateIndex must
    /// be within matchCrates.
    /// </summary>
    public void Initialize(MainPage _page, int _crateIndex)
    {
        crateGO.SetActive(false);
        emptyGO.SetActive(false);
        parentPage = _page;
        crateIndex = _crateIndex;
        crateType = Singleton<UserManager>.GetInstance().matchCrates[crateIndex];
        switch (crateType)
        {
            case "":
                emptyGO.SetActive(true);
                isEmpty = true;
                break;
            case MatchCrateType.WINNER:
                crateGO.SetActive(true);
                crateImage.sprite = parentPage.lootBoxIcons[0];
                isEmpty = false;
                break;
            case MatchCrateType.DEFAULT:
                crateGO.SetActive(true);
                crateImage.sprite = parentPage.lootBoxIcons[1];
                isEmpty = false;
                break;
            // Any unrecognised type is treated like an empty slot, so isEmpty stops it from being
            // opened.
            default:
                emptyGO.SetActive(true);
                isEmpty = true;
                break;

        }
    }

    public void OpenCrate()
    {
        if (!isEmpty)
        {
            parentPage.OpenMatchCrate(crateIndex);
        }
        else
            Singleton<PageManager>.GetInstance().OpenMessageBox("Play matches to get more Match crates!", false, true);
    }
}
