using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

//this class allows instatiating of weapons based on a weapon object (weapon)
public class WeaponObject : SerializedMonoBehaviour
{
    //ik
    [FoldoutGroup("Ik")] [SerializeField] public bool usesIK;
    [FoldoutGroup("Ik")] [ShowIf("usesIK")] [SerializeField] public Transform ikPosition;
    
    //weapon id, position & holder type 
    [FoldoutGroup("Weapon Type")] [SerializeField] [Space(5f)] public WeaponType weaponType;
    [FoldoutGroup("Weapon Type")] [SerializeField] public FireType fireType;
    
    
    public enum WeaponPosition { Default, Aiming, AimingRight, AimingLeft}
    [FoldoutGroup("Dict")] [SerializeField] [Space(5f)] public Dictionary<WeaponPosition, WeaponLocalPoint> weaponLocalPoints;
    [Serializable]
    public class WeaponLocalPoint
    {
        public Vector3 position;
        public Vector3 eulerAngle;
    }
    
    public enum FireType { Revolver, Pistol, Rifle, Shotgun }
    
    [Space(5f)]
    [FoldoutGroup("Dict")] [SerializeField] public Dictionary<WeaponPartType,Transform> partLocation;
    [Space(4f)] [SerializeField] public GameObject weaponModel;

    //other client-side only variables
    private List<Transform> allHolsterPosition;
    private Transform handPosition;
    private PlayerAnimator playerAnimator;
    private Gun gun;
    
    //weapon state flags
    [ShowInInspector]
    public bool isHolsted { get; private set; }
    [ShowInInspector]
    private bool usingIk;

    public bool isAiming
    {
        get { return playerInventory.isAimingWeapon; }
    }
    
    //cached
    private PlayerInventory playerInventory;
    private PlayerController playerController;
    
    //dictionary to cache spawned attachment reference
    private Dictionary<WeaponPartType, GameObject> parts;
    //stat each slot's part added to the gun, taken back when another part takes the slot
    private Dictionary<WeaponPartType, WeaponStat> partStats = new Dictionary<WeaponPartType, WeaponStat>();
    private string weaponID;
    
    //called when the weapon is added to your inventory
    public void InitializeWeaponObject(PlayerInventory _playerInventory, PlayerController _playerController, PlayerAnimator _playerAnimator,Transform handPos,List<Transform> _holsterPosition,string _weaponID,bool _isMine)
    {
        // Layer 10 goes on the root and its direct children only; grandchildren keep their own
        // layer.
        this.gameObject.layer = 10;
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.layer = 10;
        }
        
        playerInventory = _playerInventory;
        handPosition = handPos;
        playerAnimator = _playerAnimator;
        playerController = _playerController;
        allHolsterPosition = _holsterPosition;
        
        
        
        transform.localPosition=Vector3.zero;
        transform.localRotation=Quaternion.identity;
        
        gameObject.SetActive(true);
        gun = GetComponent<Gun>();
        weaponID = _weaponID;
        // gunData is deep-copied from the shared weapon definition, so attachment stat changes
        // made by AddPart edit only this instance and never the definition.
        gun.gunData = Unbounded.MainUtilities.DeepCopy(WeaponManager.GetInstance().GetWeapon(weaponID).gunData);

        // Attachments are fitted only for the owning client here; LocalPartsInit fits them without
        // the ownership check.
        if (_isMine)
        {
            var weapon = WeaponManager.GetInstance().GetWeapon(weaponID);
            
            for (int i = 0; i < weapon.weaponPartsComponents.Count; i++)
            {
                var part = weapon.weaponPartsComponents[i].GetSelectedPart();
                // A selected part named "None" means an empty slot, so nothing is spawned for it.
                if (part.Name != "None")
                    AddPart(part.partType, part.Name, weaponID);
            }
        }
        
        GunData copyWep = Unbounded.MainUtilities.DeepCopy<GunData>(gun.gunData);
        // A second deep copy is handed to InitializeWeapon, separate from gun.gunData, and it keeps
        // the attachment changes made above.
        gun.InitializeWeapon(this.playerInventory, this, this.playerAnimator.transform, copyWep, _isMine);
        
        // Reload time is taken from the fire type, overwriting any value in the copied gunData,
        // and this happens after InitializeWeapon.
        gun.gunData.reloadTime = In_Game_WeaponManager.GetInstance().getReloadTime(fireType);
            
