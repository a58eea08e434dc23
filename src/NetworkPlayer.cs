/*
 * Runs one networked player on every client, where photonView.isMine tells the owning copy from
 * the copies other clients see. On the owner, quickInit builds the character, HUD, hitboxes and
 * abilities at once. On any other client it sends GetNetworkPlayerData to the owner, which starts
 * SendNetworkPlayerData. That coroutine sends one Set* RPC at a time and waits after each until
 * the requester answers through ConfirmData and ConfirmInitData. After that, Update and
 * OnPhotonSerializeView drive the copy from streamed position, yaw and animator values, and
 * hasInit gates that work. Death runs OnKilled, then OnDeath and timed Invokes, and revival resets
 * the owner before broadcasting ReviveRemotePlayer.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Smooth;
using System;
using System.Collections;
using System.Collections.Generic;
using Unbounded;
using UnityEngine;

/// <summary>
/// One instance exists per player on each client; the same component plays owner or proxy depending
/// on myPhotonView.isMine.
/// </summary>
public class NetworkPlayer : Photon.PunBehaviour
{
    /// <summary>
    /// The two models are the inspector settings that quickInit wraps in position and rotation
    /// control objects; UpdatePosition and UpdateRotation also read their SynchronizeEnabled flags
    /// directly.
    /// </summary>
    [SerializeField, ShowIf("showPhotonTransform", true)]
    public PhotonTransformViewPositionModel m_PositionModel = new PhotonTransformViewPositionModel();
    [SerializeField, ShowIf("showPhotonTransform", true)]
    public PhotonTransformViewRotationModel m_RotationModel = new PhotonTransformViewRotationModel();

    public Unbounded.Team myTeam;
    public float ExplosionForce = 15;
    public float BulletForce = 10;

    public bool showPhotonTransform;
    public HitboxController hitboxController;
    /// <summary>
    /// Set in OnDeath and cleared by either revive coroutine; while true, incoming ability and
    /// sub-state RPCs are ignored.
    /// </summary>
    bool _isDead;
    public bool isDisabled;
    [SerializeField]
    public float Velocity { get; private set; }
    /// <summary>
    /// Holds the sign of the last nonzero sideways motion, +1 or -1, and keeps its previous value
    /// when the horizontal component is exactly 0.
    /// </summary>
    public int playerDir;
    /// <summary>
    /// Toggled through ShouldUpdatePosition and ShouldUpdateRotation; when false, the proxy stops
    /// applying streamed position or rotation, but animation values are still computed.
    /// </summary>
    bool _shouldUpdatePosition = true;
    bool _shouldUpdateRotation = true;

    PhotonTransformViewPositionControl m_PositionControl;
    PhotonTransformViewRotationControl m_RotationControl;

    [ShowIf("showPhotonTransform", true), ShowInInspector]
    public bool isUpdatingPosition => _shouldUpdatePosition;
    [ShowIf("showPhotonTransform", true), ShowInInspector]
    public bool isUpdatingRotation => _shouldUpdateRotation;

    /// <summary>
    /// On proxies this holds the byte read in SerializeAnimator, which the owner wrote as its
    /// controller's forwardAmount times 3, so a value of 1 arrives as 3.
    /// </summary>
    public int forwardAmount { get; private set; }
    [ShowInInspector]
    public bool isDead { get { return _isDead; } }

    DamageReceiver dmReceiver;
    PlayerAnimator playerAnimator;
    PlayerInventory playerInventory;
    PlayerController playerController;
    CharacterModel characterModel;
    public LocomotiveAbility locomotiveAbility;
    public CoverAbility coverAbility;

    public Transform myTransform { get; private set; }
    public int WeaponIndex { get { return playerInventory.currentWeaponIndex; } }
    public PhotonView myPhotonView;
    float vSpineAngle;
    /// <summary>
    /// hasInit becomes true after the owner's full setup, or on a proxy when the Ability or
    /// Suficient init data arrives; Update, serialization and the incoming state RPCs all wait on
    /// it.
    /// </summary>
    bool hasInit;
    /// <summary>
    /// Guards quickInit so it runs once, even when both public initializers are called.
    /// </summary>
    bool initBegun;
    /// <summary>
    /// Set to the killer's camera target in OnDeath and to this player's own target on revive, then
    /// read by SetCameraOnPlayerTarget when its Invoke fires.
    /// </summary>
    Transform newCameraTarget;
    int initCount;
    /// <summary>
    /// Created only on the owner side, keyed by the requesting client's player ID; false means the
    /// coroutine is waiting, and ConfirmInitData flips it to true.
    /// </summary>
    Dictionary<int, bool> playerInitComfirmation;
    /// <summary>
    /// Caches components and the position and rotation controls, then splits: the owner (or a test
    /// run) builds everything locally, while a proxy only asks the owner for its data.
    /// </summary>
    private void quickInit()
    {
        if (initBegun)
        {
            return;
        }
        initBegun = true;

        myPhotonView = this.photonView;
        m_PositionControl = new PhotonTransformViewPositionControl(m_PositionModel);
        m_RotationControl = new PhotonTransformViewRotationControl(m_RotationModel);

        playerInventory = GetComponent<PlayerInventory>();
        playerController = GetComponent<PlayerController>();

        dmReceiver = GetComponent<DamageReceiver>();
        // Every copy subscribes to its damage receiver, so a kill reported on any client runs the
        // ragdoll and death handling there.
        dmReceiver.onKilled += OnKilled;

        if (myPhotonView.isMine || RougeGameManager.GetInstance().isTesting)
        {
            playerInitComfirmation = new Dictionary<int, bool>();
            playerController.InitializeController();

            myTransform = playerController.myTransform;
            // In test runs MatchNetworkManager registration, MasterInit and hitbox setup are all
            // skipped.
            if (!RougeGameManager.GetInstance().isTesting)
            {
                dmReceiver.MasterInit(myTransform);
            }
            bl_HudManager.instance.SetLocalPlayer(myTransform);

            playerAnimator = myTransform.GetComponent<PlayerAnimator>();
            characterModel = myTransform.GetComponent<CharacterModel>();

            characterModel.InitializeCharacterModel(playerController);
            // The local player is tagged and put on layer 10, while proxies are put on layer 20 in
            // SetCharacterData.
            myTransform.gameObject.tag = "Main Player";
            myTransform.gameObject.SetLayerRecursively(10);

            _isDead = false;
            isDisabled = false;
            // On the owner this mainly lets OnPhotonSerializeView start writing, because Update
            // returns early for owned views.
            hasInit = true;

            if (!RougeGameManager.GetInstance().isTesting)
            {
                characterModel.InitializeHitBox(myTeam, dmReceiver, myPhotonView.isMine);
            }
            dmReceiver.Initialize();

            locomotiveAbility = playerController.GetAbility(PlayerController.AbilityType.Locomotive) as LocomotiveAbility;
            coverAbility = playerController.GetAbility(PlayerController.AbilityType.Cover) as CoverAbility;

            AudioManager.GetInstance().PlaySound(AudioManager.GameSoundEventType.Spawn);

            playerAnimator.SetLookAtTransform(GameCameraRig.GetInstance().aimTarget);
        }

        else
        {
            // Sends this client's player ID to the owner only, so the owner's reply RPCs and
            // confirmations can target this client.
            myPhotonView.RPC("GetNetworkPlayerData", myPhotonView.owner, PhotonNetwork.player.ID);
        }
    }
    /// <summary>
    /// Both initializers do the same thing; the team must be set before quickInit because
    /// InitializeHitBox receives it.
    /// </summary>
    public void InitializeNetworkPlayer(Team _myTeam)
    {
        myTeam = _myTeam;
        quickInit();
    }
    public void InitializeRemoteNetworkPlayer(Team _myTeam)
    {
        myTeam = _myTeam;
        quickInit();
    }

    /// <summary>
    /// Lets a proxy redo its character model setup with the owner's context once the local player
    /// exists; it returns early for owned views or when the proxy's model or controller has not
    /// been built yet.
    /// </summary>
    public void InitializeRemoteAboutOwner()
    {
        if (myPhotonView.isMine)
        {
            return;
        }
        // Team.Free never counts as the same team, so two free players are treated as opponents.
        bool sameTeam = myTeam != Team.Free && myTeam == MatchNetworkManager.GetInstance().OwnerPlayersTeam;

        if (characterModel == null || playerController == null)
        {
            Debug.Log("Cannot Initialize player Yet!");
            return;
        }

        // Stops this proxy's CharacterController from colliding with the local player's, and only
        // when the local player transform is already known.
        if (MatchNetworkManager.GetInstance().myPlayerTransform != null)
            Physics.IgnoreCollision(myTransform.GetComponent<CharacterController>(), MatchNetworkManager.GetInstance().myPlayerTransform.GetComponent<CharacterController>());

        characterModel.InitializeCharacterModel(myPhotonView.owner.NickName, playerController,
                                                MatchNetworkManager.GetInstance().getOwnerObject(), sameTeam);
    }

    /// <summary>
    /// Runs on the owner; each requesting client gets its own coroutine and its own dictionary
    /// entry.
    /// </summary>
    [PunRPC]
    void GetNetworkPlayerData(int playerID)
    {
        StartCoroutine(SendNetworkPlayerData(playerID));
    }

    /// <summary>
    /// Packs the selected character's base set name and ID into a CharacterDataInit and returns its
    /// serialized bytes.
    /// </summary>
    [PunRPC]
    private byte[] GetCharacterData()
    {
        CharacterDataInit data = new CharacterDataInit
        {
            baseName = CharacterManager.GetInstance().selectedCharacter.baseSetName,
            variationIndex = CharacterManager.GetInstance().selectedCharacter.characterID,
        };

        return data.Serializer();
    }

    /// <summary>
    /// Returns the primary weapon ID at index 0 and the secondary at index 1; SendNetworkPlayerData
    /// passes them to SetWeaponData in that order.
    /// </summary>
    [PunRPC]
    private string[] GetWeaponData()
    {
        return new string[]
        {
            WeaponManager.GetInstance().GetSelectedWeapon(true).weaponID,
            WeaponManager.GetInstance().GetSelectedWeapon(false).weaponID
        };
    }

    /// <summary>
    /// Runs on the owner with the requester's ID; assignment through the indexer also creates the
    /// key if it is missing.
    /// </summary>
    [PunRPC]
    private void ConfirmInitData(int playerId)
    {
        playerInitComfirmation[playerId] = true;
    }
    /// <summary>
    /// Uses the indexer read, which throws KeyNotFoundException for an ID with no entry, so it is
    /// polled only while the coroutine holds that entry.
    /// </summary>
    bool hasConfirmed(int playerID) { 
        return playerInitComfirmation[playerID];
    }

    /// <summary>
    /// The order matters: character data comes first because SetCharacterData builds the proxy's
    /// transform, model and abilities, which the later weapon, ability, aiming and part steps rely
    /// on. Each step resets the flag to false, sends one RPC, and yields until the requester
    /// confirms. So a lost confirmation halts the sequence at that step.
    /// </summary>
    IEnumerator SendNetworkPlayerData(int playerId)
    {
        // Add throws ArgumentException if the same player asks again while its earlier sequence is
        // still running, because the entry is removed only at the end.
        playerInitComfirmation.Add(playerId, false);
        playerInitComfirmation[playerId] = false;

        string characterID = CharacterManager.GetInstance().selectedCharacter.characterID;
        myPhotonView.RPC("SetCharacterData", PhotonPlayer.Find(playerId), characterID, myTransform.position);
        // The first confirmation is sent from inside the requester's RemoteInitializeController
        // callback, so this wait lasts until the requester has finished building its proxy.
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;

        var weapons = GetWeaponData();
        myPhotonView.RPC("SetWeaponData", PhotonPlayer.Find(playerId), weapons[0], weapons[1]);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;

        // The weapon index is sent as a byte, so only indices 0 to 255 survive the cast unchanged.
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.SelectedWeapon, (byte)playerInventory.currentWeaponIndex);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;

        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.Ability, (byte)playerController.GetNetworkInitAbility());
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;

        // The receiver reads this byte against its current ability: 0 means aiming in locomotion,
        // and in cover 0, 1, 5 and any other value have their own meanings.
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.Aiming, playerController.isAiming());
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;

        // The receiver ignores the value 1 and only makes sure hasInit is set.
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.Suficient, (byte)1);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        // Attachment data is read only after the core steps; the primary weapon's camo, grip and
        // sight go to slot 0 and the secondary's to slot 1.
        var primaryWeaponData = WeaponManager.GetInstance().getSelectedWeaponNetworkData(true);
        var secondaryWeaponData = WeaponManager.GetInstance().getSelectedWeaponNetworkData(false);
        playerInitComfirmation[playerId] = false;
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.P_selectedCamo, primaryWeaponData.selectedCamo);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.P_selectedGrip, primaryWeaponData.selectedGrip);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.P_selectedSight, primaryWeaponData.selectedSight);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.S_selectedCamo, secondaryWeaponData.selectedCamo);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.S_selectedGrip, secondaryWeaponData.selectedGrip);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.S_selectedSight, secondaryWeaponData.selectedSight);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        playerInitComfirmation[playerId] = false;
        // Done does nothing on the receiver, but it is still confirmed, so the entry is removed
        // only after the requester has handled every earlier step.
        myPhotonView.RPC("SetInitilizationData", PhotonPlayer.Find(playerId), (byte)InitializationType.Done, (byte)0);
        yield return new WaitUntil(() =>
        {
            return hasConfirmed(playerId);
        });

        // Removing the entry lets the same player ID start a fresh sequence later without Add
        // throwing.
        playerInitComfirmation.Remove(playerId);

        Debug.Log("Initialization Sequence completed");
    }

    /// <summary>
    /// Runs on the requester; the proxy is built asynchronously, and everything here happens in the
    /// completion callback, with confirmation sent first.
    /// </summary>
    [PunRPC]
    private void SetCharacterData(string characterID, Vector3 currPosition)
    {
        playerController.RemoteInitializeController(characterID, () =>
        {
            ConfirmData();
            myTransform = playerController.myTransform;
            myTransform.position = currPosition;

            // The proxy's CharacterController is disabled, so its transform is moved only by
            // UpdatePosition and UpdateRotation.
            myTransform.gameObject.SetLayerRecursively(20);
            playerController.EnableCharacterController(false);

            bool sameTeam = myTeam != Team.Free && myTeam == MatchNetworkManager.GetInstance().OwnerPlayersTeam;

            playerAnimator = myTransform.GetComponent<PlayerAnimator>();
            characterModel = myTransform.GetComponent<CharacterModel>();
            characterModel.InitializeCharacterModel(myPhotonView.owner.NickName, playerController,
                                                    MatchNetworkManager.GetInstance().getOwnerObject(), sameTeam);
            // The damage receiver is initialized before the hitboxes are built with isMine false,
            // matching the order the owner uses.
            dmReceiver.Initialize();
            characterModel.InitializeHitBox(myTeam, dmReceiver, myPhotonView.isMine);

            playerAnimator.SetLayerWeight((int)PlayerAnimator.AnimationLayer.ArmAdditive, .5f);

            locomotiveAbility = playerController.GetAbility(PlayerController.AbilityType.Locomotive) as LocomotiveAbility;
            coverAbility = playerController.GetAbility(PlayerController.AbilityType.Cover) as CoverAbility;

            _isDead = false;
            isDisabled = false;

            if (MatchNetworkManager.GetInstance().myPlayerTransform != null)
                Physics.IgnoreCollision(myTransform.GetComponent<CharacterController>(), MatchNetworkManager.GetInstance().myPlayerTransform.GetComponent<CharacterController>());

        });

    }

    /// <summary>
    /// Fills slot 0 with the primary and slot 1 with the secondary, sets up the proxy inventory,
    /// then confirms so the owner moves on.
    /// </summary>
    [PunRPC]
    private void SetWeaponData(string primaryWeapon, string secondaryWeapon)
    {
        playerInventory.addAndGenerateItem(0, primaryWeapon);
        playerInventory.addAndGenerateItem(1, secondaryWeapon);
        playerInventory.ProxyInit();

        ConfirmData();
    }

    /// <summary>
    /// Decodes the type byte and applies one piece of state; ConfirmData is called after every
    /// type, including CharacterSet and Weapon, which have no case, so the owner never stalls on
    /// them.
    /// </summary>
    [PunRPC]
    private void SetInitilizationData(byte dataType, byte data)
    {
        switch ((InitializationType)dataType)
        {
            case InitializationType.Ability:
                // From this point hasInit is true and Update starts moving the proxy; the ability
                // references are cached here if SetCharacterData has not set them yet.
                playerController.SetAbility((PlayerController.AbilityType)data, true);

                if (locomotiveAbility == null)
                {
                    locomotiveAbility = playerController.GetAbility(PlayerController.AbilityType.Locomotive) as LocomotiveAbility;
                    coverAbility = playerController.GetAbility(PlayerController.AbilityType.Cover) as CoverAbility;
                }
                hasInit = true;
                break;
            case InitializationType.SelectedWeapon:
                playerInventory.SelectWeapon(data, false);
                break;
            case InitializationType.Aiming:
                // Locomotive with 0 switches to aim locomotion. Cover with anything but 5 picks a
                // peek state: 0 is PeakingIdle, 1 is LeftPeakIdle, and any other value, such as 2
                // or 7, is RightPeakIdle. Every other combination leaves the state as it is.
                if (playerController.currentAbilityType == PlayerController.AbilityType.Locomotive && data == 0)
                {
                    locomotiveAbility.SetNetworkMovementState(LocomotiveAbility.NetworkMovementState.AimLocomotion);
                }
                else if (playerController.currentAbilityType == PlayerController.AbilityType.Cover && data != 5)
                {
                    CoverAbility.NetworkCoverState newState;
                    switch (data)
                    {
                        case 0:
                            newState = CoverAbility.NetworkCoverState.PeakingIdle;
                            break;
                        case 1:
                            newState = CoverAbility.NetworkCoverState.LeftPeakIdle;
                            break;
                        default:
                            newState = CoverAbility.NetworkCoverState.RightPeakIdle;
                            break;
                    }

                    coverAbility.SetNetworkNetworkState(newState);
                }
                break;
            case InitializationType.Suficient:
                if (!hasInit)
                {
                    hasInit = true;
                }
                break;
            case InitializationType.P_selectedCamo:
                playerInventory.GenerateWeaponPart(0, WeaponPartType.Camo, data);
                break;
            case InitializationType.P_selectedSight:
                playerInventory.GenerateWeaponPart(0, WeaponPartType.Sight, data);
                break;
            case InitializationType.P_selectedGrip:
                playerInventory.GenerateWeaponPart(0, WeaponPartType.Grip, data);
                break;
            case InitializationType.S_selectedCamo:
                playerInventory.GenerateWeaponPart(1, WeaponPartType.Camo, data);
                break;
            case InitializationType.S_selectedSight:
                playerInventory.GenerateWeaponPart(1, WeaponPartType.Sight, data);
                break;
            case InitializationType.S_selectedGrip:
                playerInventory.GenerateWeaponPart(1, WeaponPartType.Grip, data);
                break;
            case InitializationType.Done:
                break;
        }
        ConfirmData();
    }

    /// <summary>
    /// Sends this client's player ID to the owner only, matching the dictionary key that
    /// SendNetworkPlayerData waits on.
    /// </summary>
    void ConfirmData()
    {

        myPhotonView.RPC("ConfirmInitData", myPhotonView.owner, PhotonNetwork.player.ID);
    }

    /// <summary>
    /// Registers this component with MatchNetworkManager under the owner's player ID, except in
    /// test runs.
    /// </summary>
    public void Awake()
    {
        if (!RougeGameManager.GetInstance().isTesting)
        {
            MatchNetworkManager.GetInstance().RegisterRemoteNetworkPlayer(photonView.owner.ID, this, photonView.isMine);
        }
    }

    /// <summary>
    /// Only initialized proxies with a built transform and a live connection interpolate; owned
    /// views return at once.
    /// </summary>
    void Update()
    {
        if (!hasInit || photonView == null || photonView.isMine || !PhotonNetwork.connected || myTransform == null) return;

        UpdatePosition();
        UpdateRotation();
    }
    private void LateUpdate()
    {
        if (!hasInit || photonView == null || photonView.isMine || !PhotonNetwork.connected || myTransform == null) return;
    }

    /// <summary>
    /// Cancels the pending death and revive Invokes so they cannot fire on a destroyed object, then
    /// resets the indicator and damage HUD and fades the screen out.
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke("FadeIn");
        CancelInvoke("SetCameraOnPlayerTarget");
        CancelInvoke("Revive");

        bl_IndicatorManager.GetInstance().OnRevive();
        bl_HudDamageManager.GetInstance().OnRevive();

        PageManager.GetInstance().Fade(ScreenFadeComponent.FadeType.FadeOut, 1);
    }

    /// <summary>
    /// Position, then yaw, then animator values are handled in the same order for writing and
    /// reading, and the reader must consume the stream in exactly the order the writer filled it.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (!myTransform || !hasInit) return;

        m_PositionControl.OnPhotonSerializeView(myTransform.position, stream, info);
        m_RotationControl.OnPhotonSerializeView(myTransform.eulerAngles.y, stream, info);

        SerializeAnimator(stream);
    }

    /// <summary>
    /// On writing, sends the controller's forwardAmount tripled and cast to a byte, plus the spine
    /// angle; on reading, stores both for UpdatePosition and UpdateRotation.
    /// </summary>
    void SerializeAnimator(PhotonStream stream)
    {
        if (stream.isWriting)
        {
            stream.SendNext((byte)(playerController.forwardAmount * 3));
            stream.SendNext(playerController.vSpineAngle);
        }
        else
        {
            forwardAmount = (byte)stream.ReceiveNext();
            vSpineAngle = (float)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// Called by the owner to broadcast an ability switch to others, together with that ability's
    /// own initialization bytes.
    /// </summary>
    public void SetPlayerControllerAbility(PlayerController.AbilityType newAbility)
    {
        byte newAbilityCode = (byte)newAbility;
        byte[] content = playerController.GetAbility(newAbility).GetNetworkInitializationData();

        myPhotonView.RPC("SetPlayerControllerAbility", PhotonTargets.Others, newAbilityCode, content);
    }

    /// <summary>
    /// Ignored before init or while dead; the data is applied before SetAbility so the ability
    /// starts with the owner's values.
    /// </summary>
    [PunRPC]
    private void SetPlayerControllerAbility(byte _newAbility, byte[] content = null)
    {
        if (!hasInit || isDead)
        {
            return;
        }

        PlayerController.AbilityType newAbility = (PlayerController.AbilityType)_newAbility;
        playerController.GetAbility(newAbility).SetNetworkInitializationData(content);
        playerController.SetAbility(newAbility, true);
    }

    /// <summary>
    /// Broadcasts a sub-state change to other clients, where SetCurrentAbilityState applies it to
    /// whichever ability is current.
    /// </summary>
    public void SetCurrentSubState(byte newState, object content = null)
    {
        myPhotonView.RPC("SetCurrentAbilityState", PhotonTargets.Others, newState, content);
    }

    /// <summary>
    /// Pairs a sub-state byte with optional content bytes; content defaults to null.
    /// </summary>
    [Serializable]
    public class Network_SubState_Cache
    {
        public byte newState;
        public byte[] content;

        public Network_SubState_Cache(byte _newState, byte[] _content = null)
        {
            newState = _newState;
            content = _content;
        }
    }

    /// <summary>
    /// Applies the state to whatever ability is current on the proxy; it is dropped before init or
    /// while dead.
    /// </summary>
    [PunRPC]
    private void SetCurrentAbilityState(byte newState, byte[] content = null)
    {
        if (!hasInit || isDead)
        {
            return;
        }
        playerController.currentAbility.SetNetworkSubState(newState, content);
    }

    public void SetRotation(Quaternion rot) { }

    public void CompleteClear() { }
    public void ClearBuffer() { }
    public void addTeleportState(StatePUN statePun) { }

    #region Valoriables

    /// <summary>
    /// Turning updates off also zeroes the Horizontal and Vertical blend values at once so the
    /// proxy does not keep a walk cycle; if the animator is not built yet, only the flag is stored.
    /// </summary>
    public void ShouldUpdatePosition(bool updatePosition)
    {
        _shouldUpdatePosition = updatePosition;

        if (!updatePosition)
        {
            if (playerAnimator == null) return;
            playerAnimator.SetFloat("Horizontal", 0);
            playerAnimator.SetFloat("Vertical", 0);
        }
    }

    public void ShouldUpdateRotation(bool updateRotation)
    {
        _shouldUpdateRotation = updateRotation;
    }
    /// <summary>
    /// Gets the interpolated position from the control and applies it only when updates are on. It
    /// projects the move direction onto the proxy's forward and right axes for the blend values.
    /// Example: moving straight along the right axis gives horizontal 1 and vertical 0, which scale
    /// to 2 and 0, and playerDir becomes 1.
    /// </summary>
    void UpdatePosition()
    {
        if (!hasInit || !m_PositionModel.SynchronizeEnabled)
        {
            return;
        }

        Vector3 pos;
        bool lagging = m_PositionControl.UpdatePosition(myTransform.position, out pos, !_shouldUpdatePosition);

        if (_shouldUpdatePosition)
            myTransform.position = pos;

        var vertical = Vector3.Dot(myTransform.forward, m_PositionControl.moveDirection.normalized);
        var horizontal = Vector3.Dot(myTransform.right, m_PositionControl.moveDirection.normalized);

        Velocity = m_PositionControl.moveDirection.normalized.magnitude * 2;
        playerDir = horizontal > 0 ? 1 : horizontal < 0 ? -1 : playerDir;

        horizontal *= 2;
        vertical *= 2;

        playerAnimator.SetFloat("Horizontal", horizontal, .2f, Time.deltaTime);
        playerAnimator.SetFloat("Vertical", vertical, .2f, Time.deltaTime);
        playerAnimator.SetFloat("forwardAmount",forwardAmount, .1f);
    }
    /// <summary>
    /// Takes the target yaw from the rotation control, keeps the current pitch and roll, and slerps
    /// by deltaTime times rotSpeed. turnAmount is the remaining angle divided by 60 and doubled, so
    /// a 30 degree gap gives 1.0, negated when the slerped yaw is below the current yaw.
    /// </summary>
    void UpdateRotation()
    {
        if (!hasInit || !m_RotationModel.SynchronizeEnabled)
        {
            return;
        }

        if (_shouldUpdateRotation)
        {
            Quaternion newRot = Quaternion.Euler(new Vector3(myTransform.eulerAngles.x, m_RotationControl.GetYRotation(myTransform.rotation.y), myTransform.eulerAngles.z));

            Quaternion rot = Quaternion.Slerp(
                                myTransform.rotation,
                                newRot,
                                Time.deltaTime * m_RotationModel.rotSpeed
                                );

            float fAngle = Quaternion.Angle(
                                                  myTransform.rotation,
                                                  newRot
                                                  ) / 60;
            fAngle *= myTransform.rotation.eulerAngles.y <= rot.eulerAngles.y ? 1 : -1;
            fAngle *= 2;

            myTransform.rotation = rot;

            playerAnimator.SetFloat("turnAmount", fAngle, .15f);

            // Both abilities' spine angles are eased toward the streamed value, but only the
            // locomotive ability's spine is applied here.
            locomotiveAbility.vSpineAngle = Mathf.LerpAngle(locomotiveAbility.vSpineAngle, vSpineAngle, Time.deltaTime * 5);
            coverAbility.vSpineAngle = Mathf.LerpAngle(coverAbility.vSpineAngle, vSpineAngle, Time.deltaTime * 5);

            locomotiveAbility.SetSpine(locomotiveAbility.vSpineAngle);
        }
    }
    #endregion

    public void DisablePlayer()
    {
    }

    public void SetIndicator()
    {
    }

    /// <summary>
    /// Invoked 1.5 seconds after death to follow the killer, and 0.5 seconds after revive to follow
    /// this player again.
    /// </summary>
    void SetCameraOnPlayerTarget()
    {
        bl_IndicatorManager.GetInstance().OnRevive();
        bl_HudDamageManager.GetInstance().OnRevive();

        GameCameraRig.GetInstance().SetTargetTransform(newCameraTarget);
        PageManager.GetInstance().Fade(ScreenFadeComponent.FadeType.FadeOut, 0);
    }

    void FadeIn()
    {
        try
        {
            if (isDead) return;
            Debug.Log("Here1");
            PageManager.GetInstance().Fade(ScreenFadeComponent.FadeType.FadeIn, 0);
        }
        catch { }
    }

    void FadeOut()
    {
        PageManager.GetInstance().Fade(ScreenFadeComponent.FadeType.FadeOut, 0);
    }

    /// <summary>
    /// Ignored before init. Every client disables the animator, controller and box collider. Only
    /// the owner schedules the fade after 1 second, the camera switch to the killer after 1.5
    /// seconds, and Revive after deathWaitTime.
    /// </summary>
    public void OnDeath(int killer)
    {
        if (hasInit == false)
        {
            return;
        }
        if (!RougeGameManager.GetInstance().isTesting)
        {
            playerController.SetAbility(PlayerController.AbilityType.Dead, false);
        }

        if (photonView.isMine)
        {
            NetworkPlayer killerPlayer = MatchNetworkManager.GetInstance().GetNetworkPlayer(killer);

            newCameraTarget = killerPlayer.playerController.GetCameraTarget();
            bl_HudManager.instance.showHUD = false;

            Invoke("FadeIn", 1);
            Invoke("SetCameraOnPlayerTarget", 1.5f);
            Invoke("Revive", MatchNetworkManager.GetInstance().deathWaitTime);
        }
        playerAnimator.SetActive(false);
        playerController.EnableCharacterController(false);
        playerController.EnableBoxColider(false);

        _isDead = true;
    }

    /// <summary>
    /// Explosions push chest, spine and hips with 100, 150 and 300 times dir. Other hits push the
    /// struck bone with 30 for the head or 55 otherwise, plus the chest with 20. A head hit along
    /// (0,0,1) gives (0,0,30) and (0,0,20).
    /// </summary>
    public void OnKilled(int killer, DamageReceiver.DamageType damageType, HumanBodyBones bones, Vector3 dir)
    {
        OnDeath(killer);

        characterModel.ActivateRagdollParts(true);

        if (damageType == DamageReceiver.DamageType.Explosion)
        {
            characterModel.ApplyForceToRagdoll(HumanBodyBones.Chest, dir * 100);
            characterModel.ApplyForceToRagdoll(HumanBodyBones.Spine, dir * 150);
            characterModel.ApplyForceToRagdoll(HumanBodyBones.Hips, dir * 300);
        }
        else
        {
            int multipler = bones == HumanBodyBones.Head ? 30 : 55;
            characterModel.ApplyForceToRagdoll(bones, dir * multipler);

            characterModel.ApplyForceToRagdoll(HumanBodyBones.Chest, dir * 20);
        }
    }

    private void Revive()
    {
        MatchNetworkManager.GetInstance().SpawnPlayer();
    }

    /// <summary>
    /// Does nothing unless the player is dead, so a repeated spawn call cannot restart the revive.
    /// </summary>
    public void RevivePlayer(Vector3 spawnPosition, Vector3 spawnForward)
    {
        if (isDead == false)
        {
            return;
        }
        StartCoroutine(IRevivePlayer(spawnPosition, spawnForward));
    }

    /// <summary>
    /// Pitch and roll are zeroed so only the spawn yaw remains. The waits of one frame each let the
    /// ragdoll switch off before the animator returns, and the animator return before the
    /// broadcast. The dead flag clears only after that.
    /// </summary>
    IEnumerator IRevivePlayer(Vector3 spawnPosition, Vector3 spawnForward)
    {
        myTransform.position = spawnPosition;
        myTransform.forward = spawnForward;
        myTransform.eulerAngles = new Vector3(0, myTransform.eulerAngles.y, 0);
        yield return new WaitForEndOfFrame();
        characterModel.ActivateRagdollParts(false);

        playerAnimator.SetActive(true);
        yield return new WaitForEndOfFrame();
        myPhotonView.RPC("ReviveRemotePlayer", PhotonTargets.Others, spawnPosition);

        isDisabled = false;
        _isDead = false;
        dmReceiver.Revive();


        playerController.EnableCharacterController(true);
        playerController.EnableBoxColider(true);
        playerController.SetAbility(PlayerController.AbilityType.Locomotive, false);

        newCameraTarget = playerController.GetCameraTarget();
        Invoke("SetCameraOnPlayerTarget", .5f);
        bl_HudManager.instance.showHUD = true;
        playerInventory.ResetWeapon();

        AudioManager.GetInstance().PlaySound(AudioManager.GameSoundEventType.Spawn);
    }

    /// <summary>
    /// Resolves to the one-argument overload, which is the proxy-side revive.
    /// </summary>
    [PunRPC]
    void ReviveRemotePlayer(Vector3 newPosition)
    {
        StartCoroutine(IRevivePlayer(newPosition));
    }

    /// <summary>
    /// Passes the spawn point through the position control with the same flag UpdatePosition uses
    /// when updates are off, and uses its output; each component is null-checked because a proxy
    /// may not be fully built.
    /// </summary>
    IEnumerator IRevivePlayer(Vector3 newPosition)
    {
        m_PositionControl.UpdatePosition(newPosition, out newPosition, true);
        if (myTransform != null)
        {
            myTransform.position = newPosition;
        }
        yield return new WaitForEndOfFrame();
        if (characterModel != null)
        {
            characterModel.ActivateRagdollParts(false);
        }

        if (playerAnimator != null)
        {
            playerAnimator.SetActive(true);
        }
        yield return new WaitForEndOfFrame();
        _isDead = false;
        if (dmReceiver != null)
        {
            dmReceiver.Revive();
        }
        if (playerController != null)
        {
            playerController.EnableCharacterController(true);
            playerController.EnableBoxColider(true);
            playerController.SetAbility(PlayerController.AbilityType.Locomotive, false);
        }
    }

    /// <summary>
    /// Sent as a byte, so each value's code is its position in this list from 0;
    /// SendNetworkPlayerData and SetInitilizationData must agree on it, and reordering changes
    /// every later code.
    /// </summary>
    public enum InitializationType
    {
        CharacterSet,
        Weapon,
        Ability,
        SelectedWeapon,
        Aiming,
        Suficient,

        P_selectedCamo,
        P_selectedSight,
        P_selectedGrip,

        S_selectedCamo,
        S_selectedSight,
        S_selectedGrip,

        Done,
    }
    public enum PlayerDataInitializationType
    {
        CharacterSet, //0
        PrimaryWeapon, //1
        SecondaryWeapon, //2
    }
    [Serializable]
    public class CharacterInitializationData
    {
        public byte currentAbility;
        public WeaponNetworkData primaryWeapon;
        public WeaponNetworkData secondaryWeapon;
        public byte selectedWeapon;
        public byte isAiming=10;

        public CharacterInitializationData()
        {
        }
    }
    /// <summary>
    /// Filled by GetCharacterData, where variationIndex holds the selected character's ID string.
    /// </summary>
    [Serializable]
    public class CharacterDataInit
    {
        public string variationIndex;
        public string baseName;
    }

}
