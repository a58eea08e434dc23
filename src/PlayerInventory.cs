/*
 * Holds a player's weapon slots and handles weapon switching, firing, reloading, grenade throws
 * and arm/IK state, mirroring these to other clients through Photon RPCs.
 * InitializePlayerInventory must run first. On the owning client it fills slots 0 and 1 from
 * WeaponManager, builds a WeaponObject per weapon ID, hooks the optional on-screen selector and
 * equips slot 0. Selection, the RPC handlers and the arm/IK methods return early until
 * isInitialized is set. A switch sets isSwitchingWeapon and blocks weapon use until WeaponEquipted
 * clears it, and grenade throws free the arm and start Invoke timers that GrenadeReset or
 * cancelGrenadeThrow later unwind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using ControlFreak2;

public class PlayerInventory : MonoBehaviour
{

    public string currentWeaponID;
    public List<WeaponItem> playerInventory;

    public WeaponItem currentWeapon;
    /// <summary>
    /// -1 means nothing is equipped; SelectWeapon skips unequipping the old weapon in that case,
    /// and ResetWeapon sets it back to -1.
    /// </summary>
    public int currentWeaponIndex = -1;
    [Space(5)]
    public GrenadeInventory grenadeInventory;

    [ShowInInspector]
    public WeaponObject currentWeaponObject
    {
        get { return _currentWeaponObject; }
    }
    private CharacterModel characterModel;
    private Transform myTransform;
    private PlayerAnimator playerAnimator;
    private PlayerController playerController;
    /// <summary>
    /// Keyed by weapon ID, so two slots holding the same ID share one WeaponObject.
    /// GenerateProxyObject fills entries lazily.
    /// </summary>
    private Dictionary<string, WeaponObject> allWeaponObjects;
    private WeaponObject _currentWeaponObject;

    //Photon Networking References
    private bool canSwitchWeapon = true;
    private PhotonView myPhotonView;
    private bool isLocal;
    private bool wantsToUseWeapon;
    private bool isInitialized;
    private bool canFireWeapon;
    private bool _canUseWeapon = true;
    public bool isAimingWeapon { get; private set; }
    public bool isSwitchingWeapon { get; private set; }

    void Start()
    {
        isSwitchingWeapon = false;
    }

    /// <summary>
    /// Keys 1 and 2 pick slots 0 and 1 on the local player. Fire3 goes to slot 1 from slot 0 and to
    /// slot 0 from any other index, including -1.
    /// </summary>
    public void Update()
    {
        if (isLocal)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
                SelectWeapon(0);
            if (Input.GetKeyDown(KeyCode.Alpha2))
                SelectWeapon(1);
            if (CF2Input.GetButtonDown("Fire3"))
            {
                SelectWeapon(currentWeaponIndex == 0 ? 1 : 0);
            }
        }
    }


    #region -------- PlayerInventory SETUP --------

    public void InitializePlayerInventory(PlayerController _playerController, PlayerAnimator _playerAnimator, bool shouldInit)
    {
        playerController = _playerController;
        playerAnimator = _playerAnimator;
        allWeaponObjects = new Dictionary<string, WeaponObject>();

        // The character model is read from the controller's transform rather than this object.
        // GenerateProxyObject later needs its right hand and holster transforms.
        characterModel = playerController.myTransform.GetComponent<CharacterModel>();
        currentWeapon = null;
        canSwitchWeapon = true;

        isLocal = _playerController.isLocal;

        myPhotonView = GetComponent<PhotonView>();
        myTransform = playerController.myTransform;


        canSwitchWeapon = true;
        // When shouldInit is false, the SelectWeapon(0) below returns at once, so nothing is
        // equipped until the flag is set elsewhere.
        isInitialized = shouldInit;

        WeaponViewManager weaponViewManager = Singleton<WeaponViewManager>.GetInstance();


        // Only the owning client loads its loadout: slot 0 from GetSelectedWeapon(true), slot 1
        // from GetSelectedWeapon(false). Both objects are built before selecting, so SelectWeapon
        // finds them in the dictionary.
        if (myPhotonView.isMine)
        {
            grenadeInventory.Initialize();
            AddItem(0, Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(true).weaponID);
            AddItem(1, Singleton<WeaponManager>.GetInstance().GetSelectedWeapon(false).weaponID);

            GenerateProxyObject(0);
            GenerateProxyObject(1);

            // The selector is optional; when present, its change event steps through slots and its
            // tap starts a reload.
            if (Singleton<SlideSelector>.GetInstance() != null)
            {
                Singleton<SlideSelector>.GetInstance().onSelectorChange += OnSelectorChange;
                Singleton<SlideSelector>.GetInstance().onTap += OnSelectorTap;
                Singleton<SlideSelector>.GetInstance().InitializeSelectorImage();
            }

            SelectWeapon(0);
        }
    }
    /// <summary>
    /// SelectWeapon runs before the flag is set, so it takes effect only if isInitialized was
    /// already true. Setting the flag lets later selections and proxy RPCs through.
    /// </summary>
    public void ProxyInit()
    {
        SelectWeapon(0);
        isInitialized = true;
    }
    /// <summary>
    /// Writes the ID into a slot without building its WeaponObject; callers follow with
    /// GenerateProxyObject when they need the object.
    /// </summary>
    public void AddItem(int pos, string itemID)
    {
        playerInventory[pos].SetItem(itemID);
    }

    /// <summary>
    /// Like AddItem but builds the WeaponObject right away; an ID that already has one reuses it.
    /// </summary>
    public void addAndGenerateItem(int pos, string ID)
    {
        playerInventory[pos].SetItem(ID);
        GenerateProxyObject(pos);
    }
    #endregion


    #region -------- PlayerInventory INSTANTIATE MODELS --------
    /// <summary>
    /// A part value of 200 means no part of that kind. Any other value is turned into a part name
    /// through the slot's Weapon definition. pos == 0 is passed as GetWeapon's flag, matching slot
    /// 0 being filled from GetSelectedWeapon(true). The slot's WeaponObject must already exist or
    /// the dictionary lookup throws.
    /// </summary>
    public void GenerateWeaponParts(int pos, WeaponNetworkData weaponNetworkData)
    {
        Weapon weapon = Singleton<WeaponManager>.GetInstance().GetWeapon(playerInventory[pos].ID, pos == 0);
        WeaponObject wep = allWeaponObjects[playerInventory[pos].ID];

        if (weaponNetworkData.selectedCamo != 200)
            wep.AddPart(WeaponPartType.Camo, weapon.GetWeaponPart(WeaponPartType.Camo).getPartName(weaponNetworkData.selectedCamo));
        if (weaponNetworkData.selectedSight != 200)
            wep.AddPart(WeaponPartType.Sight, weapon.GetWeaponPart(WeaponPartType.Sight).getPartName(weaponNetworkData.selectedSight));
        if (weaponNetworkData.selectedGrip != 200)
            wep.AddPart(WeaponPartType.Grip, weapon.GetWeaponPart(WeaponPartType.Grip).getPartName(weaponNetworkData.selectedGrip));
    }


    /// <summary>
    /// Applies a single part, with 200 again meaning none; Muzzle and other types change nothing.
    /// Exceptions inside the switch are swallowed, but the two lookups above run outside the try
    /// and can still throw.
    /// </summary>
    public void GenerateWeaponPart(int pos, WeaponPartType partType, int data)
    {
        Weapon weapon = Singleton<WeaponManager>.GetInstance().GetWeapon(playerInventory[pos].ID, pos == 0);
        WeaponObject wep = allWeaponObjects[playerInventory[pos].ID];

        try
        {
            switch (partType)
            {
                case WeaponPartType.Camo:
                    if (data != 200)
                        wep.AddPart(WeaponPartType.Camo, weapon.GetWeaponPart(WeaponPartType.Camo).getPartName(data));
                    break;
                case WeaponPartType.Muzzle:
                    break;
                case WeaponPartType.Sight:
                    if (data != 200)
                        wep.AddPart(WeaponPartType.Sight, weapon.GetWeaponPart(WeaponPartType.Sight).getPartName(data));
                    break;
                case WeaponPartType.Grip:
                    if (data != 200)
                        wep.AddPart(WeaponPartType.Grip, weapon.GetWeaponPart(WeaponPartType.Grip).getPartName(data));
                    break;
                default:
                    break;
            }
        }
        catch { }
    }

    /// <summary>
    /// Returns at once when the slot's ID already has a WeaponObject, so it can be called before
    /// every selection. The synchronous path instantiates, initializes and registers the object
    /// immediately. The async path registers it only later in ILoadedWeapon, so the ID has no entry
    /// until then.
    /// </summary>
    private void GenerateProxyObject(int index, bool asyncLoad = false)
    {
        if (allWeaponObjects == null)
            allWeaponObjects = new Dictionary<string, WeaponObject>();

        if (allWeaponObjects.ContainsKey(playerInventory[index].ID))
        {
            return;
        }


        if (asyncLoad)
        {
            Singleton<WeaponViewManager>.GetInstance().GetWeapon(playerInventory[index].ID, index, LoadedWeapon);
        }
        else
        {
            GameObject weaponPrefab = Singleton<WeaponViewManager>.GetInstance().GetWeapon(playerInventory[index].ID);
            WeaponObject weaponObject = GameObject.Instantiate(weaponPrefab).GetComponent<WeaponObject>();
            weaponObject.InitializeWeaponObject(this, playerController, playerAnimator, characterModel.rightHand, characterModel.getHolsterTransforms(), playerInventory[index].ID, isLocal);

            allWeaponObjects.Add(playerInventory[index].ID, weaponObject);
        }

    }

    void LoadedWeapon(GameObject newWeaponGameObject, int index)
    {
        StartCoroutine(ILoadedWeapon(newWeaponGameObject, index));
    }

    /// <summary>
    /// Waits 0.1 seconds between instantiating and initializing. The slot's ID is read after the
    /// wait, so a slot changed in between registers the object under the new ID.
    /// </summary>
    IEnumerator ILoadedWeapon(GameObject newWeaponGameObject, int index)
    {
        WeaponObject newWeaponObject = GameObject.Instantiate(newWeaponGameObject).GetComponent<WeaponObject>();

        yield return new WaitForSeconds(0.1f);

        newWeaponObject.InitializeWeaponObject(this, playerController, playerAnimator, characterModel.rightHand, characterModel.getHolsterTransforms(), playerInventory[index].ID, isLocal);

        allWeaponObjects.Add(playerInventory[index].ID, newWeaponObject);
    }

    #endregion


    #region -------- PlayerInventory NETWORKING --------

    /// <summary>
    /// Others run ProxyThrowGrenade, which plays only the throw animation; the grenade object
    /// itself is network-instantiated by this client in _throwGrenade.
    /// </summary>
    public void NetworkThrowGrenade(Vector3 direction)
    {
        myPhotonView.RPC("ProxyThrowGrenade", PhotonTargets.Others, direction);
    }

    /// <summary>
    /// The RPC names here and in the other send methods are matched by string to the [PunRPC]
    /// handlers below, so renaming a handler breaks the call.
    /// </summary>
    public void _NeworkFireWeapon(Vector3 position, Vector3 forward)
    {
        myPhotonView.RPC("_ProxyFireWeapon", PhotonTargets.Others, position, forward);
    }

    public void NeworkFireWeapon(Vector3[] positions, Vector3[] forwards)
    {
        myPhotonView.RPC("ProxyMultipleFireWeapon", PhotonTargets.Others, positions, forwards);
    }

    public void NeworkFireWeapon()
    {
        myPhotonView.RPC("ProxyFireWeapon", PhotonTargets.Others);
    }

    /// <summary>
    /// Remote selection uses hard mode, so the switching, range and duplicate-index guards don't
    /// drop it; only the isInitialized check applies.
    /// </summary>
    [PunRPC]
    void ProxySelectWeapon(byte index)
    {
        if (!isInitialized)
            return;

        SelectWeapon(index, true);
    }

    [PunRPC]
    void _ProxyFireWeapon(Vector3 position, Vector3 forward)
    {
        if (!isInitialized)
            return;

        // A proxy with no equipped weapon ignores the shot.
        if (currentWeaponObject)
            currentWeaponObject.ProxyUse(position, forward);
    }
    [PunRPC]
    void ProxyFireWeapon()
    {
        if (!isInitialized)
            return;

        if (currentWeaponObject)
            currentWeaponObject.ProxyUse();
    }

    [PunRPC]
    void ProxyMultipleFireWeapon(Vector3[] positions, Vector3[] forwards)
    {
        if (!isInitialized)
            return;

        if (currentWeaponObject)
            currentWeaponObject.ProxyUse_Multiple(positions, forwards);
    }

    /// <summary>
    /// Calls the animation-only ThrowGrenade overload, so no grenade is spawned and nothing is sent
    /// back.
    /// </summary>
    [PunRPC]
    void ProxyThrowGrenade(Vector3 direction)
    {
        if (!isInitialized)
            return;

        ThrowGrenade(direction);
    }

    [PunRPC]
    void ProxyReloadWeapon()
    {
        if (!isInitialized)
            return;

        if (currentWeaponObject)
            currentWeaponObject.ProxyReload();
    }

    #endregion


    #region -------- PlayerInventory WEAPON MANAGEMENT --------
    /// <summary>
    /// Without hard, the call is dropped while switching is blocked or already in progress, for an
    /// out-of-range or empty slot, or when the slot is already current. It unequips the old weapon,
    /// builds the new slot's object if needed, sets the animator's WeaponType, equips the weapon
    /// and marks the switch in progress until WeaponEquipted. Only the local player re-enables
    /// firing, updates the selector and broadcasts the index, so proxies running the RPC don't echo
    /// it.
    /// </summary>
    public void SelectWeapon(int index, bool hard = false)
    {
        if (!isInitialized) return;

        if (!hard)
            if (!canSwitchWeapon || isSwitchingWeapon || index < 0 || index == currentWeaponIndex || index >= playerInventory.Count || !playerInventory[index].hasItem)
                return;

        if (currentWeaponIndex != -1)
            allWeaponObjects[playerInventory[currentWeaponIndex].ID].Equip(false, true);

        GenerateProxyObject(index);
        _currentWeaponObject = allWeaponObjects[playerInventory[index].ID];

        playerAnimator.SetInteger("WeaponType", (int)currentWeaponObject.weaponType);
        playerAnimator.handIKHandler.lockIK = false;
        currentWeaponObject.Equip(true);

        isSwitchingWeapon = true;
        currentWeaponIndex = index;

        if (isLocal)
        {
            canFireWeapon = true;

            // With isSwitchingWeapon already true, this keeps weapon use off regardless of the
            // argument until WeaponEquipted turns it back on.
            EnableWeaponControl(false);

            if (Singleton<SlideSelector>.GetInstance() != null)
                Singleton<SlideSelector>.GetInstance().SetSelectorIndex(index);

            myPhotonView.RPC("ProxySelectWeapon", PhotonTargets.Others, (byte)index);
        }
    }
    /// <summary>
    /// Blocked by the same canSwitchWeapon flag as switching; the reload starts locally and is
    /// mirrored to others.
    /// </summary>
    public void ReloadWeapon()
    {
        if (!canSwitchWeapon)
            return;

        currentWeaponObject.Reload();
        myPhotonView.RPC("ProxyReloadWeapon", PhotonTargets.Others);
    }

    public void FireWeapon()
    {
        // canFireWeapon is cleared during a local grenade throw and set again by GrenadeReset or a
        // local weapon selection.
        if (!canFireWeapon)
            return;

        if(currentWeaponObject.Use())
        {
        }
    }

    public void CancelReload()
    {
        currentWeaponObject.CancelReload();
    }

    public void ClearThrow()
    {
        cancelGrenadeThrow();
    }

    /// <summary>
    /// Local throw: once the inventory allows it, this cancels any reload, calls TryToThrow, raises
    /// the upper-body override layer and picks a throw animation. The animation is chosen from the
    /// aim target's position in the player's local space, normalized and scaled to length 2. The
    /// same direction is sent to other clients.
    /// </summary>
    public void ThrowGrenade()
    {
        if (!grenadeInventory.canThrow())
            return;

        canFireWeapon = false;
        _currentWeaponObject.CancelReload();

        grenadeInventory.TryToThrow();
        
        playerAnimator.SetLayerWeight((int)PlayerAnimator.AnimationLayer.UppderBodyOverride, 1f);
        Vector3 direction = myTransform.InverseTransformPoint(Singleton<GameCameraRig>.GetInstance().getAimTarget().position).normalized * 2f;
        ThrowAnimation.ThrowData throwData = Singleton<AnimationHashHandler>.GetInstance().GetThrowAnimation(direction);

        FreeArm(true);
        playerAnimator.CrossFade(throwData.animationHash, 0.1f, 2);
        EnableWeaponControl(false);

        // Invoke finds methods by name, so renaming _throwGrenade or GrenadeReset silently stops
        // these timers. The grenade appears at the animation's throwTime, and arm and weapon
        // control return after 0.7 seconds.
        Invoke("_throwGrenade", throwData.throwTime);
        Invoke("GrenadeReset", 0.7f);

        if (isLocal)
        {
            NetworkThrowGrenade(direction);
        }
    }

    /// <summary>
    /// Remote version: the same animation and reset timer, but it spawns no grenade and leaves the
    /// override layer and canFireWeapon untouched.
    /// </summary>
    public void ThrowGrenade(Vector3 direction)
    {
        _currentWeaponObject.CancelReload();

        ThrowAnimation.ThrowData throwData = Singleton<AnimationHashHandler>.GetInstance().GetThrowAnimation(direction);

        FreeArm(true);
        playerAnimator.CrossFade(throwData.animationHash, 0.1f, 2);
        EnableWeaponControl(false);

        Invoke("GrenadeReset", 0.7f);
    }

    /// <summary>
    /// Speed is twice the throw direction's length clamped to 15..60, plus the camera rig's throw
    /// force, clamped again to 15..70. For example, length 10 gives 20; a force of 55 makes 75,
    /// which clamps to 70. PhotonNetwork.Instantiate at the left hand makes the grenade appear on
    /// every client.
    /// </summary>
    public void _throwGrenade()
    {
        grenadeInventory.Throw();

        GameObject grenadeGO = PhotonNetwork.Instantiate(grenadeInventory.grenadePrefab, playerAnimator.getBoneTransform(HumanBodyBones.LeftHand).position, Quaternion.identity, 0);

        Vector3 throwDirection = Singleton<GameCameraRig>.GetInstance().getThrowDirection();
        float _velocity = Mathf.Clamp(throwDirection.magnitude * 2f, 15f, 60f);
        //throwing slightly up now, make force stronger
        _velocity += Singleton<GameCameraRig>.GetInstance().getThrowForce();

        _velocity = Mathf.Clamp(_velocity, 15f, 70f);

        Vector3 direction = throwDirection.normalized * _velocity;
        grenadeGO.GetComponent<Grenade>().Throw(direction);
    }

    /// <summary>
    /// Stops both pending timers, drops the override layer and returns the arm. Unlike
    /// GrenadeReset, it doesn't restore canFireWeapon or weapon control.
    /// </summary>
    void cancelGrenadeThrow()
    {
        CancelInvoke("_throwGrenade");
        CancelInvoke("GrenadeReset");

        playerAnimator.SetLayerWeight((int)PlayerAnimator.AnimationLayer.UppderBodyOverride, 0f);
        FreeArm(false);
    }

    /// <summary>
    /// Runs 0.7 seconds after a throw starts and restores firing, the weapon arm and weapon
    /// control.
    /// </summary>
    void GrenadeReset()
    {
        canFireWeapon = true;
        FreeArm(false);
        EnableWeaponControl(true);
    }

    void OnSelectorChange(bool next)
    {
        if (!canSwitchWeapon)
            return;

        int index = NextItem(next);
        SelectWeapon(index);
    }

    void OnSelectorTap()
    {
        if (currentWeaponObject != null)
            ReloadWeapon();
    }

    /// <summary>
    /// Steps one slot forward or back with wrap-around and keeps stepping past empty slots. For
    /// example, with three slots and slot 1 empty, going next from 0 lands on 2, and from -1 it
    /// starts at 0. At least one slot must hold an item for the loop to stop.
    /// </summary>
    public int NextItem(bool next)
    {
        int index = currentWeaponIndex;
        if (next)
            index += 1;
        else
            index -= 1;

        index = ClampLoop(index, 0, playerInventory.Count - 1);
        while (!playerInventory[index].hasItem)
        {
            if (next)
                index += 1;
            else
                index -= 1;
            index = ClampLoop(index, 0, playerInventory.Count - 1);
        }
        return index;
    }

    /// <summary>
    /// Wraps rather than clamps: any value below min gives max and any value above max gives min,
    /// which fits single steps.
    /// </summary>
    public int ClampLoop(int currVal, int min, int max)
    {
        if (currVal < min) return max;
        else if (currVal > max) return min;
        else return currVal;
    }

    #endregion


    #region -------- PlayerInventory WEAPON ARM MANAGEMENT --------
    public void CanSwitchWeapon(bool canSwitch)
    {
        canSwitchWeapon = canSwitch;
    }

    /// <summary>
    /// While a switch is in progress, use stays off whatever is requested; otherwise the flag
    /// follows enable.
    /// </summary>
    public void EnableWeaponControl(bool enable)
    {
        if (isSwitchingWeapon)
        {
            wantsToUseWeapon = true;
            _canUseWeapon = false;
        }
        else
        {
            _canUseWeapon = enable;
            wantsToUseWeapon = false;
        }
    }

    public bool canUseWeapon()
    {
        return _canUseWeapon;
    }

    /// <summary>
    /// Holstering plays the empty-arm state on layer 1, unequips with Equip(false, true, true) and
    /// turns hand IK off. Unholstering marks a switch in progress on the local player, so weapon
    /// use waits for WeaponEquipted.
    /// </summary>
    public void HolsterWeapon(bool holster, bool hardSet = false)
    {
        if (!isInitialized || currentWeaponObject == null)
            return;

        playerAnimator.SetBool("Arm Lock", holster);

        if (holster)
        {
            playerAnimator.CrossFade("Arm Empty", 0.15f, 1, 0.0f);
            playerAnimator.handIKHandler.lockIK = false;
            currentWeaponObject.Equip(false, true, true);
            playerAnimator.SetHandIK(false, true);
        }
        else
        {
            if (isLocal)
                isSwitchingWeapon = true;

            playerAnimator.handIKHandler.lockIK = false;

            currentWeaponObject.Equip(true, hardSet);
        }
    }

    /// <summary>
    /// Hand IK stays off while the arm is free. When the arm returns, IK comes back only if usesIK
    /// allows it, and hardSet is forced for weapons that don't use IK.
    /// </summary>
    public void FreeArm(bool free, bool hardSet = true)
    {
        if (!isInitialized || currentWeaponObject == null)
            return;

        playerAnimator.SetBool("Arm Lock", free);

        if (playerAnimator.handIKHandler.enabled)
        {
            hardSet = hardSet || (!free && !currentWeaponObject.usesIK);
            playerAnimator.SetHandIK(!free && usesIK(), hardSet);
        }

        if (free)
        {
            playerAnimator.CrossFade("Arm Empty", 0.25f, 1, 0);
            currentWeaponObject.FreeArm();
        }
        else
        {
            currentWeaponObject.SetArmState();
        }
    }

    /// <summary>
    /// Ends a switch started by SelectWeapon or HolsterWeapon and turns weapon use back on.
    /// </summary>
    public void WeaponEquipted()
    {
        isSwitchingWeapon = false;
        EnableWeaponControl(true);
    }

    /// <summary>
    /// Aiming moves the weapon to the aim position for dir, and releasing returns it to Default.
    /// Only the local player moves the camera rig.
    /// </summary>
    public void AimWeapon(bool aim, int dir = 0)
    {
        if (!isInitialized || currentWeaponObject == null)
            return;

        if (aim)
            currentWeaponObject.SetWeaponAimPosition(dir);
        else
            currentWeaponObject.SetWeaponPosition(WeaponObject.WeaponPosition.Default);

        if(isLocal)
            Singleton<GameCameraRig>.GetInstance().Aim(aim);

        // IK is forced in cover, while aiming, or for Locomotive with an IK weapon, but never
        // during a reload.
        ForceIK((shouldForceIk() || aim || (playerController.currentAbilityType == PlayerController.AbilityType.Locomotive && currentWeaponObject.usesIK)) && !currentWeaponObject.GetGun().isReloading());

        isAimingWeapon = aim;

        currentWeaponObject.SetArmState();
    }

    public bool shouldForceIk()
    {
       return playerController.currentAbilityType == PlayerController.AbilityType.Cover;
    }

    public void ForceIK(bool force)
    {
        if (!isInitialized || currentWeaponObject == null)
            return;

        currentWeaponObject.ForceIK(force);
    }

    /// <summary>
    /// True while aiming even when the weapon itself doesn't use IK.
    /// </summary>
    public bool usesIK()
    {
        return isInitialized && (isAimingWeapon || (currentWeaponObject != null && currentWeaponObject.usesIK));
    }

    public void CancelAllWeaponIKInvoke()
    {
        if (!currentWeaponObject)
            return;
        currentWeaponObject.CancelAllIKInvoke();
    }

    public void SetArmState()
    {
        if (!currentWeaponObject)
            return;

        currentWeaponObject.SetArmState();
    }

    /// <summary>
    /// Re-initializes grenades and every built weapon, then sets the index to -1 so no old weapon
    /// is unequipped. With switching allowed and no switch pending, the SelectWeapon(0) passes its
    /// guards as long as slot 0 holds an item.
    /// </summary>
    public void ResetWeapon()
    {
        if (!isInitialized)
            return;

        grenadeInventory.Initialize();

        foreach (KeyValuePair<string, WeaponObject> pair in allWeaponObjects)
        {
            pair.Value.ResetWeapon();
        }

        canSwitchWeapon = true;
        isSwitchingWeapon = false;
        currentWeaponIndex = -1;

        SelectWeapon(0);
    }
    #endregion
}
