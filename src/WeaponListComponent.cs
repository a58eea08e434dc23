/*
 * Builds a column of weapon buttons for the primary or secondary slot from WeaponManager data and
 * marks the equipped weapon active. After a short delay it scrolls the list so the selected button
 * sits near the top. Clicks by int key or by string key highlight one button and pass the choice
 * to the owning WeaponSelectionPage, which InitializeList(page) must set before any click.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TMPro;
using UnityEngine.UI;

public class WeaponListComponent : MonoBehaviour, IListComponent {

	public GameObject buttonPrefab;
    public Transform parent;
    public List<IconButton> allButtons;
    /// <summary>
    /// Extra distance subtracted from the selected button's height when scrolling to it.
    /// </summary>
    public float selectionOffset = 100.0f;

    private WeaponSelectionPage parentPage;
    private RectTransform selectedTransform;

    private bool isPrimary;

    public void Click (int value) {
        for (int i = 0; i < allButtons.Count; i++) {
            // The button whose key matches becomes active and every other button is deactivated.
            allButtons[i].Active(allButtons[i].key == value);
        }
        parentPage.SelectWeapon(value, false);
    }

    public void Click (string value) {
        for (int i = 0; i < allButtons.Count; i++) {
            allButtons[i].Active(allButtons[i].skey == value);
        }
        parentPage.SelectWeapon(value, false);
    }

    public void InitializeList (WeaponSelectionPage _page) {
        parentPage = _page;
    }

    public void ClearList () {
        for(int i = 0; i < allButtons.Count; i ++) {
            Destroy(allButtons[i].gameObject);
        }
        allButtons.Clear();
    }

    public void InitializeList (bool primary, int selected) {
        buttonPrefab.SetActive(false);
        string selectedWeapon = Singleton<WeaponManager>.GetInstance().GetSelectedWeaponWepID(primary);
        isPrimary = primary;
        for (int i = 0; i < allButtons.Count; i++) {
            Destroy(allButtons[i].gameObject);
        }
        allButtons.Clear();
        List<IconButtonData> allData = Singleton<WeaponManager>.GetInstance().getWeaponInconButtonData(primary);
        for (int i = 0; i < allData.Count; i++) {
            GameObject buttonGO = Instantiate(buttonPrefab);
            allButtons.Add(buttonGO.GetComponent<IconButton>());
            buttonGO.transform.SetParent(parent, false);
            // Keys are reassigned as list positions, so an int click refers to button order, not
            // to any id held in the data.
            allData[i].key = i;
            buttonGO.GetComponent<IconButton>().Initialize(allData[i], this);
            // Active marks the equipped weapon by string key, while selectedTransform follows the
            // data's selected flag, so the two can refer to different buttons.
            buttonGO.GetComponent<IconButton>().Active(allData[i].sKey == selectedWeapon);

            if (allData[i].selected) {
                selectedTransform = buttonGO.GetComponent<RectTransform>();
            }
        }
        // The delay lets the layout place the new buttons before their positions are read.
        Invoke("testSet", 0.05f);
    }

    private void testSet () {
        // Example: a selected button at y = -450 with an offset of 100 moves the content to y =
        // 350, which pulls that button up near the top.
        parent.rectTransform().anchoredPosition = new Vector2(parent.rectTransform().anchoredPosition.x, -selectedTransform.anchoredPosition.y - selectionOffset);
        parent.rectTransform().ForceUpdateRectTransforms();
    }

    public void InitializeListSelection () {
        for (int i = 0; i < allButtons.Count; i++) {
            // Refreshes selection and lock state from WeaponManager for the slot recorded by the
            // last InitializeList(primary, selected).
            allButtons[i].Select(Singleton<WeaponManager>.GetInstance().isSelected(allButtons[i].skey, isPrimary));
            allButtons[i].Lock(Singleton<WeaponManager>.GetInstance().isLocked(allButtons[i].skey, isPrimary));
        }
    }
}