        // Every weapon starts holstered; Equip later decides whether the unholster is animated or
        // immediate.
        holster();
    }
    
    public void LocalPartsInit(string wepID)
    {
        var weapon = WeaponManager.GetInstance().GetWeapon(wepID);
            
        for (int i = 0; i < weapon.weaponPartsComponents.Count; i++)
        {
            var part = weapon.weaponPartsComponents[i].GetSelectedPart();
                // Unlike the owner path in InitializeWeaponObject, "None" parts are passed
                // through, so AddPart removes or resets the slot instead of skipping it.
                AddPart(part.partType, part.Name, wepID);
        }
    }
    //called to set the position of this weapon based on the state of the player
    public void SetWeaponPosition(WeaponPosition position)
    {
        // Any lookup failure, such as a position missing from weaponLocalPoints, falls back to the
        // Aiming entry; if Aiming is also missing, the catch block throws too.
        try
        {
            transform.localPosition = weaponLocalPoints[position].position;
            transform.localEulerAngles = weaponLocalPoints[position].eulerAngle;
        }catch {
            transform.localPosition = weaponLocalPoints[WeaponPosition.Aiming].position;
            transform.localEulerAngles = weaponLocalPoints[WeaponPosition.Aiming].eulerAngle;
        }
    }

    //called to set the position along with arm transisions (aiming)
    //dir == lastAimDir
    //set to remember the last aimDir, for instance when reloading when player is running while aiming, IK is turned off, therefore
    // we need to remember the direction so that when unreload, we return to the correct state
    //this needs to happen before aiming so that we know our pick
    int lastAimDir = 0;
    /// <summary>
    /// dir is expected to be -1, 0 or 1; any other value still updates lastAimDir but leaves the
    /// weapon where it is.
    /// </summary>
    public void SetWeaponAimPosition(int dir)
    {
        lastAimDir = dir;
        switch (dir)
        {
            case 0:
                SetWeaponPosition(WeaponPosition.Aiming);
                break;
            case 1:
                SetWeaponPosition(WeaponPosition.AimingRight);
                break;
            case -1:
                SetWeaponPosition(WeaponPosition.AimingLeft);
                break;
        }
    }

    public Gun GetGun()
    {
        return gun;
    }

    //forces the hand IK on or off for weapons that don't use IK by default
    public void ForceIK(bool setIk)
    {
        // Weapons that always use IK ignore this call, so forcing only affects weapons without
        // default IK.
        if (usesIK)
        {
            return;
        }

        usingIk = setIk;
        if (setIk)
        {
            playerAnimator.SetHandPoint(ikPosition);
        }

        playerAnimator.SetHandIK(setIk, true);
        SetArmState();
    }
    
    //**************IMPORTANT METHODS*****************
    //****All methods neccessary to change the state of this weapon*****
    //called when this weapon is switched to
    public float unHolsterTime=.25f;
    public void Equip(bool equip,bool hardSet = false,bool cancelIK = false)
    {
        if (equip)
        {
            // The hand point is set on every equip, even when no IK will be enabled.
            playerAnimator.SetHandPoint(this.ikPosition);
            
            if (usesIK)
            {
                playerAnimator.SetHandPoint(ikPosition);
            }
            else
            {
                ForceIK(playerInventory.shouldForceIk());
            }
                
            if (hardSet)
            {
                this.unHolster();
            }
            else if (isHolsted)
            {
                // A pending unHolster is cancelled first, so fast repeated equips never stack two
                // delayed unholsters.
                CancelInvoke("unHolster");
                
                playerAnimator.CrossFade("Equip_"+((int)weaponType).ToString(), 0.15f, 1);
                
                // The 0.15 s delay matches the crossfade length of the equip animation, so the
                // weapon moves to the hand as the blend ends.
                Invoke("unHolster", 0.15f);
            }
            else
            {
                this.unHolster();
            }
            
            
        }
        else
        {
            // The arm lock is released only when IK was forced on a weapon that does not use IK by
            // default.
            if(!usesIK&& usingIk){playerAnimator.SetBool("Arm Lock", false);}
            
            //cancel reload if we are reloading
            if (gun.isReloading())
            {
                // A running reload is cancelled before holstering, so it cannot finish while the
                // weapon is put away.
                gun.cancelReload();
            }
            this.holster();
            this.CancelAllIKInvoke();
            playerAnimator.SetHandIK(false,true);
        }
        // The Gun is told about selection on both paths, after all visual state has changed.
        this.gun.Select(equip);
    }
    
    //this method can be called to holster this weapon
    private void holster()
    {
        //set weapon holster position
        if (weaponType == WeaponType.TwoHanded)
        {
            // Holster slot 0 holds two-handed weapons and slot 1 holds all others, so the list
            // needs at least two entries.
            transform.SetParent(allHolsterPosition[0]);
        }
        else
        {
            transform.SetParent(allHolsterPosition[1]);
        }
        
        transform.localPosition=Vector3.zero;
        transform.localRotation=Quaternion.identity;
      
        //update holster state
        isHolsted = true;
    }
    
    //called when this weapon is used for attack
    public virtual bool Use()
    {
        //If we are using camel cover, we want to be able to fire center aim
        bool usingCenterAim = playerController.currentAbilityType == PlayerController.AbilityType.Cover;
        bool aimCenter = false;
        // Fire with aimCenter set (passed to Gun.Fire as skipRay) only when the current ability is
        // Cover and the cover state is AimCenter.
        if (usingCenterAim &&
            (playerController.GetAbility(PlayerController.AbilityType.Cover) as CoverAbility).coverState ==
            CoverAbility.CoverState.AimCenter)
        {
            aimCenter = true;
        }
        
        //try to fire the weapon
        bool used = FireWeapon(aimCenter);
        //if fireweapon returned true, that means that we are actually firing our gun
        if (used)
        {
            // The shoot animation plays on layer 3 only when the gun actually fired, and is chosen
            // by fire type.
            playerAnimator.CrossFade("Shoot_" + ((int)fireType).ToString(), 0.1f, 3);
        }
        
        return used;
    }
    
    public void ProxyReload()
    {
        DisableIK(true);
        // IK comes back after the reload-type IK length, which can be shorter than the full reload
        // time that triggers ProxyReloaded.
        Invoke("EnableIK", In_Game_WeaponManager.GetInstance().GetWeaponReloadType(fireType).reloadIKLength );
        Invoke("ProxyReloaded",  In_Game_WeaponManager.GetInstance().getReloadTime(fireType) );
        playerAnimator.CrossFade("Reload_"+((int)fireType).ToString(),0.1f,1,0f,0.15f);
    }

    void ProxyReloaded()
    {
        if (playerInventory.isAimingWeapon)
        {
            SetWeaponAimPosition(lastAimDir);
        }
        else
        {
            SetWeaponPosition(WeaponPosition.Default);
        }

        SetArmState();
    }

    public void ProxyUse(Vector3 position,Vector3 forward)
    {
       
        // Remote shots choose the shoot animation by weapon type, unlike Use, which chooses it by
        // fire type.
        playerAnimator.CrossFade("Shoot_"+((int)weaponType).ToString(),0.1f,3);
    }
    
    public void ProxyUse()
    {
        playerAnimator.CrossFade("Shoot_"+((int)weaponType).ToString(),0.1f,3);
        gun.proxyFire();
    }

    public void ProxyUse_Multiple(Vector3[] position, Vector3[] forward)
    {
        playerAnimator.CrossFade("Shoot_"+((int)weaponType).ToString(),0.2f,3);
    }
    /// <summary>When reloading is clicked, we do all the client checks before reloading visually</summary>
    public void Reload()
    {
        //If We can't reload on the client, then get out of the method and don't anything
        if (gun.canReload() == false)
        {
            return;
        }

        // The gun reloads before any visuals change, so canReload has already gated every step
        // below.
        gun.ReloadGun();

        DisableIK(true);

        playerAnimator.CrossFade("Reload_" + ((int)fireType).ToString(), 0.1f, 1, 0f, 0.15f);
        // This mirrors ProxyReload, but EnableIK returns early while the gun is still reloading.
        Invoke("EnableIK", In_Game_WeaponManager.GetInstance().GetWeaponReloadType(fireType).reloadIKLength);
        
        playerInventory.ReloadWeapon();
    }

    //for resetting state in all animator
    /// <summary>If the reload functions were successful, we will use this method to visually reload </summary>
    public void Reloaded()
    {
        if (playerInventory.isAimingWeapon)
        {
            SetWeaponAimPosition(lastAimDir);
        }
        else
        {
            SetWeaponPosition(WeaponPosition.Default);
        }

        SetArmState();
    }

    public void EnableIK()
    {
        // No hand IK comes back during a reload; Reloaded and SetArmState reapply state
        // afterwards.
        if (gun.isReloading()) { return; }
        // IK turns on when aiming, when the weapon always uses IK, or when IK was already forced
        // on it.
        if (playerInventory.isAimingWeapon || usesIK || usingIk)
        {
            playerAnimator.UnlockHandIK();
            
            playerAnimator.SetHandIK(true, false);
            
            usingIk = true;
        }else if (playerInventory.shouldForceIk())
        {
            playerInventory.ForceIK(true);
        }
    }

    public void DisableIK(bool hard=false)
    {
        usingIk = false;
        playerAnimator.SetHandIK(false, hard);
    }
    
    //called when this weapon is selected
    public void unHolster()
    {
        //set hand bone as parent, and reset its local position and rotation
        this.transform.SetParent(handPosition);

        if (playerInventory.isAimingWeapon)
        {
            SetWeaponAimPosition(lastAimDir);
        }
        else
        {
            SetWeaponPosition(WeaponPosition.Default);
        }
        
        // Scale is reset because the hand bone parent may be scaled differently from the holster.
        transform.localScale=Vector3.one;

        //if uses ik, enable it
        if (usesIK)
        {
            var reloadType = In_Game_WeaponManager.GetInstance().GetWeaponReloadType(fireType);
            float aimIK = reloadType.aimEquiptIK;
            float equiptIK = reloadType.equiptIK;
            // The IK delay depends on whether the player enters the equip while aiming, and uses
            // per-fire-type timings.
            Invoke("EnableIK", playerInventory.isAimingWeapon ? aimIK : equiptIK);
        }
        else if (playerInventory.isAimingWeapon)
        {
            //Forces IK onto the player
            ForceIK(true);
        }else{DisableIK(true);}
        

        //set arm state immediately after unholstering if we are a one handed weapon
        if (weaponType == WeaponType.OneHanded) { SetArmState(); }
        
        // Completion is reported after unHolsterTime, which CancelAllIKInvoke can cancel.
        Invoke("WeaponEquipted",unHolsterTime);
        //set unholstered state
        this.isHolsted=false;

    }

    /// <summary>Method needed with bolt-action rifle animation, calling it directly from the animation</summary>
    //如果正在换掉武器,
    public void FreeArm()
    {
        // Only the local player reports completion, and only during a weapon switch, so the
        // inventory switch can end before the animation does.
        if (playerInventory.isSwitchingWeapon && playerController.isLocal)
        {
            playerInventory.WeaponEquipted();
        }
        
    }

    //called when this weapon is unholstered to set the arm state
    public void SetArmState()
    {
        if (gun.isReloading()) { return; }
        
        PlayerController.AbilityType currentAbility = playerController.currentAbilityType,nextAbility = playerController.nextAbilityType;
        // Climbing, current or about to start, always empties the arms, even while aiming.
        if (nextAbility == PlayerController.AbilityType.Climb || currentAbility == PlayerController.AbilityType.Climb)
        {
            playerAnimator.CrossFade("Arm Empty", 0.1f, 1);
            return;
        }
        if (isAiming)
        {
            playerAnimator.CrossFade("Aim_" + ((int) weaponType).ToString(), 0.2f, 1);
        }
        else
        {
            // goingIntoCover is true whenever the next ability is Cover, whatever the current ability is.
            bool goingIntoCover = currentAbility == PlayerController.AbilityType.Cover && nextAbility == PlayerController.AbilityType.Cover;
            goingIntoCover |= (currentAbility != PlayerController.AbilityType.Cover && nextAbility == PlayerController.AbilityType.Cover);
            // For weapon type 0 without IK going into cover, the "Hold_0_0" variant is used
            // instead of "Hold_0".
            string twoHandedCheck = weaponType == WeaponType.TwoHanded && goingIntoCover && !usesIK? "0_" : String.Empty;
            playerAnimator.CrossFade("Hold_" + twoHandedCheck+((int) weaponType).ToString(), 0.2f, 1);
        }
    }

    private void WeaponEquipted()
    {
        // Two-handed weapons set their arm pose only here, after the unholster delay.
        if (weaponType == WeaponType.TwoHanded) {
            SetArmState();
        }
        if (playerController.isLocal)
        {
            playerInventory.WeaponEquipted();
        }
    }
    
    /// <summary>
    /// Called when the current weapon's animation is interrupted
    /// </summary>
    public void CancelReload()
    {
        //Cancels the player's reload as well
        if (gun.isReloading())
        {
            gun.cancelReload();
        }
        
    }

    /// <summary>When the player respawns, we reset all the weapon stats</summary>
    //When respawning, we need to reset the weapon to ensure that they will spawn with full health, as well as change state
    public void ResetWeapon()
    {
        gun.ResetWeapon();
    }
    
    //this method can be called to fire visible weapon
    //This is the method that the player uses to fire a bullet when the primary fire button being pressed
    bool FireWeapon(bool skipRay = false)
    {
        return gun.Fire(skipRay);
    }


    //Method for switching out the attachments. Add on spawns and sets the attachment in its slot. 
    //If the currentPart is being replaced by this new part, we destroy it and add on it precise location, along with replacing it in the parts dictionary
    //If the current part is missing, we just add that part on the weapon
    //UPDATE, This will now edit the weapons fire multipliers based on the addition of these parts, this way, when a player selects what they want for their weapon
    //The weapon will update with that one instance, so they don't have to reselect constantly
    public void AddPart(WeaponPartType partToAdd, string key, string _weaponID = "")
    {
        if (parts == null)
        {
            parts = new Dictionary<WeaponPartType, GameObject>();
        }

        if (String.IsNullOrEmpty(_weaponID))
        {
            _weaponID = weaponID;
        }

        // The stat of the part leaving the slot is taken back first, so a swap, a removal or the
        // same part added again leaves only the slot's new part's stat on the weapon.
        if (gun != null && partStats.ContainsKey(partToAdd))
        {
            if (partStats[partToAdd] != null)
                UpdateWeaponStat(new WeaponStat { statsToUpdate = partStats[partToAdd].statsToUpdate, value = -partStats[partToAdd].value });
            partStats.Remove(partToAdd);
        }
        
        // "None" clears the slot: parts are destroyed, but camo instead restores the weapon's
        // default material.
        if (key == "None")
        {
            if (partToAdd != WeaponPartType.Camo)
            {
                if (parts.ContainsKey(partToAdd))
                {
                    Destroy(parts[partToAdd]);
                    parts.Remove(partToAdd);
                }
                if (partToAdd == WeaponPartType.Sight) { hasScope = false; }
            }
            else
            {
                //set material to default (or we could cache the materials on the instantiation of the weapon and use those initial materials)
                if (weaponModel.GetComponent<MeshRenderer>())
                {
                    var weaponMaterial = WeaponViewManager.GetInstance().GetWeaponMaterial(_weaponID);
                    weaponModel.GetComponent<MeshRenderer>().material = weaponMaterial;
                }
            }
        }
        else
        {
            // Stats are skipped before a Gun is cached; the stat is kept so it can be taken back.
            if (gun != null)
            {
                partStats[partToAdd] = WeaponPartViewHolderManager.GetInstance().GetWeaponStat(partToAdd, key);
                UpdateWeaponStat(partStats[partToAdd]);
            }

            switch (partToAdd)
            {
                case WeaponPartType.Camo:
                    //Set weapon material to appropriate material
                    if(weaponModel.GetComponent<MeshRenderer>())
                    {
                        var partmaterials = WeaponPartViewHolderManager.GetInstance().GetPartMaterial(partToAdd, key);
                        weaponModel.GetComponent<MeshRenderer>().material = partmaterials;
                    }
                    break;
                case WeaponPartType.Muzzle:
                    // This calls the two-argument private overload, which replaces any existing
                    // object in that slot.
                    AddPart(WeaponPartType.Muzzle, key);
                    break;
                case WeaponPartType.Sight:
                    // hasScope is set while a sight is fitted; a "None" sight or ClearParts clears it.
                    hasScope = true;
                    AddPart(WeaponPartType.Sight, key);
                    break;
                case WeaponPartType.Grip:
                    AddPart(WeaponPartType.Grip, key);
                    break;
                default:
                    break;
            }
        }
    }

    private void AddPart(WeaponPartType partToAdd, string key)
    {
        GameObject partPrefab = WeaponPartViewHolderManager.GetInstance().GetPartGameObject(partToAdd, key);
        // The old part is destroyed before the new one is placed, so each slot holds at most one
        // object and parts.Add cannot hit a duplicate key.
        if (parts.ContainsKey(partToAdd))
        {
            Destroy(parts[partToAdd]);
            parts.Remove(partToAdd);
        }

        AddPartInPoint(partToAdd, partPrefab);
    }

    public bool hasScope=false;
    
    //method for iterating through the list of parts and clearing the weapon, used on respawn, local class
    //Destroy all our attachments out of our active weapon and reset all the material to default
    public void ClearParts()
    {
        if (parts != null)
        {
            //Destory all the storred gameobjects for our attachments
            foreach (KeyValuePair<WeaponPartType, GameObject> part in parts)
            {
                Destroy(part.Value);
            }

            //clear the parts of our attachmnents
            parts.Clear();
            hasScope = false;
        }
    }

    //When an Update of the Weapon Parts is required, this method will handle the different types of stat, and assign the required additional stat
    private void UpdateWeaponStat(WeaponStat weaponStat)
    {
        // Parts without a stat entry change only visuals.
        if (weaponStat == null) { return; }
        
        switch (weaponStat.statsToUpdate)
        {
            case WeaponStatList.None:
                break;
            case WeaponStatList.Damage:
                gun.gunData.weaponDamage += (int) weaponStat.value;
                break;
            case WeaponStatList.FireRate:
                gun.gunData.fireRate += weaponStat.value;
                break;
            case WeaponStatList.Recoil:
                // Recoil stats lower kickAmount, so a positive value means less kick.
                gun.gunData.kickAmount -= weaponStat.value;
                break;
            case WeaponStatList.Range:
                gun.gunData.range += weaponStat.value;
                break;
            case WeaponStatList.Accuracy:
                gun.gunData.accuracy += weaponStat.value;
                break;
            case WeaponStatList.Capacity:
                gun.gunData.capacity += (int) weaponStat.value;
                break;
            case WeaponStatList.Silencer:
                //Modify the weapons audio source 

                gameObject.GetComponent<AudioSource>().pitch = 1f;
                gameObject.GetComponent<AudioSource>().volume = 0.5f;
                gameObject.GetComponent<AudioSource>().maxDistance = 20;
                break;
            default:
                break;
        }
    }

    //Method that takes in a partType and a gameObject, and places a copy of the part's GameObject at its point
    private void AddPartInPoint(WeaponPartType partToAdd, GameObject partPrefab)
    {
        if (partLocation.ContainsKey(partToAdd))
        {
            GameObject partObject = Instantiate(partPrefab);
            if (partObject == null)
            {
                Debug.LogWarning("GameObject does not exist!");
                return;
            }

            // worldPositionStays is false, so the part keeps its prefab local offset relative to
            // the slot point.
            partObject.transform.SetParent(partLocation[partToAdd], false);
            parts.Add(partToAdd, partObject);
        }
        else
        {
            Debug.LogWarning("Key not found: " + partToAdd);
        }
    }


       
    
    //this is a temporary method for determining where to place attachments on the active weapon. 
    //Each weapon should have points configured to represent each weapon type, when added, they should be instantiate
    [Sirenix.OdinInspector.Button()]
    private void GetAttachment()
    {
        if (partLocation == null)  
        {
            partLocation = new Dictionary<WeaponPartType, Transform>();
        }

        // Only direct children of the model's first child are scanned; Add throws if two children
        // match the same part type.
        for (int i = 0; i < weaponModel.transform.GetChild(0).childCount; i++)
        {
            Transform child = weaponModel.transform.GetChild(0).GetChild(i);

            // Camo has no mount point, so names containing it are skipped before the other checks.
            if (child.name.Contains(WeaponPartType.Camo.ToString()))
            {
                continue;
            }

            if (child.name.Contains(WeaponPartType.Grip.ToString()))
            {
                partLocation.Add(WeaponPartType.Grip, child);
            }
            else if (child.name.Contains(WeaponPartType.Muzzle.ToString()))
            {
                partLocation.Add(WeaponPartType.Muzzle, child);
            }
            else if (child.name.Contains(WeaponPartType.Sight.ToString()))
            {
                partLocation.Add(WeaponPartType.Sight, child);
            }
        }
    }
    
    /// <summary>Reset all the invoke states of the weapon object.</summary> <remarks>
    /// Important to do when we are changing weapons or dying. This is necessary for the player's immediate actions after they respawn and are given a new state.</remarks>
    //function to cancel all unhosteer, enable ik, and weapon equipted invoke states on the weapon object
    public void CancelAllIKInvoke()
    {
        // Every delayed call is cancelled, including ProxyReloaded, so none can fire after a
        // weapon change or death.
        CancelInvoke("WeaponEquipted");
        CancelInvoke("unHolster");
        CancelInvoke("EnableIK");
        CancelInvoke("ProxyReloaded");
        playerAnimator.UnlockHandIK();
        playerAnimator.SetHandIK(false, true);
    }
}
