/*
 * Drives one player's character by spawning its model under skinHolder, collecting the Ability
 * components under abilityHolder into a list indexed by AbilityType, and switching between them as
 * a simple state machine. Local players load synchronously, poll ControlFreak2 buttons each frame
 * and report ability changes to NetworkPlayer. Remote players load through a callback and a
 * coroutine spaced by short waits, never read input and never send changes. Abilities and other
 * components use the wrappers here to move the CharacterController, toggle or resize its collider,
 * and query velocity, grounding and camera-relative input.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ControlFreak2;
using VacuumShaders.TerrainToMesh;

public class PlayerController : MonoBehaviour 
{
	
	public Transform 			skinHolder;
	public Transform 			abilityHolder;
	public List<InputEvent>		inputEvents;
	public LayerMask     		groundLayer; 		// what is touching ground ?

	// Ability Type enum value
	public enum AbilityType
	{
		/// <summary>
		/// The numeric values double as indexes into allAbility, so they must stay contiguous from
		/// 0.
		/// </summary>
		Locomotive 	=	0,
		Vault		=	1,
		Cover		=	2,
		Climb		=	3,
		Dead		=	4
	}

	public AbilityType currentAbilityType;
	/// <summary>
	/// Written by SetAbility with the type being left.
	/// </summary>
	public AbilityType previousAbiityType;
	/// <summary>
	/// SetAbility writes the target here before and after switching, so after a switch it matches
	/// currentAbilityType.
	/// </summary>
	public AbilityType nextAbilityType;

	// Input button mapping class
	[System.Serializable]
	public class InputEvent
	{
		/// <summary>
		/// A ControlFreak2 button name, polled by EventInputControl; a press requests a switch to
		/// abilityType.
		/// </summary>
		public string 	buttonName;
		public AbilityType abilityType;
	}

	CharacterController 			characterController;
	PlayerAnimator 				playerAnimator;
	PlayerInventory 			playerInventory;
	NetworkPlayer               networkPlayer;
    DamageReceiver              damageReceiver;

    CharacterAudio              characterAudio;

	public Transform 			myTransform { get; private set; }
	/// <summary>
	/// Rebuilt on every load and read by (int)AbilityType.
	/// </summary>
	public List<Ability>		allAbility;
	public Ability 				currentAbility;

	/// <summary>
	/// Reads the live value from the Locomotive or Cover ability; every other ability reports 0.
	/// vSpineAngle below follows the same rule.
	/// </summary>
	public float forwardAmount
	{
		get
		{
			if(currentAbilityType == AbilityType.Locomotive)
			{
				LocomotiveAbility locomotive = GetAbility(AbilityType.Locomotive) as LocomotiveAbility;
				return locomotive.inputForwardAmount;
			}
			else if(currentAbilityType == AbilityType.Cover)
			{
				CoverAbility cover = GetAbility(AbilityType.Cover) as CoverAbility;
				return cover.forwardAmount;
			}
			return 0;
		}
	}

	public float vSpineAngle
	{
		get
		{
			if(currentAbilityType == AbilityType.Locomotive)
			{
				LocomotiveAbility locomotive = GetAbility(AbilityType.Locomotive) as LocomotiveAbility;
				return locomotive.vSpineAngle;
			}
			else if(currentAbilityType == AbilityType.Cover)
			{
				CoverAbility cover = GetAbility(AbilityType.Cover) as CoverAbility;
				return cover.vSpineAngle;
			}
			return 0;
		}
	}
	
	CharacterModel characterModel;

	public bool isLocal 	{ get; private set; }
	/// <summary>
	/// Gates Update and EventInputControl; set only after every ability has been collected and
	/// Locomotive entered.
	/// </summary>
	bool isInitialize;

	// if true, we wont scall the character controller collider height or center during an ability's enter() method
	public bool lockCharacterController;

	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
				
	}


	// Update is called once per frame
	void Update()
	{
		// Only local players poll input or force death; the type check keeps Dead from being
		// re-entered every frame.
		if(isLocal && isInitialize)
		{
			EventInputControl();

			// when player was hit and on actual health reached 0
			// set currentAbility to dead state
			if(networkPlayer.isDead && currentAbilityType != AbilityType.Dead)
			{
				Debug.Log("Force ability to dead state");
				SetAbility(AbilityType.Dead);
			}
		}
	}

	void FixedUpdate()
	{
		
	}

	void LateUpdate()
	{
		
	}

    /// <summary>
    /// isLocal must be set first because the load passes it to the animator, inventory and
    /// abilities. The local load is synchronous, so characterModel exists for the camera call; the
    /// closing SetAbility repeats the one LoadCharacter made.
    /// </summary>
    public void InitializeController()
    {
        isLocal = true;
        InitializeController(isLocal, CharacterManager.GetInstance().selectedCharacter.characterID);

        // this part wont available for remote player
        GameCameraRig.GetInstance().SetTargetTransform(characterModel.defaultCameraPosition);
        isInitialize = true;
        SetAbility(AbilityType.Locomotive);
    }

    private bool _initInventory;
    /// <summary>
    /// The inventory flag and callback are kept in fields because the remote path finishes later,
    /// inside the coroutine.
    /// </summary>
    private void InitializeController(bool isLocal, string characterID, bool initInventory=true, Action methodToCall = null)
    {
        _initInventory = initInventory;
        initMethodToCall = methodToCall;

        GameObject playerGO;

        if(isLocal)
        {
            playerGO = CharacterViewManager.GetInstance().GetCharacter(characterID);
            LoadCharacter(playerGO);
        }
        else
        {
            // The manager hands the prefab to LoadCharacterAsync later instead of returning it.
            CharacterViewManager.GetInstance().GetCharacter(characterID, LoadCharacterAsync);
        }
    }

    /// <summary>
    /// Remote counterpart of LoadCharacter, spaced by 0.1 s waits: after instantiation, after
    /// component lookup, after animator and inventory setup, after each ability, and before the
    /// callback. With three abilities the callback runs about 0.7 s after the start.
    /// </summary>
    IEnumerator ILoadCharacter(GameObject playerGO)
    {
        myTransform = Instantiate(playerGO).transform;
        yield return new WaitForSeconds(0.1f);

        myTransform.parent = skinHolder;
        myTransform.localPosition = Vector3.zero;
        myTransform.localEulerAngles = Vector3.zero;
        myTransform.localScale = Vector3.one;

        characterModel = myTransform.GetComponent<CharacterModel>();
        characterController = myTransform.GetComponent<CharacterController>();
        characterAudio = myTransform.GetComponent<CharacterAudio>();
        boxCollider = myTransform.GetComponent<BoxCollider>();

        //getComponent back to original this
        playerAnimator = myTransform.GetComponent<PlayerAnimator>();
        // Inventory, network and damage components come from this root object; model, controller,
        // audio, collider and animator come from the spawned model.
        playerInventory = GetComponent<PlayerInventory>();
        networkPlayer = GetComponent<NetworkPlayer>();
        damageReceiver = GetComponent<DamageReceiver>();
        
        allAbility = new List<Ability>();

        yield return new WaitForSeconds(0.1f);

        if(characterAudio != null)
        {
            if(isLocal)
                characterAudio.EnableComponent(this);
            else
                characterAudio.DisableComponent(this);
        }

        playerAnimator.InitializePlayerAnimator(this, playerInventory, networkPlayer, isLocal);
        playerInventory.InitializePlayerInventory(this, playerAnimator, _initInventory);

        yield return new WaitForSeconds(0.1f);

        for(int i = 0; i < abilityHolder.childCount; i++)
        {
            Ability ability = abilityHolder.GetChild(i).GetComponent<Ability>();
            
            if(ability == null)
            {
                Debug.LogWarning("No Ability found on Transform " + abilityHolder.GetChild(i).name + ", Only store transform with Abilities on them");
                continue;
            }
            
            AbilityAdapater _adapter = null;
            if(ability.GetType() == typeof(LocomotiveAbility))
            {
                // Insert at the enum index needs the list to already hold that many entries, so
                // abilityHolder children must be ordered like AbilityType; an ability placed
                // before a lower-index one makes Insert throw.
                allAbility.Insert((int)AbilityType.Locomotive, ability);
            }
                
            else if(ability.GetType() == typeof(VaultAbility))
            {
                allAbility.Insert((int)AbilityType.Vault, ability);
            }
                
            else if(ability.GetType() == typeof(CoverAbility))
            {
                allAbility.Insert((int)AbilityType.Cover, ability);
            }
            
            else if(ability.GetType() == typeof(ClimbAbility))
            {
                allAbility.Insert((int)AbilityType.Climb, ability);
                
                // if use adapter, pass the adapter
                _adapter = characterModel.climbAdapter.useAdapter ? characterModel.climbAdapter : null;
            }

            else if(ability.GetType() == typeof(DeadAbility))
            {
                allAbility.Insert((int)AbilityType.Dead, ability);
            }

            ability.Initialize(this, playerAnimator, playerInventory, networkPlayer, isLocal);

            if(_adapter != null && _adapter.useAdapter)
            {
                ability.UpdateAbilityProperties(_adapter);
            }

            yield return new WaitForSeconds(0.1f);
        }

        // Captured after the abilities are initialized; ScaleController(false) restores these
        // values.
        defaultCharacterControlerCenter = characterController.center;
        defaultCharacterControlerHeight = characterController.height;

        isInitialize = true;
        // isLocal is false here, so this switch is not sent back over the network.
        SetAbility(AbilityType.Locomotive);

        yield return new WaitForSeconds(0.1f);

        if(initMethodToCall != null)
            initMethodToCall();
    }

    private float defaultCharacterControlerHeight;
    private BoxCollider boxCollider;

	void LoadCharacterAsync(GameObject playerGO)
    {
        StartCoroutine(ILoadCharacter(playerGO));
    }

    void LoadCharacter(GameObject playerGO)
    {
        // Synchronous load used for the local player; unlike the coroutine it enables character
        // audio unconditionally.
        myTransform = Instantiate(playerGO).transform;
        myTransform.parent = skinHolder;
        myTransform.localPosition = Vector3.zero;
        myTransform.localEulerAngles = Vector3.zero;
        myTransform.localScale = Vector3.one;

        characterModel = myTransform.GetComponent<CharacterModel>();
        characterController = myTransform.GetComponent<CharacterController>();
        characterAudio = myTransform.GetComponent<CharacterAudio>();
        boxCollider = myTransform.GetComponent<BoxCollider>();

        playerAnimator = myTransform.GetComponent<PlayerAnimator>();
        playerInventory = GetComponent<PlayerInventory>();
        networkPlayer = GetComponent<NetworkPlayer>();
        damageReceiver = GetComponent<DamageReceiver>();
        
        allAbility = new List<Ability>();


        //Character Audio
        if(characterAudio != null)
        {
            characterAudio.EnableComponent(this);
        }

        playerAnimator.InitializePlayerAnimator(this, playerInventory, networkPlayer, isLocal);
        playerInventory.InitializePlayerInventory(this, playerAnimator, _initInventory);

        for(int i = 0; i < abilityHolder.childCount; i++)
        {
            Ability ability = abilityHolder.GetChild(i).GetComponent<Ability>();
            
            if(ability == null)
            {
                Debug.LogWarning("No Ability found on Transform " + abilityHolder.GetChild(i).name + ", Only store transform with Abilities on them");
                continue;
            }
            
            AbilityAdapater _adapter = null;
            if(ability.GetType() == typeof(LocomotiveAbility))
            {
                allAbility.Insert((int)AbilityType.Locomotive, ability);
            }
                
            else if(ability.GetType() == typeof(VaultAbility))
            {
                allAbility.Insert((int)AbilityType.Vault, ability);
            }
                
            else if(ability.GetType() == typeof(CoverAbility))
            {
                allAbility.Insert((int)AbilityType.Cover, ability);
            }
            
            else if(ability.GetType() == typeof(ClimbAbility))
            {
                allAbility.Insert((int)AbilityType.Climb, ability);
                
                // if use adapter, pass the adapter
                _adapter = characterModel.climbAdapter.useAdapter ? characterModel.climbAdapter : null;
            }

            else if(ability.GetType() == typeof(DeadAbility))
            {
                allAbility.Insert((int)AbilityType.Dead, ability);
            }

            ability.Initialize(this, playerAnimator, playerInventory, networkPlayer, isLocal);

            if(_adapter != null && _adapter.useAdapter)
            {
                ability.UpdateAbilityProperties(_adapter);
            }
        }

        defaultCharacterControlerCenter = characterController.center;
        defaultCharacterControlerHeight = characterController.height;

        isInitialize = true;
        SetAbility(AbilityType.Locomotive);

        if(initMethodToCall != null)
            initMethodToCall();
    }

    Action initMethodToCall;

    /// <summary>
    /// Remote characters skip inventory initialization and may pass a callback that runs once
    /// loading finishes.
    /// </summary>
    public void RemoteInitializeController(string characterID, Action methodToCall = null)
    {
        isLocal = false;

        InitializeController(isLocal, characterID, false, methodToCall);
    }

    /// <summary>
    /// Vault maps to Locomotive; every other type maps to itself, and anything unknown falls back
    /// to Locomotive.
    /// </summary>
    public AbilityType GetNetworkInitAbility()
    {
        AbilityType ab = AbilityType.Locomotive;
        switch(currentAbilityType)
        {
	        case AbilityType.Locomotive: ab = AbilityType.Locomotive; break;
	        case AbilityType.Cover: ab = AbilityType.Cover; break;
	        case AbilityType.Vault: ab = AbilityType.Locomotive; break;
	        case AbilityType.Climb: ab = AbilityType.Climb; break;
	        case AbilityType.Dead: ab = AbilityType.Dead; break;
	        default: ab = AbilityType.Locomotive; break;
        }
        return ab;
    }

	/// <summary>
	/// Local switches are reported to NetworkPlayer unless sync is false. The old ability is
	/// deactivated before the new one is activated, so asking for the current type deactivates and
	/// then reactivates it. newAbility must index an entry in allAbility.
	/// </summary>
	public void SetAbility(AbilityType newAbility = AbilityType.Locomotive, bool sync = true)
	{
        if(isLocal && sync)
        {
            networkPlayer.SetPlayerControllerAbility(newAbility);
        }
        
		nextAbilityType = newAbility;
		if(currentAbility != null)
			currentAbility.SetActive(false);

		previousAbiityType = currentAbilityType;
		
		// reassign parent transform of ability script 
		currentAbility = allAbility[(int)newAbility];

		allAbility[(int)newAbility].SetActive(true);
		currentAbilityType = newAbility;
		nextAbilityType = newAbility;
	}

	/// <summary>
	/// Indexes allAbility directly, so a type with no collected ability throws rather than
	/// returning null.
	/// </summary>
	public Ability GetAbility(AbilityType newAbility = AbilityType.Locomotive)
	{
		return allAbility[(int)newAbility];
	}

	/// <summary>
	/// Same gate as a button press: the current ability must allow the exit and the target must
	/// pass its own check.
	/// </summary>
	public void CheckAbilityInput(AbilityType _abilityType)
	{
		if(currentAbility.CanExit(_abilityType) && allAbility[(int)_abilityType].AbilityCheck())
		{
			SetAbility(_abilityType);
		}
	}

	/// <summary>
	/// The first pressed button whose switch succeeds wins and ends the scan; a press that is
	/// refused lets later entries still be tried in the same frame.
	/// </summary>
	void EventInputControl()
	{
		if(!isInitialize)
			return;

		for(int i = 0; i < inputEvents.Count; i++)
		{
			// dont check if current index is similar with the current player state
			if(currentAbilityType == inputEvents[i].abilityType)
			continue;
			
			// ControlFreak input button check
			if(CF2Input.GetButtonDown(inputEvents[i].buttonName))
			{
				AbilityType abilityType = inputEvents[i].abilityType;
				
				// if current state can exit to input state and that input state return true for ability check
				// set current ability to input ability type
				if(currentAbility.CanExit(abilityType) && allAbility[(int)abilityType].AbilityCheck())
				{
					SetAbility(abilityType);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Looks the CharacterModel up on every call instead of using the cached field.
	/// </summary>
	public Transform GetCameraTarget()
	{
		return myTransform.GetComponent<CharacterModel>().defaultCameraPosition;
	}

	public void EnableCharacterController(bool activate)
	{
		// While locked, enable and disable requests are ignored entirely.
		if(lockCharacterController)
		return;

		// for now only disable/enable characterControl, but has to enable/disable all collision
		if(characterController.enabled != activate)
		characterController.enabled = activate;
	}

	public void EnableBoxColider(bool enable)
	{
	}

	public void LockCharacterController(bool locked)
	{
		lockCharacterController = locked;
	}

	public CharacterController getCharacterController()
	{
		return characterController;
	}

	public bool isCharacterControllerEnable()
	{
		return characterController.enabled;
	}

	public void DetectCollision(bool detect)
	{
		characterController.detectCollisions = detect;
	}

	public void ShrinkCollider(bool shrink)
	{
		// 0.1 when shrunk, otherwise 0.22 whatever radius the model started with.
		characterController.radius = shrink ? .1f : 0.22f;
	}

	// wrapper to move character controller
	public void Move(Vector3 moveVector)
	{
		// Silently skipped while the controller is disabled; SimpleMove below does the same.
		if(characterController.enabled)
		characterController.Move(moveVector);
	}

	public void Translate(Vector3 moveVector)
	{
		// Moves the model transform directly, bypassing CharacterController collision.
		myTransform.Translate(moveVector);
	}

	public void SimpleMove(Vector3 vector)
	{
		if(characterController.enabled)
		characterController.SimpleMove(vector);
	}

	//Check if player aiming, 0 = mid, 1 = left, 2 = right
	public byte isAiming()
	{
		// 5 means not aiming. Locomotive aiming reports 0; in Cover, AimCenter is 0, AimLeft is 1
		// and any other state while aiming is 2.
		if(currentAbilityType == AbilityType.Locomotive)
		{
			return (byte)((currentAbility as LocomotiveAbility).isAiming ? 0 : 5);
		}
		else if(currentAbilityType == AbilityType.Cover)
		{
			CoverAbility cover = currentAbility as CoverAbility;

			if(cover.isAiming)
			{
				if(cover.coverState == CoverAbility.CoverState.AimCenter)
					return 0;
				else if(cover.coverState == CoverAbility.CoverState.AimLeft)
					return 1;
				else
					return 2;
			}
			else
				return 5;
		}
		return 5;
	}

	public bool isGrounded()
	{
		return characterController.isGrounded;
	}

	// distance based grounding check to determine when player is indeed fll on the ground
	// use this to trigger tumbling animation state if player is free falling from a certain distance
	public bool isGrounded(float rayLength)
	{
		bool hit = false;

		// A rayLength of 0 or less skips the casts and leaves only CharacterController.isGrounded.
		if(rayLength > 0) // passed 0 as distance, check false
		{
			RaycastHit _hit;
			Ray _ray = new Ray(myTransform.TransformPoint(0,1.2f,0), -Vector3.up);
			
			// Casts from 1.2 above the model origin for rayLength + 1; with rayLength 0.5 the ray
			// ends 0.3 below the origin.
			hit = Physics.Raycast(myTransform.TransformPoint(0,1.2f,0), -Vector3.up, rayLength + 1f, groundLayer); 
			
			//use sphere cast if ray cast is not hitting anything
			if(!hit)
			{
				// The sphere radius is the controller radius / 1.25, e.g. 0.22 gives 0.176.
				hit = Physics.SphereCast(myTransform.TransformPoint(0,1.2f,0), characterController.radius / 1.25f, -Vector3.up, out _hit, rayLength + 1f, groundLayer); // characterController.radius
				// Counts only surfaces whose normal is within about 53 degrees of up; a missed
				// cast leaves a zero normal, so the result is false.
				hit = Vector3.Dot(Vector3.up, _hit.normal) > .6f;
			}

			Debug.DrawRay(myTransform.TransformPoint(0,1.2f,0), -Vector3.up  * (rayLength + 1f), hit ? Color.green : Color.red);
		}

		return isGrounded() || hit;
	}

	void OnDrawGizmos()
	{
	}

	//Get the magnitude of air velocity relative to the character's attempt of moving
	public float getAirVelocity()
	{
		// Vertical speed only, signed, so falling is negative.
		return characterController.velocity.y;
	}

	//Get the magnitude of velocity relative to the character's attempt of moving
	public float getVelocity()
	{
		return new Vector2(characterController.velocity.x, characterController.velocity.y).magnitude;
	}

	public float getGroundVelocity()
	{
		// Horizontal speed over the x-z plane, ignoring vertical motion.
		return new Vector2(characterController.velocity.x, characterController.velocity.z).magnitude;
	}

	public float getGroundZVelocity()
	{
		//the angle of the character rotation times and transfor to local space to get the velocity of character's controller
		return (Quaternion.Inverse(myTransform.rotation) * characterController.velocity).z;
	}

	public Vector3 getCharacterVelocity()
	{
		return characterController.velocity;
	}

	public Vector3 getInputVector()
	{
		// Remote players never read the stick.
		if(!isLocal)
		{
			return Vector3.zero;
		}

		float mag = new Vector2(CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical")).sqrMagnitude;
		Vector3 inputVector = new Vector3(CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical"),0f);

		// normalize only if magniture is more than one
		if(inputVector.magnitude > 1)
		inputVector = inputVector.normalized;
		// add a deadzone
		inputVector = inputVector.normalized * Mathf.Pow(inputVector.magnitude, 2);

		// Turns the stick vector into camera space, with vertical stick along the camera's up.
		inputVector = Camera.main.transform.rotation * inputVector;

		// Rotates so the direction back toward the camera lines up with the character's up, laying
		// the stick vector onto the character's ground plane.
		Quaternion rot = Quaternion.FromToRotation(Camera.main.transform.forward * -1, myTransform.up);
		inputVector = rot * inputVector;

		// Final step into the character's local frame.
		inputVector = Quaternion.Inverse(myTransform.rotation) * inputVector;

		// will return a vector that are relative to character current up and forward vector
		return inputVector;
	}

	Vector3 defaultCharacterControlerCenter;

	/// <summary>
	/// true applies the model's scaledCenter and scaledHeight; false restores the values captured
	/// after loading.
	/// </summary>
	public void ScaleController(bool scale)
	{
		if(scale)
		{
			characterController.center = GetComponent<PlayerController>().myTransform.GetComponent<CharacterModel>().scaledCenter;
			characterController.height = GetComponent<PlayerController>().myTransform.GetComponent<CharacterModel>().scaledHeight;
		}
		else
		{
			characterController.center = defaultCharacterControlerCenter;
			characterController.height = defaultCharacterControlerHeight;
		}
	}
}
