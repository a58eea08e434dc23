/*
 * Maps weapon IDs to menu view data and loads each weapon's prefab, default material and image
 * from it. SingletonAwake builds weaponViewDict from the primary list and then the secondary list,
 * keyed by lowercased ID. Every lookup lowercases the requested ID the same way, so matching
 * ignores case. Each getter indexes the dictionary directly, so an unknown ID throws
 * KeyNotFoundException. The editor buttons fill the lists from weaponManager and record asset
 * names, so references can be cleared and the assets loaded by name later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class WeaponViewManager: Singleton<WeaponViewManager> {

    public WeaponManager weaponManager;
    public List<WeaponViewer_Menu> primaryWeaponView;
    [Space(5)]
    public List<WeaponViewer_Menu> secondaryWeaponView;

    public Dictionary<string, WeaponViewer_Menu> weaponViewDict;
    
    /// <summary>
    /// Duplicates are compared after lowercasing, so IDs that differ only in case collide. The
    /// first one added is kept, with primary before secondary, and the logged index is the position
    /// within its own list.
    /// </summary>
    protected override void SingletonAwake () {
        base.SingletonAwake();
        weaponViewDict = new Dictionary<string, WeaponViewer_Menu>();
        for (int i = 0; i < primaryWeaponView.Count; i++) {
            if (weaponViewDict.ContainsKey(primaryWeaponView[i].weaponID.ToLower())) {
                Debug.Log("Same Key: " + primaryWeaponView[i].weaponID + " at index " + i);
            }
            else {
                weaponViewDict.Add(primaryWeaponView[i].weaponID.ToLower(), primaryWeaponView[i]);
            }
        }
        for (int i = 0; i < secondaryWeaponView.Count; i++) {
            if (weaponViewDict.ContainsKey(secondaryWeaponView[i].weaponID.ToLower())) {
                Debug.Log("Same Key: " + secondaryWeaponView[i].weaponID + " at index " + i);
            }
            else {
                weaponViewDict.Add(secondaryWeaponView[i].weaponID.ToLower(), secondaryWeaponView[i]);
            }
        }
    }

    /// <summary>
    /// Prefers the direct reference; when it has been cleared, the prefab is loaded by
    /// gameObjectName from the Resources root with no folder prefix, so the recorded name must be a
    /// path Resources can find.
    /// </summary>
    public GameObject GetWeapon (string ID)
    {
        if (weaponViewDict[ID.ToLower()].gameObject == null) {
            string gameObjectName = weaponViewDict[ID.ToLower()].gameObjectName;
            return Resources.Load<GameObject>(gameObjectName);
        }
        return weaponViewDict[ID.ToLower()].gameObject;
    }
    public Material GetWeaponMaterial (string ID)
    {
        if (weaponViewDict[ID.ToLower()].defaultMaterial == null) {
            string materialName = weaponViewDict[ID.ToLower()].defaultMaterialName;
            // Loaded from the Materials folder, as the async path loads it.
            return Resources.Load("Materials/" + materialName, typeof(Material)) as Material;
        }
        return weaponViewDict[ID.ToLower()].defaultMaterial;
    }
    public Sprite GetWeaponImage (string ID) {
        return weaponViewDict[ID.ToLower()].image;
    }

    /// <summary>
    /// Loads asynchronously by the recorded name even when a direct reference is set; the callback
    /// runs once the request completes.
    /// </summary>
    public void GetWeapon (string ID, Action<GameObject> completeMethod) {
        string gameObjectName = weaponViewDict[ID.ToLower()].gameObjectName;
        StartCoroutine(IGetWeapon(gameObjectName, completeMethod));
    }
    /// <summary>
    /// The index is passed unchanged to the callback, letting a caller that starts several loads
    /// tell which slot each result belongs to.
    /// </summary>
    public void GetWeapon (string ID, int index, Action<GameObject, int> completeMethod) {
        string gameObjectName = weaponViewDict[ID.ToLower()].gameObjectName;
        StartCoroutine(IGetWeapon(gameObjectName, index, completeMethod));
    }

    /// <summary>
    /// Each finished asset is handed to RougeGameManager before the callback; a failed load gives
    /// the callback null.
    /// </summary>
    private IEnumerator IGetWeapon (string gameObjectName, int index, Action<GameObject, int> completeMethod) {
        ResourceRequest request = Resources.LoadAsync<GameObject>(gameObjectName);
        yield return request;
        RougeGameManager.GetInstance().AddResourceRequest(request.asset);
        completeMethod((GameObject)request.asset, index);
    }

    private IEnumerator IGetWeapon (string gameObjectName, Action<GameObject> completeMethod) {
        ResourceRequest request = Resources.LoadAsync<GameObject>(gameObjectName);
        yield return request;
        RougeGameManager.GetInstance().AddResourceRequest(request.asset);
        completeMethod((GameObject)request.asset);    
    }

    /// <summary>
    /// Like the async form of GetWeapon, it uses only defaultMaterialName and ignores any assigned
    /// defaultMaterial.
    /// </summary>
    public void GetWeaponMaterial (string ID, Action<Material> completeMethod) {
        string materialName = weaponViewDict[ID.ToLower()].defaultMaterialName;
        StartCoroutine(IGetWeaponMaterial(materialName, completeMethod));
    }

    private IEnumerator IGetWeaponMaterial (string materialName, Action<Material> completeMethod) {
        ResourceRequest request = Resources.LoadAsync<Material>("Materials/" + materialName);
        yield return request;
        RougeGameManager.GetInstance().AddResourceRequest(request.asset);
        completeMethod((Material)request.asset);    
    }

    #region Only for Odin

    [ButtonGroup("_DefaultGroup")]
    [Button(ButtonSizes.Small)]
    public void Pull () {
        if (primaryWeaponView == null) {
            primaryWeaponView = new List<WeaponViewer_Menu>();
        }
        if (secondaryWeaponView == null) {
            secondaryWeaponView = new List<WeaponViewer_Menu>();
        }
        for (int i = 0; i < weaponManager.primaryWeapons.weapons.Count; i++) {
            bool exist = false;
            for (int j = 0; j < primaryWeaponView.Count; j++) {
                if (primaryWeaponView[j].weaponID == weaponManager.primaryWeapons.weapons[i].weaponID) {
                    exist = true;
                    break;
                }
            }
            if (!exist) {
                WeaponViewer_Menu newView = new WeaponViewer_Menu();
                newView.weaponID = weaponManager.primaryWeapons.weapons[i].weaponID;
                primaryWeaponView.Add(newView);
            }
        }
        for (int i = 0; i < weaponManager.secondaryWeapons.weapons.Count; i++) {
            bool exist = false;
            for (int j = 0; j < secondaryWeaponView.Count; j++) {
                if (secondaryWeaponView[j].weaponID == weaponManager.secondaryWeapons.weapons[i].weaponID) {
                    exist = true;
                    break;
                }
            }
            if (!exist) {
                WeaponViewer_Menu newView = new WeaponViewer_Menu();
                newView.weaponID = weaponManager.secondaryWeapons.weapons[i].weaponID;
                secondaryWeaponView.Add(newView);
            }
        }
    }

    [ButtonGroup("_DefaultGroup")]
    [Button(ButtonSizes.Small)]
    public void Clear () {
        if (primaryWeaponView != null) {
            primaryWeaponView.Clear();
        }
        if (secondaryWeaponView != null) {
            secondaryWeaponView.Clear();
        }
    }
    [ButtonGroup("_DefaultGroup")]
    [Button(ButtonSizes.Small)]
    public void SetName () {
        for (int i = 0; i < primaryWeaponView.Count; i++) {
            primaryWeaponView[i].SetName();
        }
        for (int i = 0; i < secondaryWeaponView.Count; i++) {
            secondaryWeaponView[i].SetName();
        }
    }

    [ButtonGroup("_DefaultGroup")]
    [Button(ButtonSizes.Small)]
    public void clearObj () {
        for (int i = 0; i < primaryWeaponView.Count; i++) {
            primaryWeaponView[i].ClearObj();
        }
        for (int i = 0; i < secondaryWeaponView.Count; i++) {
            secondaryWeaponView[i].ClearObj();
        }
    }

    

    #endregion
}

[System.Serializable]
public class WeaponViewer_Menu {
    public string weaponID;
    public Sprite image;
    public GameObject gameObject;
    public Material defaultMaterial;

    public string gameObjectName;
    public string defaultMaterialName;

    public void SetName () {
        // A missing asset is recorded as the literal name NA.
        gameObjectName = gameObject != null ? gameObject.name : "NA";
        defaultMaterialName = defaultMaterial != null ? defaultMaterial.name : "NA";
    }
    
    public void ClearObj () {
        gameObject = null;
    }
}
