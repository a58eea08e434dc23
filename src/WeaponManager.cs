/*
 * Holds the primary and secondary weapon tables loaded from JSON resources and serves them to the
 * rest of the game: lookups by index, name or ID, selection, experience, locking and part state.
 * Awake loads both tables and indexes every weapon by ID in allWeapon, so later lookups by ID and
 * inventory updates reach the same Weapon objects the lists hold. Purchases and remote part
 * selection go through PlayFab cloud scripts and report back through callbacks. The Tools region
 * is an editor workflow that reloads the tables, edits them, writes them back to the configured
 * file paths and empties the lists again. The user-save and catalog regions fill in ownership,
 * selection and prices after login.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using PlayFab.ClientModels;
using PlayFab;
using System.IO;
using Sirenix.Serialization;
using System;
using System.Linq;
using Unbounded;

public class WeaponManager : Singleton<WeaponManager>
{

    /// <summary>
    /// Receives the selected weapon's ID and which slot it came from; SelectWeapon raises it after
    /// requesting the save.
    /// </summary>
    public delegate void WeaponUpdate(string weaponName, bool isPrimary);
    public event WeaponUpdate onWeaponSelect;

    /// <summary>
    /// SaveTable and CreateWeaponTitleData overwrite the files at these paths; LoadTable does not
    /// read them but loads the Resources assets instead.
    /// </summary>
    [FilePath]
    public string primaryWeaponPath;
    [FilePath]
    public string secondaryWeaponPath;
    [FilePath]
    public string weaponTitleDataPath;

    /// <summary>
    /// Two primary-list positions that Swap exchanges.
    /// </summary>
    [InlineProperty]
    public int first;
    [InlineProperty]
    public int second;

    /// <summary>
    /// LoadTable and ArrangeWeapon replace this list object, and ClearTable empties it in place, so
    /// references taken earlier may point at an old or empty list.
    /// </summary>
    [Space(5)]
    [ListDrawerSettings(NumberOfItemsPerPage = 5)]
    public WeaponList primaryWeapons;

    [ListDrawerSettings(NumberOfItemsPerPage = 5)]
    public WeaponList secondaryWeapons;

    /// <summary>
    /// Stores the selected position in each slot, not an ID, so reordering or deleting entries
    /// changes which weapon counts as selected.
    /// </summary>
    public WeaponIndexSelection weaponIndexSelection;



    /// <summary>
    /// Keyed by weaponID across both lists and filled only in SingletonAwake, so it holds the
    /// Weapon objects present at that moment; changes made through it show in the lists until
    /// LoadTable replaces them.
    /// </summary>
    private Dictionary<string,Weapon> allWeapon;

    private List<string> cachedPrimaryDisabledIndexes;
    private List<string>cachedSecondaryDisabledIndexes;

    /// <summary>
    /// Per-slot lists of weapon IDs; a weapon whose ID is missing from its slot's list is flagged
    /// as new in the icon button data.
    /// </summary>
    [SerializeField]
    private WeaponLocalListSaveData weaponLocalListSaveData;

    protected override void SingletonAwake()
    {
        allWeapon = new Dictionary<string, Weapon>();
        LoadTable();
        // Dictionary.Add throws on a repeated key, so a weaponID must be unique across the primary
        // and secondary tables together, not just within one.
        for (int i = 0; i < primaryWeapons.weapons.Count; i++)
        {
            allWeapon.Add(primaryWeapons.weapons[i].weaponID, primaryWeapons.weapons[i]);
        }
        for (int i = 0; i < secondaryWeapons.weapons.Count; i++)
        {
            allWeapon.Add(secondaryWeapons.weapons[i].weaponID, secondaryWeapons.weapons[i]);
        }
    }

    /// <summary>
    /// Returns true as soon as the request is sent; the outcome arrives later through
    /// methodWhenDone or errorMethod, both invoked without a null check. errorMethod's flag is true
    /// for transport failures or a missing result, and false for an error code reported by the
    /// script itself.
    /// </summary>
    public bool UnlockWeapon(int index, Action methodWhenDone, Action<int, bool> errorMethod, bool primary = true, string purchaseType = "CA")
    {
        int cost = 0;
        string weaponID = string.Empty;
        Weapon wep = null;
        if (primary)
        {
            wep = primaryWeapons.weapons[index];
            cost = wep.cost;
            weaponID = wep.weaponID;
        }
        else
        {
            wep = secondaryWeapons.weapons[index];
            cost = wep.cost;
            weaponID = wep.weaponID;
        }

        if(purchaseType == "GO")
        {
            cost = VirtualCurrency.CashToGold(cost);
        }

        // The script reports its own error code inside FunctionResult, so a call that reaches the
        // success callback can still be a failed purchase.
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "PurchaseItem",
            FunctionParameter = new { weaponType = "Weapon", itemId = wep.weaponID, currency = purchaseType }
        };

        PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
        {
            // No result object means the script failed or does not exist, reported as UnlockPart does.
            if (result.FunctionResult == null)
            {
                errorMethod((int)PlayFabErrorCode.Unknown, true);
                return;
            }
            PurchaseObject obj = JsonUtility.FromJson<PurchaseObject>(result.FunctionResult.ToString());
            if ((int)obj.Error != 0)
            {
                Debug.Log($"{obj.Error} {wep.weaponID}");
                errorMethod((int)obj.Error, false);
            }
            else
            {
                // Stores the granted instance ID on the weapon; UnlockPart and SelectPart later
                // send it as instanceId.
                wep.instanceID = obj.Result.ItemInstanceId;
                UserManager.GetInstance().UpdateLocalCurrency(purchaseType, obj.Balance);
                Debug.Log($"{obj.Result.ItemId} WAS BOUGHT");
                methodWhenDone();
            }
        }, (error) =>
        {
            Debug.Log(error.Error);
            errorMethod((int)error.Error, true);
        });
        return true;
    }

    public void SelectWeapon(int index,bool primary = true)
    {
        if (primary)
        {
            weaponIndexSelection.selectedPrimaryWeaponIndex = index;
        }
        else
        {
            weaponIndexSelection.selectedSecondaryWeaponIndex = index;
        }

        // For guests the instance ID is built locally from the weapon ID, for example "ak" becomes
        // "Guest-ak".
        if (RougeGameManager.isGuest)
        {
            GetWeapon(index, primary).instanceID = "Guest-" + GetWeapon(index, primary).weaponID;
        }

        // Requests a save of only the slot that changed, with normal priority; the event fires
        // after it.
        RougeGameManager.GetInstance().Save(primary ? UserDataType.PrimaryWeapon : UserDataType.SecondaryWeapon, RougeGameManager.SaveType.Normal);

        if (onWeaponSelect != null)
        {
            onWeaponSelect(GetWeapon(index, primary).weaponID, primary);
        }
    }

    /// <summary>
    /// Adds experience to a weapon by position and requests an urgent save of that slot.
    /// </summary>
    public void AddWeaponXP(int index, int amount, bool primary = true)
    {
        if (primary)
        {
            primaryWeapons.weapons[index].weaponXP += amount;
        }
        else
        {
            secondaryWeapons.weapons[index].weaponXP += amount;
        }

        RougeGameManager.GetInstance().Save(primary ? UserDataType.PrimaryWeapon : UserDataType.SecondaryWeapon, RougeGameManager.SaveType.Urgent);
    }

    /// <summary>
    /// Adds experience to the slot's currently selected weapon and, unlike the index overload,
    /// requests no save.
    /// </summary>
    public void AddWeaponXP(int amount,bool primary = true)
    {
        if (primary)
        {
            primaryWeapons.weapons[weaponIndexSelection.selectedPrimaryWeaponIndex].weaponXP += amount;
        }
        else
        {
            secondaryWeapons.weapons[weaponIndexSelection.selectedSecondaryWeaponIndex].weaponXP += amount;
        }
    }

    #region Getter Section.

    /// <summary>
    /// Looks up across both slots by exact ID through allWeapon; an unknown ID throws
    /// KeyNotFoundException.
    /// </summary>
    public Weapon GetWeapon(string ID)
    {
        return allWeapon[ID];
    }

    public Weapon GetWeapon(int index, bool primary = true)
    {
        return primary ? primaryWeapons.weapons[index] : secondaryWeapons.weapons[index];
    }

    public Weapon GetWeapon(string name, bool primary = true)
    {
        return primary ? GetWeapon(name, primaryWeapons) : GetWeapon(name, secondaryWeapons);
    }

    /// <summary>
    /// Returns the first weapon whose name or ID equals the text exactly, or null when none does.
    /// </summary>
    private Weapon GetWeapon(string name, WeaponList weaponList)
    {
        for (int i = 0; i < weaponList.weapons.Count; i++)
        {
            if (weaponList.weapons[i].weaponName.Equals(name) || weaponList.weapons[i].weaponID.Equals(name))
            {
                return weaponList.weapons[i];
            }
        }

        return null;
    }

    public bool isSelected(int index, bool primary = true)
    {
        return primary ? weaponIndexSelection.selectedPrimaryWeaponIndex == index : weaponIndexSelection.selectedSecondaryWeaponIndex == index;
    }

    public bool isSelected(string wepID, bool primary = true)
    {
        // Compares against the ID of the weapon at the stored selection position.
        int index = primary ? weaponIndexSelection.selectedPrimaryWeaponIndex : weaponIndexSelection.selectedSecondaryWeaponIndex;
        return GetWeapon(index, primary).weaponID == wepID;
    }

    public bool isLocked(int index, bool primary = true)
    {
        return primary ? !primaryWeapons.weapons[index].unlocked : !secondaryWeapons.weapons[index].unlocked;
    }

    public bool isLocked(string id,bool primary = true)
    {
        return !GetWeapon(id, primary).unlocked;
    }

    public WeaponNetworkData getSelectedWeaponNetworkData(bool primary)
    {
        int index = primary ? weaponIndexSelection.selectedPrimaryWeaponIndex : weaponIndexSelection.selectedSecondaryWeaponIndex;
        return GetWeapon(index, primary).getWeaponNetworkData();
    }

    public int GetWeaponLevel(string name,bool primary)
    {
        if (primary)
        {
            Weapon wep = GetWeapon(name, primaryWeapons);
        }

        return 1;
    }

    #endregion

    public int GetLevelForExperience(int xp)
    {
        // Level is floor((1 + sqrt(xp / 125 + 1)) / 2), so level n starts at 500 * n * (n - 1) xp.
        // Example: 0 xp gives sqrt(1) = 1 and level 1; 1000 xp gives sqrt(9) = 3, (1 + 3) / 2 and
        // level 2; 3000 xp gives sqrt(25) = 5 and level 3.
        return (int)Mathf.Floor((1 + Mathf.Sqrt(((float)xp / 125) + 1)) / 2);
    }

    public bool CanUnlockPart(string weaponId,WeaponPartType weaponPartType, string partName)
    {
        Weapon wep = GetWeapon(weaponId);
        WeaponPartComponent comp = wep.GetWeaponPart(weaponPartType);
        WeaponViewPart wepPart = WeaponPartViewHolderManager.GetInstance().GetPartWeaponViewPart(weaponPartType, partName);

        return true;
    }

    /// <summary>
    /// Sends the part type, part name and the weapon's instance ID; like UnlockWeapon it returns
    /// true at once and reports only through the callbacks, which here may be null. The part is
    /// unlocked locally only after the script reports no error.
    /// </summary>
    public bool UnlockPart(string weaponId, WeaponPartType weaponPartType, string partName, string currency = "CA",Action methodWhenDone = null,Action<int,bool> errorMethod = null)
    {
        Weapon wep = GetWeapon(weaponId);
        WeaponPartComponent comp = wep.GetWeaponPart(weaponPartType);
        WeaponViewPart wepPart = WeaponPartViewHolderManager.GetInstance().GetPartWeaponViewPart(weaponPartType, partName);

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "PurchaseWeaponPart",
            FunctionParameter = new {WeaponPartType = weaponPartType.ToString(),itemId = partName, instanceId = wep.instanceID,currency = currency }
        };

        PlayFabClientAPI.ExecuteCloudScript(request,(result) =>{
            if(result.FunctionResult != null)
            {
                PurchaseObject obj = JsonUtility.FromJson<PurchaseObject>(result.FunctionResult.ToString());
                if ((int)obj.Error != 0)
                {
                    Debug.Log(obj.Error);
                    errorMethod?.Invoke((int)obj.Error, false);
                }
                else
                {
                    comp.Unlock(partName);
                    UserManager.GetInstance().UpdateLocalCurrency(currency, obj.Balance);
                    Debug.Log($"{partName} WAS BOUGHT");
                    methodWhenDone?.Invoke();
                }
            }else
            {

                // result.Error may be null here, so reading its stack trace is wrapped and any
                // exception ignored before an unknown error is reported.
                try {
                    Debug.Log(result.Error.StackTrace);
                }
                catch {

                }
                errorMethod?.Invoke((int)PlayFabErrorCode.Unknown, true);
            }
        },(error) => {
            Debug.Log(error.Error);
            errorMethod?.Invoke((int)error.Error, true);
        });


        return true;
    }

    /// <summary>
    /// Both part queries find the weapon by exact ID and delegate to its component of the given
    /// part type.
    /// </summary>
    public bool isPartUnlocked(string weaponId, WeaponPartType weaponPartType, string partName)
    {
        Weapon wep = GetWeapon(weaponId);
        WeaponPartComponent comp = wep.GetWeaponPart(weaponPartType);
        return comp.isUnlocked(partName);
    }

    public bool isPartSelected(string weaponId, WeaponPartType weaponPartType, string partName)
    {
        Weapon wep = GetWeapon(weaponId);
        WeaponPartComponent comp = wep.GetWeaponPart(weaponPartType);
        return comp.isSelected(partName);
    }

    /// <summary>
    /// Guests change the selection locally only. Otherwise the request is sent and the local
    /// selection is applied at once without waiting for the reply; the callbacks only log, so the
    /// return value reflects the local change alone.
    /// </summary>
    public bool SelectPart(string weaponId, WeaponPartType weaponPartType, string partName)
    {
        if (UserManager.isGuestAccount)
        {
            Weapon wep1 = GetWeapon(weaponId);
            WeaponPartComponent comp1 = wep1.GetWeaponPart(weaponPartType);
            return comp1.SelectPart(partName);
        }

        Weapon wep = GetWeapon(weaponId);

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "SelectPart",
            FunctionParameter = new { weaponPartType = weaponPartType.ToString(),partName = partName,instanceId = wep.instanceID }
        };

        PlayFabClientAPI.ExecuteCloudScript(request, (result) => {
            if(result.FunctionResult != null)
            {
                PurchaseObject obj = JsonUtility.FromJson<PurchaseObject>(result.FunctionResult.ToString());
                if ((int)obj.Error != 0)
                {
                    Debug.Log(obj.Error);
                }
            }
            else
            {
                Debug.Log($"{partName} WAS selected");
            }
        },(error)=>{
            Debug.Log(error.Error);
        });

        WeaponPartComponent comp = wep.GetWeaponPart(weaponPartType);
        return comp.SelectPart(partName);

    }

    /// <summary>
    /// Function to get a list of all weapon in primary or secondary
    /// use to create arrangment
    /// </summary>
    /// <param name="primaryWeapon"> If true returns names of the primary weapons</param>
    /// <returns>List of names of weapon</returns>
    public List<string> getWeaponList(bool primaryWeapon)
    {
        WeaponList weaponList = primaryWeapon ? primaryWeapons : secondaryWeapons;
        // Returns null, not an empty list, when the chosen table is missing or has no entries.
        if (weaponList == null || weaponList.weapons == null || weaponList.weapons.Count < 1)
        {
            Debug.Log("Weapon isn't loaded");
            return null;
        }
        else
        {
            List<string> weaponIDs = new List<string>();

            for (int i = 0; i < weaponList.weapons.Count; i++)
            {
                weaponIDs.Add(weaponList.weapons[i].weaponID);
            }
            return weaponIDs;
        }
    }

    /// <summary>
    /// Check notes before if blindly pass a list to this function bad things will happen
    /// Function to take a list of weapon and actually arrange the weapon 
    /// list are the library arrangement from arrange weapon script
    /// </summary>
    /// <param name="weaponIDList">List of weapon IDs that is used in the script</param>
    /// <param name="isPrimaryWeapon"> If true weapons are select from the primary list else secondary</param>
    public void ArrangeWeapon(List<string> weaponIDList, bool isPrimaryWeapon)
    {
        // How it works :
            // Load the weapon from per-existing lib
            // Copy the weapons from the lib in copied array if weapon id is found in the param list
            // If weapon is not found a blank weapon will be used
            // Save new weapon with the new arrangement

        if (weaponIDList == null || weaponIDList.Count < 1)
        {
            Debug.Log("List is null or empty");
            return;
        }

        // Reloads from Resources, so the arrangement starts from the stored table and discards
        // in-memory edits.
        LoadTable();

        // Works on a deep copy, so the result holds new objects. Example: stored [a, b, c] with
        // the list [c, x, a] gives [c, placeholder x, a]; b is dropped because only listed IDs are
        // kept, and an ID listed twice adds the same copied object twice.
        WeaponList wepList = MainUtilities.DeepCopy(isPrimaryWeapon ? primaryWeapons : secondaryWeapons);
        WeaponList newWeaponList = new WeaponList();
        newWeaponList.weapons = new List<Weapon>();

        for (int i = 0; i < weaponIDList.Count; i++)
        {
            Weapon tempWep = wepList.weapons.Find(w => w.weaponID == weaponIDList[i]);
            if (tempWep != null)
            {
                newWeaponList.weapons.Add(tempWep);
            }
            else
            {
                Weapon tempPlaceholder = new Weapon();
                tempPlaceholder.weaponID = weaponIDList[i];
                tempPlaceholder.weaponName = weaponIDList[i];
                newWeaponList.weapons.Add(tempPlaceholder);
            }
        }

        if (isPrimaryWeapon)
        {
            primaryWeapons = newWeaponList;
        }
        else
        {
            secondaryWeapons = newWeaponList;
        }

        Debug.Log("Done");
        // SaveTable writes both tables, so the other slot is rewritten from the freshly loaded
        // copy; ClearTable then empties both lists.
        SaveTable();
        ClearTable();
    }
    /// <summary>
    /// Changes memory only; WeaponManagerInterface follows it with SaveTable.
    /// </summary>
    public void DeleteAtIndex(int index, bool primary = true)
    {
        if (primary)
        {
            primaryWeapons.weapons.RemoveAt(index);
            Debug.Log("Deleted Primary Weapon at index: " + index);
        }
        else
        {
            secondaryWeapons.weapons.RemoveAt(index);
            Debug.Log("Deleted Secondary Weapon at index: " + index);
        }
    }

    public void SaveWeaponAt(Weapon wep, int index, bool primary = true)
    {
        if (primary)
        {
            primaryWeapons.weapons[index] = wep;
            Debug.Log("Saved Primary Weapon at index: " + index);
        }
        else
        {
            secondaryWeapons.weapons[index] = wep;
            Debug.Log("Saved Secondary Weapon at index: " + index);
        }
    }

    public void SaveWeaponAt(Weapon wep, string name, bool primary = true)
    {
        if (primary)
        {
            SaveWeaponAt(name, primaryWeapons, wep);
            Debug.Log("Saved Primary Weapon with name :: " + name);
        }
        else
        {
            SaveWeaponAt(name, secondaryWeapons, wep);
            Debug.Log("Saved Secondary Weapon with name :: " + name);
        }
    }

    /// <summary>
    /// Matches by substring rather than equality and replaces only the first hit, so "ak" would
    /// match an entry named "ak47" placed before an entry named "ak".
    /// </summary>
    private void SaveWeaponAt(string name, WeaponList weaponList, Weapon weapon)
    {
        for (int i = 0; i < weaponList.weapons.Count; i++)
        {
            if (weaponList.weapons[i].weaponName.Contains(name) || weaponList.weapons[i].weaponID.Contains(name))
            {
                weaponList.weapons[i] = weapon;
                break;
            }
        }
    }

    public void AddWeapon(Weapon weapon, bool primary)
    {
        if (primary)
        {
            primaryWeapons.weapons.Add(weapon);
            Debug.Log("Added Primary Weapon with name :: " + weapon.weaponName);
        }
        else
        {
            secondaryWeapons.weapons.Add(weapon);
            Debug.Log("Added Secondary Weapon with name :: " + weapon.weaponName);
        }
    }

    public Weapon GetNextWeapon(int currentIndex, bool goForward, bool primary = true)
    {
        // Wraps around the ends. Example with 5 weapons: position 4 going forward becomes 5 and
        // wraps to 0; position 0 going back becomes -1 and wraps to 4. An empty list still indexes
        // position 0 and throws.
        currentIndex = goForward ? currentIndex + 1 : currentIndex - 1;
        WeaponList wepList = primary ? primaryWeapons : secondaryWeapons;
        if (currentIndex >= wepList.weapons.Count)
        {
            currentIndex = 0;
        }
        else if (currentIndex <= -1)
        {
            currentIndex = wepList.weapons.Count - 1;
        }

        return wepList.weapons[currentIndex];
    }

    public List<IconButtonData> getWeaponInconButtonData(bool primary)
    {
        List<IconButtonData> buttonData = new List<IconButtonData>();
        WeaponList tempWepList = primary ? primaryWeapons : secondaryWeapons;
        List<string> localWeaponIDList = primary ? weaponLocalListSaveData.primaryWeaponList.localWeaponID : weaponLocalListSaveData.secondaryWeaponList.localWeaponID;

        for (int i = 0; i < tempWepList.weapons.Count; i++) {

            // Disabled weapons get no button at all.
            if (!tempWepList.weapons[i].enabled) {
                continue;
            }

            IconButtonData tempBtnData = tempWepList.weapons[i].getIconButtonData();
            // Uses the position in the full list, so skipped disabled entries do not shift the
            // selection check.
            tempBtnData.selected = isSelected(i, primary);
            tempBtnData.sKey = tempWepList.weapons[i].weaponID;
            tempBtnData.unlockLevel = tempWepList.weapons[i].requiredUserLevel;
            // weaponLocalListSaveData must be assigned; an ID absent from the slot's saved list is
            // shown as new.
            tempBtnData.newComponent = !localWeaponIDList.Contains(tempWepList.weapons[i].weaponID);
            tempBtnData.icon = WeaponViewManager.GetInstance().GetWeaponImage(tempWepList.weapons[i].weaponID);
            
            buttonData.Add(tempBtnData);
        }

        return buttonData;
    }

    public int GetSelectedWeaponIndex(bool primary = true)
    {
        return primary ? weaponIndexSelection.selectedPrimaryWeaponIndex : weaponIndexSelection.selectedSecondaryWeaponIndex;
    }

    public string GetSelectedWeaponWepID(bool primary = true)
    {
        int index = primary ? weaponIndexSelection.selectedPrimaryWeaponIndex : weaponIndexSelection.selectedSecondaryWeaponIndex;
        return GetWeapon(index, primary).weaponID;
    }

    public Weapon GetSelectedWeapon(bool primary = true)
    {
        return primary ? GetWeapon(weaponIndexSelection.selectedPrimaryWeaponIndex) : GetWeapon(weaponIndexSelection.selectedSecondaryWeaponIndex, false);
    }

    private void AddNoneToParts() {
        for (int i = 0; i < primaryWeapons.weapons.Count; i++)
        {
            for (int j = 0; j < primaryWeapons.weapons[i].weaponPartsComponents.Count; j++)
            {
                primaryWeapons.weapons[i].weaponPartsComponents[j].AddNone();
            }
        }
    }

    /// <summary>
    /// Returns 0 when nothing matches, so an unknown ID falls back to the first weapon instead of
    /// failing.
    /// </summary>
    public int GetWeaponIndex(string wepId,WeaponList weaponList)
    {
        for (int i = 0; i < weaponList.weapons.Count; i++)
        {
            if (weaponList.weapons[i].weaponName.Equals(wepId) || weaponList.weapons[i].weaponID.Equals(wepId))
            {
                return i;
            }
        }

        return 0;
    }

    public int GetWeaponIndex(string wepId, bool primary)
    {
        return GetWeaponIndex(wepId, primary ? primaryWeapons : secondaryWeapons);
    }

    #region Tools
    [ButtonGroup("Action"), Button(ButtonSizes.Small)]
    public void SaveTable()
    {
        // An empty primary table stops before either file is written; an empty secondary table
        // stops after the primary file has already been overwritten.
        if (primaryWeapons.weapons.Count < 1)
        {
            Debug.Log("Try to save when primaryWeapons is empty");
            return;
        }

        // Pretty-printed JSON; the writer overwrites the file because append is false.
        string json = JsonUtility.ToJson(primaryWeapons, true);
        using (StreamWriter writer = new StreamWriter(primaryWeaponPath, false))
        {
            writer.Write(json);
        }

        if (secondaryWeapons.weapons.Count < 1)
        {
            Debug.Log("Try to save when secondaryWeapons is empty");
            return;
        }

        string json1 = JsonUtility.ToJson(secondaryWeapons, true);
        using (StreamWriter writer = new StreamWriter(secondaryWeaponPath, false))
        {
            writer.Write(json1);
        }
    }

    [ButtonGroup("Action"), Button(ButtonSizes.Small)]
    public void LoadTable()
    {
        // Load from Resources Folder cause android
        TextAsset weaponAsset = Resources.Load<TextAsset>("PrimaryWeaponData");
        TextAsset secondaryWeaponAsset = Resources.Load<TextAsset>("SecondaryWeaponData");
        // Each call replaces both lists with new objects parsed from the assets, discarding any
        // unsaved in-memory edits.
        primaryWeapons = JsonUtility.FromJson<WeaponList>(weaponAsset.text);
        secondaryWeapons = JsonUtility.FromJson<WeaponList>(secondaryWeaponAsset.text);
    }

    /// <summary>
    /// Parses and returns a fresh table without touching the manager's fields.
    /// </summary>
    public WeaponList LoadTable(bool primary)
    {

        if (primary)
        {
            TextAsset weaponAsset = Resources.Load<TextAsset>("PrimaryWeaponData");
            
            return JsonUtility.FromJson<WeaponList>(weaponAsset.text);
        }
        else
        {
            TextAsset secondaryWeaponAsset = Resources.Load<TextAsset>("SecondaryWeaponData");
            return JsonUtility.FromJson<WeaponList>(secondaryWeaponAsset.text);
        }
    }

    [ButtonGroup("Action"), Button(ButtonSizes.Small)]
    public void ClearTable()
    {
        // Empties the existing lists in place rather than replacing them, so every holder of these
        // list objects sees them empty.
        primaryWeapons.weapons.Clear();
        secondaryWeapons.weapons.Clear();
    }

    [ButtonGroup("Action"), Button(ButtonSizes.Small)]
    public void GiveGenericCamo()
    {
        // For each secondary weapon, appends 14 camo parts taken from CamoList entries 20 through
        // 33 to its Camo component; every weapon must already have one, since Find returns null
        // otherwise.
        for (int i = 0; i < secondaryWeapons.weapons.Count; i++)
        {
            WeaponPartComponent camo = secondaryWeapons.weapons[i].weaponPartsComponents.Find(c => c.partType == WeaponPartType.Camo);
            for (int j = 0; j < 14; j++)
            {
                WeaponPart camoPart = new WeaponPart();
                camoPart.partType = WeaponPartType.Camo;
                camoPart.camoName = WeaponPartList.CamoList[20+j];
                camo.weaponParts.Add(camoPart);
            }
        }
    }

    [Button(ButtonSizes.Small)]
    public void CreateWeaponTitleData()
    {


        // Builds the title data from freshly loaded tables and writes it as compact JSON; the
        // emptiness check runs after the conversion, and ClearTable runs only when the file is
        // written.
        LoadTable();

        WeaponSaveTitleData titleData = new WeaponSaveTitleData();
        titleData.primaryWeaponData = primaryWeapons.ToTitileData();
        titleData.secondaryWeaponData = secondaryWeapons.ToTitileData();



        if (primaryWeapons.weapons.Count < 1 || secondaryWeapons.weapons.Count < 1)
        {
            Debug.Log("Try to save when weapon is empty");
            return;
        }
        string json = JsonUtility.ToJson(titleData);
        using (StreamWriter writer = new StreamWriter(weaponTitleDataPath, false))
        {
            writer.Write(json);
        }

        ClearTable();



    }
    [Button(ButtonSizes.Small)]
    public void Swap()
    {
        // Exchanges deep copies of two primary entries, so neither slot keeps its original object;
        // a bad index is caught and only logged, and nothing is saved here.
        if (primaryWeapons.weapons.Count < 1)
        {
            Debug.Log("Load weapon");
            return;
        }

        try
        {
            Weapon temp = MainUtilities.DeepCopy(primaryWeapons.weapons[first]);
            primaryWeapons.weapons[first] = MainUtilities.DeepCopy(primaryWeapons.weapons[second]);
            primaryWeapons.weapons[second] = temp;
        }
        catch
        {
            Debug.Log("Something went wrong");
        }

    }

    #endregion


    #region For User Save

    public string GetUserSaveData(bool primary)
    {
        // Saves the selected weapon's ID rather than its position; LoadUserSaveData maps it back
        // to a position.
        return GetSelectedWeapon(primary).weaponID;
    }

    public void LoadUserSaveData(string weaponId,bool isPrimary)
    {
        // An unknown ID maps to position 0 through GetWeaponIndex; any exception resets both slots
        // to 0, not just the one being loaded.
        try
        {
            if (isPrimary)
            {
                weaponIndexSelection.selectedPrimaryWeaponIndex = GetWeaponIndex(weaponId, primaryWeapons);
            }
            else
            {
                weaponIndexSelection.selectedSecondaryWeaponIndex = GetWeaponIndex(weaponId, secondaryWeapons);
            }
        }
        catch {
            Debug.LogError("Primary Selection failed, selecting first weapon");
            weaponIndexSelection.selectedPrimaryWeaponIndex = 0;
            weaponIndexSelection.selectedSecondaryWeaponIndex = 0;
        }
    }

    public string GetPartSaveData()
    {
        // Serialises the part data of both tables into one JSON string.
        WeaponPartUserSaveData data = new WeaponPartUserSaveData();
        data.pPartData = primaryWeapons.ToPartSaveData();
        data.sPartData = secondaryWeapons.ToPartSaveData();

        return JsonUtility.ToJson(data);
    }

    public void SetAsGuest()
    {
        // The primary default goes through the allWeapon lookup, so a missing "uzi" entry throws;
        // the secondary default is simply the first entry.
        Weapon primaryWep = GetWeapon("uzi");
        primaryWep.instanceID = "Guest";
        Weapon secondaryWep = secondaryWeapons.weapons[0];
        secondaryWep.instanceID = "guest";

        weaponIndexSelection.selectedPrimaryWeaponIndex = GetWeaponIndex("uzi", primaryWeapons);
        weaponIndexSelection.selectedSecondaryWeaponIndex = 0;

    }

    /// <summary>
    /// Clears every instance, xp value and part on both lists, so that nothing is owned until the
    /// next login or SetAsGuest, and selects the same defaults as SetAsGuest.
    /// </summary>
    public void Logout()
    {

        for (int i = 0; i < primaryWeapons.weapons.Count; i++)
        {
            primaryWeapons.weapons[i].instanceID = string.Empty;
            primaryWeapons.weapons[i].weaponXP = 0;
            primaryWeapons.weapons[i].ClearPartData();
        }

        for (int i = 0; i < secondaryWeapons.weapons.Count; i++)
        {
            secondaryWeapons.weapons[i].instanceID = string.Empty;
            secondaryWeapons.weapons[i].weaponXP = 0;
            secondaryWeapons.weapons[i].ClearPartData();
        }

        weaponIndexSelection.selectedPrimaryWeaponIndex = GetWeaponIndex("uzi", primaryWeapons);
        weaponIndexSelection.selectedSecondaryWeaponIndex = 0;
    }

    #endregion

    #region Catalog functions

    public void AddCatalogWeapon(CatalogItem catalogItem)
    {
        Weapon tempWep = null;
        // A first tag of "p" selects the primary table and any other tag the secondary; the ID
        // match ignores case.
        if (catalogItem.Tags[0] == "p")
        {
            tempWep = primaryWeapons.weapons.Find(w => w.weaponID.ToLower() == catalogItem.ItemId.ToLower());
        }
        else
        {
            tempWep = secondaryWeapons.weapons.Find(w => w.weaponID.ToLower() == catalogItem.ItemId.ToLower());
        }

        if (tempWep != null)
        {
            WeaponCatalogData data = JsonUtility.FromJson<WeaponCatalogData>(catalogItem.CustomData);
            tempWep.SetCatalogData(data);
            // An item without a "CA" price makes this dictionary lookup throw.
            tempWep.cost = (int)catalogItem.VirtualCurrencyPrices["CA"];
        }
        else
        {
            Debug.Log($"{catalogItem.ItemId} was not found");
        }
    }

    public void LoadUserWeaponInventory(ItemInstance weaponInstance)
    {
        // Unlike AddCatalogWeapon, this lookup is case-sensitive; it records the inventory
        // instance and rebuilds parts from the item's custom data.
        if (allWeapon.ContainsKey(weaponInstance.ItemId))
        {
            allWeapon[weaponInstance.ItemId].instanceID = weaponInstance.ItemInstanceId;
            allWeapon[weaponInstance.ItemId].InitializeParts(weaponInstance.CustomData);

        }
        else
        {
            Debug.Log($"{weaponInstance.ItemId} was not found");
        }
    }


    #endregion
}
