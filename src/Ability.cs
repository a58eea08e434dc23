/*
 * Base class for a player ability. The ability's Unity frame callbacks do nothing until Initialize
 * has run once. After that they route each frame to either the local hooks or the Network_ hooks,
 * chosen by isLocalPlayer. SetActive switches which path runs: while the ability is active, the
 * Update/FixedUpdate/LateUpdate hooks run. While it is inactive, only a local player's
 * AbilityChecker is polled, once per frame. Subclasses supply behaviour by overriding the empty
 * virtual hooks.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public abstract class Ability : SerializedMonoBehaviour {

    /// <summary>
    /// Set only by Initialize. Every frame callback bails out until it is true, and a second
    /// Initialize call is refused with an error.
    /// </summary>
    private bool hasInit = false;
    private bool active = false;

    public bool abilityActive { get { return active; } }
    public float abilityEnterTime { get; protected set; }

    protected PlayerController playerController;
    protected PlayerAnimator playerAnimator;
    protected PlayerInventory playerInventory;
    protected NetworkPlayer networkPlayer;

    protected Transform myTransform;
    protected Transform cameraTransform;
    protected Transform cameraPivot;

    // The ability's velocity in units per second; the ability moves the character by it times
    // Time.deltaTime each frame.
    protected Vector3 moveDirection;

    // If the player controlling the ability is the local player or networked player
    protected bool isLocalPlayer = true;

    private void Awake()
    {
         
    }

    private void FixedUpdate()
    {
        if (!active || !hasInit)
        {
            return;
        }

        if (isLocalPlayer)
        {
            FixedUpdateAbility();
        }
        else
        {
            Network_FixedUpdateAbility();
        }
    }

    private void Update()
    {
        if (!active || !hasInit)
        {
            // An inactive, initialized local ability polls AbilityChecker every frame. Networked
            // copies never poll, so they only change state through SetActive.
            if (!active && hasInit && isLocalPlayer)
            {
                AbilityChecker();
            }

            return;
        }

        if (isLocalPlayer)
        {
            UpdateAbility();
        }
        else
        {
            Network_UpdateAbility();
        }
    }

    private void LateUpdate()
    {
        if (!active || !hasInit)
        {
            return;
        }

        if (isLocalPlayer)
        {
            LateUpdateAbility();
        }
        else
        {
            Network_LateUpdateAbility();
        }

    }

    /// <summary>
    /// The default reports false, so a subclass that does not override this never claims it can
    /// start.
    /// </summary>
    public virtual bool AbilityCheck()
    {
        return false;
    }

    /// <summary>
    /// The default lets the ability be left for any next ability type.
    /// </summary>
    public virtual bool CanExit(PlayerController.AbilityType nextAbilityType)
    {
        return true;
    }

    /// <summary>
    /// Disabling fires the disabled hook only when the ability was active, so repeated
    /// SetActive(false) calls fire it once. Enabling has no such check and fires the enabled hook
    /// on every call.
    /// </summary>
    public void SetActive(bool value)
    {
        if (!value)
        {
            // abilityActive is read before active is cleared, so the disabled hook still sees the
            // ability as active.
            if (abilityActive)
            {
                if (isLocalPlayer)
                {
                    AbilityDisabled();
                }
                else
                {
                    Network_AbilityDisabled();
                }
            }

            active = value;
        }
        else if (value == true)
        {
            // active is set before the enabled hook runs, so the hook sees abilityActive as true.
            active = value;

            if (isLocalPlayer)
            {
                AbilityEnabled();
            }
            else
            {
                Network_AbilityEnabled();
            }
        }
    }


    /// <summary>
    /// Needs Camera.main and the GameCameraRig singleton to exist. isLocal defaults to false, which
    /// overrides the field's initial true, so a local player must pass true explicitly.
    /// </summary>
    public void Initialize(PlayerController _controller, PlayerAnimator _animator, PlayerInventory _playerInventory, NetworkPlayer _networkPlayer, bool isLocal = false)
    {
        if (hasInit)
        {
            Debug.LogError("Has already been Initialized");
            return;
        }

        playerController = _controller;
        playerAnimator = _animator;
        playerInventory = _playerInventory;
        networkPlayer = _networkPlayer;

        myTransform = playerController.myTransform;
        cameraTransform = Camera.main.transform;
        // The camera pivot used is the first child of the first child of the rig's pivot
        // transform.
        cameraPivot = Singleton<GameCameraRig>.GetInstance().getPivotTransform().GetChild(0).GetChild(0);
        isLocalPlayer = isLocal;

        hasInit = true;
        // Initialization always leaves the ability inactive; SetActive(true) must follow to run
        // it.
        active = false;

        // The Init hooks run after hasInit is set and all references are assigned, so they can use
        // them.
        if (isLocalPlayer)
        {
            Init();
        }
        else
        {
            Network_Init();
        }
    }

    protected virtual void Init()
    {

    }

	protected virtual void FixedUpdateAbility()
    {

    }

    protected virtual void UpdateAbility()
    {

    }

    protected virtual void LateUpdateAbility()
    {

    }

    protected virtual void AbilityChecker()
    {

    }

    public virtual void UpdateAbilityProperties(AbilityAdapater abilityAdapater)
    {
         
    }

    #region NETWORK_ABILITY_UPDATE_FUNCTION
    protected virtual void Network_Init()
    {

    }
    protected virtual void Network_FixedUpdateAbility()
    {

    }

    protected virtual void Network_UpdateAbility()
    {

    }

    protected virtual void Network_LateUpdateAbility()
    {

    }

    public virtual byte[] GetNetworkInitializationData()
    {
        // Null means the ability has no initialization data to send.
        return null;
    }

    public virtual void SetNetworkInitializationData(byte[] content)
    {

    }

    public virtual void SetNetworkSubState(byte newState, byte[] data)
    {

    }


    #endregion 



    #region ENABLED_X_DISABLED
    protected virtual void AbilityEnabled()
    {


    }

    protected virtual void AbilityDisabled()
    {
         
    }

    protected virtual void Network_AbilityEnabled()
    {


    }

    protected virtual void Network_AbilityDisabled()
    {

    }
    #endregion
}
