/*
 * Lists the part slots of one weapon as buttons, keyed by the part type's integer value, and opens
 * the part option panel for a slot when its button is clicked. InitializeList(page) must run first
 * to create the button list and dictionary and to wire the option panel. InitializeList(weapon)
 * then rebuilds the buttons, and ClearList removes them and hides the background images. Choices
 * made in the option panel reach the page through AddWeaponPart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponPartListComponent : MonoBehaviour, IListComponent {

    public GameObject buttonPrefab;
    public Transform parent;
    public WeaponPartOptionComponent partOption;
    public List<Image> bgImages; 

    private WeaponSelectionPage parentPage;
    private List<IconButton> allButtons;
    /// <summary>
    /// Maps each part type on the current weapon to its component, so a click key can be cast back
    /// to its type and looked up.
    /// </summary>
    private Dictionary<WeaponPartType, WeaponPartComponent> weaponPartDictionary;

    /// <summary>
    /// The option panel reads this for the weapon id, level and unlock state.
    /// </summary>
    public Weapon currentWeapon {get; private set;}

    public int currentIndex = -1;
    public void Click (string value) {
       
    }

	public void Click (int value) {
        for (int i = 0; i < allButtons.Count; i++) {
            allButtons[i].Active(allButtons[i].key == value);
        }
        // The page refreshes its parts and stats before the option panel is filled for the clicked
        // type.
        parentPage.InitializeParts();
        parentPage.UpdateWeaponStat();
        // The int key is the part type cast to int, so this lookup finds the slot the button was
        // built for.
        partOption.Show(weaponPartDictionary[(WeaponPartType)value]);
    }

    public void UnSelect () {
        for (int i = 0; i < allButtons.Count; i++) {
            allButtons[i].Active(false);
        }
    }

    public void AddWeaponPart (WeaponPartType partType, string key) {
        // Called by the option panel for each clicked choice; the page applies the change.
        parentPage.AddWeaponPart(partType, key, true);
    }

    public void InitializeList (WeaponSelectionPage _page) {
        allButtons = new List<IconButton>();
        parentPage = _page;
        weaponPartDictionary = new Dictionary<WeaponPartType, WeaponPartComponent>();
        partOption.Initialize(this, parentPage);
    }

    public void ClearList () {
        for (int i = 0; i < allButtons.Count; i++) {
            Destroy(allButtons[i].gameObject);
        }
        partOption.Close();
        weaponPartDictionary.Clear();
        allButtons.Clear();

        for (int i = 0; i < bgImages.Count; i++) {
            // Background images are shown only while a weapon's parts are listed.
            bgImages[i].enabled = false;
        }
    }

    public void InitializeList (Weapon weapon) {
        // Closing the option panel also deactivates every existing button through UnSelect before
        // the buttons are destroyed.
        partOption.Close();
        for (int i = 0; i < allButtons.Count; i++) {
            Destroy(allButtons[i].gameObject);
        }
        for (int i = 0; i < bgImages.Count; i++) {
            bgImages[i].enabled = true;
        }
        weaponPartDictionary.Clear();
        allButtons.Clear();
        for(int i = 0; i < weapon.weaponPartsComponents.Count; i ++) {
            WeaponPartType type = weapon.weaponPartsComponents[i].partType;
            IconButtonData data = new IconButtonData() {
                key = (int)weapon.weaponPartsComponents[i].partType,
                text = weapon.weaponPartsComponents[i].partType.ToString(),
                icon = Singleton<WeaponPartViewHolderManager>.GetInstance().GetPartViewIcon(type),
                locked = false
            };

            GameObject buttonGO = Instantiate(buttonPrefab);
            allButtons.Add(buttonGO.GetComponent<IconButton>());
            buttonGO.transform.SetParent(parent, false);
            buttonGO.GetComponent<IconButton>().Initialize(data, this);
            // Dictionary.Add throws on a duplicate key, so each part type may appear only once
            // among the weapon's components.
            weaponPartDictionary.Add(type, weapon.weaponPartsComponents[i]);
        }
        // Set only after all buttons are built.
        currentWeapon = weapon;
    }

    public void Update () {
        
    }
}
