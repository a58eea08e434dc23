/*
 * Drives a player character's ground movement, jumping, falling, aiming, firing and camera
 * shoulder on the local side, and replays coarser movement sub-states on a networked copy. Each
 * local frame, UpdateAbility runs pivot detection, ticks the state machine, turns stick input into
 * a body-local direction, then applies gravity and moves the controller; LateUpdateAbility then
 * rotates the body and bends the spine. Every state change goes through SetMovementState, which
 * enters the state object stored at the MovementState's index in allStates and reports the
 * matching NetworkMovementState to networkPlayer. On a remote copy, SetNetworkSubState receives
 * that byte, plus the dodge animation name as ASCII bytes, and enters the matching network state.
 * Init must build allStates before any SetMovementState call.
 */
using UnityEngine;
using System.Collections.Generic;
using ControlFreak2;

using RogueAgents.States.LocomotiveAbilityStates;

public class LocomotiveAbility : Ability
{
	public DebugUtilities.DebugState debugState = DebugUtilities.DebugState.None;

	///--------------------------------------///

	[Header("States")]
	[Space(2)]
	public MovementState movementState = MovementState.Stationary;
	/// <summary>
	/// Both are written by SetMovementState. nextMovementState is assigned before the new state
	/// object is entered, while movementState still holds the old state.
	/// </summary>
	public MovementState lastMovementState;
	public MovementState nextMovementState;
	/// <summary>
	/// On a remote copy, the state last entered through SetNetworkMovementState.
	/// </summary>
	public NetworkMovementState networkMovementState;

	///--------------------------------------///

	[Header("Speed")]
	[Space(5)]
	public float			defaultMovementSpeed    = 6.5f;
	public float			aimingMovementSpeed     = 3f;
	public float			rotationalSpeed         = 300f;
	public float			aimingRotationalSpeed   = 10;

	///--------------------------------------///

	[Header("Jump / Fall")]
	[Space(5)]
	public float			baseJumpForce           = 5f;
	public float			runJumpForce            = 7f;
	/// <summary>
	/// Seconds a jump blocks the next one: Sub_JumpControl sets nextJumpTime to now plus this, and
	/// shouldJump checks against it.
	/// </summary>
	public float			JumpInterval            = 1.2f;
	/// <summary>
	/// Subtracted from moveDirection.y per second while airborne; terminalVelocity caps the
	/// downward speed, and upward speed is capped at 10.
	/// </summary>
	public float			gravity                 = 20.0f;
	public float			terminalVelocity        = 20.0f;
	/// <summary>
	/// Grace time after the last grounded frame before isFalling is set. Sub_MoveControl pushes
	/// nextFallTime to now + 0.1 on every grounded frame.
	/// </summary>
	public float			fallinTimeFactor        = 0.1f;
	/// <summary>
	/// Extra window past nextFallTime in which a jump is still accepted after leaving ground.
	/// Example: last grounded at t, so nextFallTime = t + 0.1 and a jump is still taken until t +
	/// 0.2.
	/// </summary>
	public float			jumpFallTime            = 0.1f;
	public float			groundCheckOffset       = 0.5f;

	///--------------------------------------///

	[Space(5)]
	[Header("Bools")]
	public bool				isFalling;
	public bool				isJumping;
	/// <summary>
	/// Selects the air momentum: full grounded velocity after a jump, or two thirds of it when
	/// walking off an edge.
	/// </summary>
	public bool				didJump;
	public bool				grounded;
	public bool				enterCoverAfterDodge { get; private set; }

	///--------------------------------------///

	[Header("Dodge")]
	public Dictionary<Vector2, string>	dodgePair;
	
	///--------------------------------------///

	[Header("Camera")]
	// Camera offsets from the rig's pivot: x to the shoulder (mirrored for the left shoulder), y up,
	// z behind.
	public Vector3			defaultCameraPosition   = new Vector3(0.5f, 0.3f, -2.5f);
	public Vector3			aimCameraPosition       = new Vector3(0.65f, 0.15f, -1.3f);
	public Vector3			dodgeCameraPosition     = new Vector3(0.6f, 0.2f, -2f);

	///--------------------------------------///

	[Header("Network")]
	public float			defaultLerpMovementSpeed = 0.25f;
	public float			defaultRotationLerpSpeed = 0.4f;
	/// <summary>
	/// Written by RestrictPlayerRotation and UseBuildInMotion. The rotation flag is stored as the
	/// negation of the argument passed in, so RestrictPlayerRotation(true, true) yields position
	/// true and rotation false.
	/// </summary>
	public bool				useBuilltInRootMotion { get; private set; }
	public bool				useBuilltInRootMotionRotation { get; private set; }

	/// <summary>
	/// Gates RotationController; cleared by RestrictPlayerRotation(true, ...).
	/// </summary>
	private bool			canRotate = true;
	/// <summary>
	/// Minimum seconds between dodges, measured from setDodgeTime.
	/// </summary>
	public float			dodgeRate = 0.5f;

	///--------------------------------------///

	public bool				aimInput;
	public bool				isAiming;
	public bool				switchAimShoulder;
	public bool				fireInput;
	public bool				isFiring;

	/// <summary>
	/// Indexed by (int)MovementState, so entries must line up with the enum order.
	/// </summary>
	private List<Locomotive_MovementState> allStates;
	private List<Locomotive_Network_MovementState> allNetworkState;

	/// <summary>
	/// Spine pitch in degrees, applied in LateUpdate through SetSpine. It is eased toward the
	/// camera pivot pitch while aiming or dodging and reset to 0 otherwise.
	/// </summary>
	public float			vSpineAngle;

	private string			lastDodgeAnim;
	private bool			isDead;
	private bool			restrictMovement;


	private float			fallStartLevel;

	public float			turnAmount;
	public float			direction;
	public float			inputForwardAmount;
	public float			playerForwardAmount;
	public float			playerSpeed;

	/// <summary>
	/// Reset to the current time on every frame the trigger is up, so the fire interval counts from
	/// the press.
	/// </summary>
	private float			lastFireTime;
	/// <summary>
	/// Pending jump: -1 none, 0 standing jump (baseJumpForce), 1 running jump (runJumpForce).
	/// </summary>
	private int				jumpIndex = -1;
	private float			nextJumpTime;
	/// <summary>
	/// isGrounded ignores ground contact until 0.25 s after this time, so a fresh jump isn't read
	/// as a landing.
	/// </summary>
	private float			jumpTime;
	/// <summary>
	/// Sign (+1 or -1) multiplied into the camera offset's x to pick the shoulder side.
	/// </summary>
	private int				currentShoulder = 1;
	/// <summary>
	/// Receives the stick magnitude from GetPivotDirection.
	/// </summary>
	private float			tempSpeed;

	private Transform		playerSpine;

	// Input in the body's local space (magnitude up to 1), the grounded velocity kept as air
	// momentum, and the heading the pivot check compares the stick against.
	private Vector3			desiredMovementDirection;
	private Vector3			inputDirection;
	private Vector3			cacheForward;

	/// <summary>
	/// Time after which losing ground counts as falling; also opens the late-jump window in
	/// Sub_FallControl.
	/// </summary>
	private float			nextFallTime;

	private StateMachine	locomotiveStateMachine;
	private StateMachine	networkLocomotiveStateMachine;

	/// <summary>
	/// cacheForward is refreshed at most every 0.25 s from this time. PivotControl sets it into the
	/// future to hold the cached heading longer.
	/// </summary>
	public float			lastCacheTime;
	private float			lastDodgeTime;

	/// <summary>
	/// Set when a pivot starts; cleared by the second pivot step in PivotControl or by ResetPivot.
	/// </summary>
	public bool				_shouldPivot;

	Quaternion				def;
	/// <summary>
	/// Gates movement in Net_MoveControl; set through EnableNetMovement.
	/// </summary>
	bool					enableNetMovement;

	/// <summary>
	/// Setter clamps the length to 1. UpdateInput writes the backing field directly, so its own
	/// normalisation keeps that bound.
	/// </summary>
	Vector3					DesiredMovementDirection
                            {
                                get
                                {
                                    return desiredMovementDirection;
                                }
                                set
                                {
                                    desiredMovementDirection = value;

                                    if ( desiredMovementDirection.magnitude > 1.0f ) 
                                    {
                                        desiredMovementDirection = desiredMovementDirection.normalized;
                                    }
                                }
                            }

	/// <summary>
	/// Turns the body-local direction back to world space and scales it by playerSpeed. Example:
	/// local (0, 0, 0.5) at speed 6.5 gives 3.25 along the body's forward.
	/// </summary>
	Vector3					desiredVelocity
							{
								get
								{
									if(desiredMovementDirection == Vector3.zero) return Vector3.zero;
									return myTransform.rotation * desiredMovementDirection * playerSpeed;
								}
							}

           /// <summary>
           /// Builds the body-local move direction from the stick. Its magnitude is squared for a
           /// soft response: half tilt 0.5 becomes 0.25. It also sets turnAmount and the forward
           /// blend values, then polls buttons.
           /// </summary>
           void				        UpdateInput()
	{
		Vector3         input = Vector3.zero;
		
		input = new Vector3( CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical"), 0 );

        // Squared length, used only to test for zero input.
        float inputMagnitude = new Vector2( input.x, input.y ).sqrMagnitude;

        if( input.magnitude > 1 )
        {
            input = input.normalized;
        }

        // Zero input stays zero, since normalising a zero vector yields zero.
        input = input.normalized * Mathf.Pow(input.magnitude, 2);

        //offset input depending on the camera
        input = cameraTransform.rotation * input;

        //make player always face to camera
        Quaternion camToCharacterSpace = Quaternion.FromToRotation(Camera.main.transform.forward * -1, myTransform.up);
        // Swings camera space so the camera's back direction lines up with the character's up
        // axis, then the inverse body rotation below makes the result body-local.
        input = camToCharacterSpace * input;

        input = Quaternion.Inverse(myTransform.rotation) * input;

        input = input * ( 1f );

        desiredMovementDirection = input;

        // Heading of the input relative to the body in radians. Example: input straight to the
        // body's right gives atan2(1, 0) = π/2 ≈ 1.57.
        turnAmount = ( inputMagnitude == 0 ) ? 0 : Mathf.Atan2(input.x, input.z);
        inputForwardAmount = desiredMovementDirection.magnitude;
        // Ratio of actual ground speed to the current top speed; playerSpeed is non-zero once
        // SetSpeed has run in Init.
        playerForwardAmount = playerController.getGroundVelocity()/playerSpeed;
        playerAnimator.SetFloat("forwardAmount", playerForwardAmount, 0.1f, Time.deltaTime);

        ButtonHandler();
	}


	/// <summary>
	/// Outputs the stick magnitude (0 to 1) and the signed angle between cacheForward and the
	/// camera-relative input as a fraction of 180°. Input to the right of the cached heading gives
	/// a positive value, to the left a negative one. Example: input directly behind gives 1.
	/// </summary>
	public void GetPivotDirection(Transform root, Transform camera, ref float speed, ref float direction)
    {
        //cache detection
        Vector3 cachedDirection = cacheForward;

        //current input
        float horizontal = CF2Input.GetAxis("Horizontal");
        float vertical = CF2Input.GetAxis("Vertical");

        Vector3 v3InputTemp = new Vector3(horizontal, 0f, vertical);
        Vector3 planarCamera = camera.forward;
        // Flattening the camera's forward keeps camera pitch from tilting the input.
        planarCamera.y = 0f;

        Quaternion cameraToWorld = Quaternion.FromToRotation(Vector3.forward,planarCamera);
        Vector3 v3Input = cameraToWorld * v3InputTemp;

        Vector2 input = new Vector2(horizontal, vertical);
        speed = Mathf.Clamp(input.magnitude, 0f, 1f);

        // Below this magnitude the stick counts as centred and no direction is reported.
        if(speed > 0.01f)
        {
            Vector3 cross = Vector3.Cross(cachedDirection, v3Input);
            direction = (Vector3.Angle(cachedDirection, v3Input) / 180f) * (cross.y < 0 ? -1 : 1);
        }
        else
        {
            direction = 0;
        }
    }

	/// <summary>
	/// Returns the value whose key points closest to direction, with a cosine above 0.65 (about
	/// 49°). It returns an empty string if no key qualifies. On a tie the first entry found wins,
	/// since the comparison is strict. Example: keys (0,1) and (1,0) with direction (0.3,1) gives a
	/// dot of about 0.96 with (0,1).
	/// </summary>
	public string GetAngle(Dictionary<Vector2, string> transferPair, Vector2 direction)
    {
        string resultAnim = string.Empty;
        float bestDot = 0.0f;

        foreach(KeyValuePair<Vector2, string> pair in transferPair)
        {
            float dot = Vector2.Dot(pair.Key.normalized, direction.normalized);

            if(dot > 0.65f && dot > bestDot)
            {
                resultAnim = pair.Value;
                bestDot = dot;
            }
        }

        return resultAnim;
    }

	/// <summary>
	///		Subfunction - Control movement
	/// </summary>
	private void                MovementControl()
    {
        // Grounded frames run landing, walking, jumping and weapon input in that order.
        // Sub_JumpControl runs after Sub_MoveControl so a jump's upward force overwrites the -5
        // grounded y.
        if(!isDead)
        {
            grounded = isGrounded(0.2f, 0);
            
            if (grounded)
            {
                Sub_LandControl();
                Sub_MoveControl();
                Sub_JumpControl();
                AimControl(aimInput);
                FireControl(fireInput);
                AimShoulderControl(switchAimShoulder);

                // Only set on grounded frames, so in the air the momentum stays at the last
                // grounded velocity.
                inputDirection = desiredVelocity;
            }
            else
            {
                Sub_FallControl();
            }
        }
        else
        {
            // A dead character only starts falling once the grace time has passed.
            if( !isFalling && Time.time > nextFallTime )
            {
                isFalling = true;
            }
        }    

        // When the animation drives position or movement is restricted, horizontal speed is
        // dropped, unless jumping, and only vertical speed remains.
        if(playerAnimator.isUsingRootMotion() || restrictMovement)
        {
            if(!isJumping)
            {
                moveDirection = new Vector3(0f, moveDirection.y, 0f);
            }
        }

        // Air integration. Example: with gravity 20 and a 0.02 s frame, y drops 0.4 per frame, so
        // a run jump of 7 peaks after 0.35 s. A dodge that is falling gets no gravity here.
        if( ( isFalling && movementState != MovementState.Dodge ) || isJumping )
        {
            moveDirection.y -= gravity * Time.deltaTime;
            moveDirection.y = Mathf.Clamp( moveDirection.y, -terminalVelocity, 10f );
            Vector3 airMomentum = (didJump)?inputDirection:( inputDirection / 1.5f );
            moveDirection = airMomentum + ( Vector3.up * moveDirection.y );
        }

        playerController.Move( moveDirection * Time.deltaTime );
    }

	void				PivotControl()
	{
		// Refreshes the cached heading every 0.25 s while moving, so a sudden reversal can be
		// measured against where the character was going.
		if(!InState(movementState, MovementState.Stationary) && Time.time > lastCacheTime + 0.25f)
		{
			lastCacheTime = Time.time;
			cacheForward = desiredVelocity;
		}

		GetPivotDirection(myTransform, Camera.main.transform, ref tempSpeed, ref direction);

        // Back to degrees; beyond ±110° the input counts as a sharp reversal.
        direction *= 180;

		bool updateDirection = direction > 110 || direction < -110;
		if (!_shouldPivot && updateDirection)
        {
            // Starts a pivot only if the body still roughly faces the cached heading (dot above
            // 0.55, about 57°) and the character is walking or landing. Movement is locked and
            // root motion is used while it plays.
            float catchDot = Vector3.Dot(myTransform.forward, cacheForward);
            if(catchDot > 0.55f && InState(movementState, MovementState.MoveStart, MovementState.Moving, MovementState.MoveEnd, MovementState.Land))
            {
                // Holds the cache for 0.4 s (0.15 plus the 0.25 interval) so the pivot is measured
                // against the old heading.
                lastCacheTime = Time.time + 0.15f;
                RestrictPlayerMovement(true);
                RestrictPlayerRotation(true, true);
                SetMovementState(MovementState.Pivot);
                _shouldPivot = true;
            }
        }

        // Once the pivot animation is past 35% and not blending, it is re-entered with the body's
        // current forward as the new heading. _shouldPivot is cleared so this step happens once
        // per pivot.
        if(movementState == MovementState.Pivot)
        {
            if(updateDirection)
            {
                float tempDot = Vector3.Dot(myTransform.forward, cacheForward);
                if( _shouldPivot && tempDot > 0.55f && !playerAnimator.isInTransition(0) )
                {
                    if( playerAnimator.getBaseStateInfo().normalizedTime > 0.35f )
                    {
                        _shouldPivot = false;
                        lastCacheTime = Time.time + 0.15f;
                        RestrictPlayerMovement(true);
                        RestrictPlayerRotation(true, true);
                        SetMovementState(MovementState.Pivot);
                        cacheForward = myTransform.forward;
                    }
                }
            }
        }
	}

	/// <summary>
	/// Ground ray check combined with a 0.25 s lockout after jumpTime.
	/// </summary>
	bool                        isGrounded(float rayLength = 0.2f, float showLength = 0.0f)
	{
		return playerController.isGrounded(rayLength) && Time.time > jumpTime + 0.25f;
	}

	#region Jump
	
	/// <summary>
	/// Only queues the jump: StandJump picks the base force, any other state the running force.
	/// Sub_JumpControl applies it.
	/// </summary>
	public void                 JumpUp(MovementState fromState)
	{
		jumpIndex = ( fromState == MovementState.StandJump )?0:1;
	}

	/// <summary>
	/// Backdates jumpTime by 0.1 s, so the ground lockout ends 0.15 s after this call.
	/// </summary>
	public void                 SetJumpTime()
	{
		jumpTime = Time.time - 0.1f;	
	}
	
	/// <summary>
	/// Runs on the first grounded frame after being airborne. It clears every air flag, drops a
	/// jump queued mid-air, and enters Land unless a roll is playing.
	/// </summary>
	void                        Sub_LandControl()
    {
        if(isFalling || isJumping)
        {
            jumpIndex = -1;
            isFalling = false;
            isJumping = false;
            didJump = false;
            if(movementState != MovementState.Roll)
            {
                SetMovementState(MovementState.Land);
            }
        }

    }

	void                        Sub_FallControl()
    {
        // Late jump: just after leaving ground, a jump press forces RunJump. Sub_JumpControl then
        // launches only if a jump index is pending by then.
        if (Time.time < nextFallTime + jumpFallTime && !isJumping && shouldJump() && movementState != MovementState.Dodge)
        {
            SetMovementState(MovementState.RunJump, true);
            Sub_JumpControl();
        }

        // When the grace time runs out the character is marked falling and the height is recorded.
        // A jump already in progress just clears isJumping, because isFalling now drives gravity
        // and the Fall state isn't entered.
        if( !isFalling && Time.time > nextFallTime )
        {
            isFalling = true;
            fallStartLevel = myTransform.position.y;
            if(!isJumping)
            {
                if(movementState != MovementState.Roll)
                {
                    SetMovementState(MovementState.Fall);
                }
            }
            else
            {
                isJumping = false;
            }
        }
    }

	/// <summary>
	/// Applies a queued jump once. Example: a run jump at t = 10 gives y = 7 and allows the next
	/// jump after 11.2; ground is ignored until 10.25.
	/// </summary>
	void						Sub_JumpControl()
	{
		if(jumpIndex == -1) return;
		
		float force = ( jumpIndex == 0 ) ? baseJumpForce : runJumpForce;

		moveDirection.y = force;
		nextJumpTime = Time.time + JumpInterval;
		isJumping = true;
		didJump   = true;
		fallStartLevel = myTransform.position.y;
		jumpIndex = -1;

		jumpTime = Time.time;
	}

	#endregion

	/// <summary>
	/// Refreshed every grounded frame, so the fall grace time counts from the last grounded frame.
	/// </summary>
	void				        Sub_MoveControl()
    {
		nextFallTime = Time.time + fallinTimeFactor;
        // While grounded, y is held at a constant -5 instead of accumulating gravity.
        moveDirection = new Vector3(
			desiredVelocity.x,
			-5,
			desiredVelocity.z
		);

        Sub_UpdateAnimator( moveDirection );
    }

	void				        Sub_UpdateAnimator( Vector3 _directionVector )
    {
        playerAnimator.SetFloat("turnAmount", turnAmount, 0.1f, Time.deltaTime);

        // When aiming, world velocity is projected onto the body's forward and right axes to drive
        // the strafe blend. The values are in speed units, not normalised.
        if(movementState == MovementState.Aiming)
        {
            float inputMagnitude = Vector3.Dot(myTransform.forward, _directionVector);
            float horizontalMagnitude = Vector3.Dot(myTransform.right, _directionVector);
            playerAnimator.SetFloat("Vertical", inputMagnitude, 0.25f);
            playerAnimator.SetFloat("Horizontal", horizontalMagnitude, 0.25f);
        }
    }

	void				        RotationController()
	{
		if(canRotate)
		{
			// Aiming and dodging turn toward the camera; every other state turns toward the input.
			if(movementState == MovementState.Aiming || movementState == MovementState.Dodge)
			{
				FaceCameraForward();
			}
			else
			{
				FaceMovementDirection();
			}
		}
	}

	void				        FaceMovementDirection()
	{
		vSpineAngle = 0;
        // turnAmount is in radians and rotationalSpeed in degrees per second. Example: π/2 × 300 ×
        // 0.02 s ≈ 9.4° this frame, halved while falling. The next line removes any pitch and
        // roll.
        myTransform.Rotate(0, turnAmount * rotationalSpeed * (!isFalling?1:0.5f) * Time.deltaTime, 0);
        myTransform.eulerAngles = new Vector3(0, myTransform.eulerAngles.y, 0);
	}

	void                        freeRotation()
    {
        Vector3 position = myTransform.position + desiredVelocity;
        Vector3 direction = position - myTransform.position;
        direction.y = 0;
        
        if(Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
        {
            float angle = Vector3.Angle(myTransform.forward, direction);
            if( angle != 0 && direction.magnitude != 0 )
            {
                float angleToTarget = Quaternion.Angle(myTransform.rotation, Quaternion.LookRotation(direction));
                if(angleToTarget != 0) myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(direction), rotationalSpeed * Time.deltaTime);
            }
        }
    }

	void						FaceCameraForward()
	{
		// LerpAngle takes the short way across 0/360, so a pivot pitch of 350 eases toward -10
		// instead of sweeping through 180.
		vSpineAngle = Mathf.LerpAngle(vSpineAngle, cameraPivot.eulerAngles.x, Time.deltaTime * 1.5f );
		float angleOffet = 0f;

		float hPivotAngle = cameraPivot.eulerAngles.y;
		float h = hPivotAngle + angleOffet;
		
		// Eases the body's yaw toward the camera pivot's yaw at aimingRotationalSpeed per second.
		myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(0, h, 0), Time.deltaTime * aimingRotationalSpeed);
	}

	public        void          SetSpine(float _vAngle)
	{
	    // Pitches the spine about the body's right axis on top of the animated pose. For that
	    // reason it is called from LateUpdate on both local and remote copies.
	    playerSpine.RotateAround(playerSpine.position, myTransform.right, _vAngle);
	}

	void		                ButtonHandler()
    {
        aimInput = CF2Input.GetButtonDown("Fire2") && playerInventory.canUseWeapon();
        fireInput = CF2Input.GetButton("Fire1") && playerInventory.canUseWeapon();

        // Switching shoulders is only accepted while aiming or dodging.
        bool ableToSwitch = InState(movementState, MovementState.Aiming, MovementState.Dodge);
        switchAimShoulder = CF2Input.GetMouseButtonDown(2) && ableToSwitch;

		if(CF2Input.GetKeyDown(KeyCode.G)) {playerInventory.ThrowGrenade();}
    }

    void                    AimControl(bool aimToggle)
    {
        if(aimToggle) isAiming = !isAiming;
    }

    /// <summary>
    /// Mirrors the camera's current x offset and flips currentShoulder, so later calls with
    /// resetShoulder false keep the chosen side.
    /// </summary>
    void                    AimShoulderControl(bool shoulderSwitch)
    {
        if(shoulderSwitch)
        {
            Vector3 currentOffset = Singleton<GameCameraRig>.GetInstance().getCurrentOffset();
            currentOffset.x *= -1;
            currentShoulder *= -1;
            Singleton<GameCameraRig>.GetInstance().SetCameraOffset(currentOffset);
        }
    }

	void                    FireControl(bool fire)
	{
        if(fire != isFiring) isFiring = fire;

        // 0.05 s delay when aiming, 0.25 s otherwise, counted from the trigger press. lastFireTime
        // doesn't advance while the trigger is held, so after the delay FireWeapon is called on
        // every frame that stays in the Aiming state.
        float fireRate = (isAiming ? 0.05f : 0.25f) + lastFireTime;

        if(isFiring && Time.time > fireRate && InState(movementState, MovementState.Aiming))
        {
            playerInventory.FireWeapon();
		}

		if(!isFiring) lastFireTime = Time.time;
	}

	/// <summary>
	/// True when checkState matches any listed state; false for an empty list.
	/// </summary>
	public bool					InState(MovementState checkState, params MovementState[] allStates)
	{
		for(int i = 0; i < allStates.Length; i++)
			if(checkState == allStates[i]) return true;

		return false;
	}

	public void					SetMovementState(MovementState newState, bool hardSet = false)
	{
        // Runs first, so the network mapping still sees the old movementState as lastState.
        // Indexing allStates throws if Init hasn't built it.
        MapNetworkState(newState, movementState);
		nextMovementState = newState;
		locomotiveStateMachine.EnterState(allStates[(int)newState], hardSet);
		lastMovementState = movementState;
		movementState     = newState;
	}

	public void					EnterCover()
	{
		playerController.SetAbility( PlayerController.AbilityType.Cover, true );
	}

	public void					RestrictPlayerMovement(bool shouldRestrict)
	{
		restrictMovement = shouldRestrict;
	}

	public void					RestrictPlayerRotation(bool shouldRestrict, bool useRootMotion)
	{
		canRotate = !shouldRestrict;
		useBuilltInRootMotion = useRootMotion;
		useBuilltInRootMotionRotation = !useRootMotion;
	}

	public void					UseBuildInMotion(bool usePosition, bool useRotation)
	{
		useBuilltInRootMotion = usePosition;
		useBuilltInRootMotionRotation = !useRotation;
	}

	/// <summary>
	/// Aiming slows the character from 6.5 to 3 by default.
	/// </summary>
	public void					SetSpeed( bool aiming )
	{
		playerSpeed = ( aiming ) ? aimingMovementSpeed : defaultMovementSpeed;
	}

	public void					setCameraPosition( bool aiming, bool resetShoulder = true )
	{

		// resetShoulder true puts the camera back on the +1 side. With false, a left shoulder
		// gives aim x = 0.65 × -1 = -0.65.
		Vector3 aimOffset = ( aiming ) ? aimCameraPosition : defaultCameraPosition;
		currentShoulder = (resetShoulder)?1:(currentShoulder);
		aimOffset.x *= (currentShoulder);
		Singleton<GameCameraRig>.GetInstance().SetCameraOffset(aimOffset);
	}

	public void					SetCamAtDodgePosition()
	{
		Vector3 aimOffset = dodgeCameraPosition;
		aimOffset.x *= (currentShoulder);
		
		Singleton<GameCameraRig>.GetInstance().SetCameraOffset(aimOffset);
	}
	
	public bool					shouldAim()
	{
        return isAiming || isFiring;
	}

    /// <summary>
    /// 1 while Fire1 is held, otherwise 2 on the frame Fire2 goes down, otherwise 0; fire takes
    /// priority.
    /// </summary>
    public int                  shouldAimHard()
    {
        return CF2Input.GetButton("Fire1") ? 1 : CF2Input.GetButtonDown("Fire2") ? 2 : 0;
    }

    public bool					shouldRoll()
    {
        return CF2Input.GetButtonDown("Roll");
    }

	/// <summary>
	/// getDodgeAnimation is evaluated last and only when the other checks pass. It also refreshes
	/// lastDodgeAnim, which MapNetworkState sends when Dodge is entered.
	/// </summary>
	public bool					shouldDodge()
	{
        return CF2Input.GetButtonDown("Dodge") && moveDirection.magnitude > 1 && Time.time > lastDodgeTime + dodgeRate && getDodgeAnimation() != string.Empty;
	}
	
	public bool					shouldJump()
	{
		return Time.time > nextJumpTime && CF2Input.GetButtonDown("Jump");
	}

	public bool					shouldPivot()
	{
		return _shouldPivot;
	}

	public void 				ResetPivot()
	{
		_shouldPivot = false;
	}

	/// <summary>
	/// Speed, camera and crosshair change only for the local player. The aim and fire flags are
	/// cleared only when lowering the weapon.
	/// </summary>
	public void					AimWeapon( bool aimWeapon, bool resetShoulder = true )
	{
		playerInventory.AimWeapon( aimWeapon );
        if(isLocalPlayer)
        {
            SetSpeed(aimWeapon);
            setCameraPosition(aimWeapon, resetShoulder);
            CrosshairController.Instance.ShowCrosshair(aimWeapon);
        }

		if(!aimWeapon)
		{
			isAiming = aimWeapon;
			isFiring = aimWeapon;
		}
	}

	public void					EnableWeaponControl( bool enable )
	{
		playerInventory.EnableWeaponControl( enable );
	}

	public void					EnableCharacterController( bool enable )
	{
		playerController.EnableCharacterController( enable );
	}

	/// <summary>
	/// Backdating by 0.2 s lets the cached heading refresh 0.05 s later.
	/// </summary>
	public void					PivotInit()
	{
		lastCacheTime = Time.time - 0.2f;
		cacheForward = myTransform.forward;
	}

	public void					ScaleController( bool scale )
	{
		playerController.ScaleController( scale );
	}

	public string				getDodgeAnimation()
	{
		// Remote copies return the name received in SetNetworkSubState instead of reading input.
		if(!isLocalPlayer) return lastDodgeAnim;
		lastDodgeAnim = GetAngle(dodgePair, new Vector2(desiredMovementDirection.x, desiredMovementDirection.z));
		return lastDodgeAnim;
	}

	public void					setDodgeTime()
	{
		lastDodgeTime = Time.time;
	}

	public PlayerController.AbilityType getLastAbility()
	{
		return playerController.previousAbiityType;
	}

	#region Ability Control

	/// <summary>
	/// Each Insert index equals the list's current count, because the entries are added in enum
	/// order; a different order would shift or throw.
	/// </summary>
	protected override void Init()
	{
        locomotiveStateMachine          = new StateMachine();
        allStates                       = new List<Locomotive_MovementState>();

        ///---Insert Initialize State---///

		// Initial State
        allStates.Insert( (int)MovementState.Stationary, new Stationary( playerAnimator, this ) );

        // Locomotion
        allStates.Insert( (int)MovementState.MoveStart, new MoveStart( playerAnimator, this ) );
        allStates.Insert( (int)MovementState.Moving,    new Moving( playerAnimator, this ) );
        allStates.Insert( (int)MovementState.Pivot,     new Pivot( playerAnimator, this ) );
        allStates.Insert( (int)MovementState.MoveEnd,   new MoveEnd( playerAnimator, this ) );

        // Aim
        allStates.Insert( (int)MovementState.Aiming,    new Aiming( playerAnimator, this ) );

        // Roll / Dodge States
        allStates.Insert( (int)MovementState.Roll,   new Roll( playerAnimator, this ) );
        allStates.Insert( (int)MovementState.Dodge,   new Dodge( playerAnimator, this ) );

        // Jump / Fall / Land States
        allStates.Insert( (int)MovementState.StandJump, new StandJump( playerAnimator, this ) );
        allStates.Insert( (int)MovementState.RunJump,   new RunJump( playerAnimator, this ) );
        allStates.Insert( (int)MovementState.Fall,      new Fall( playerAnimator, this ) );
        allStates.Insert( (int)MovementState.Land,      new Land( playerAnimator, this ) );

		playerSpine = myTransform.GetComponent<CharacterModel>().Spine;
		SetSpeed( false );
		setCameraPosition( false );
        cacheForward = myTransform.forward;
        def = playerSpine.localRotation;
	}
	
	protected override void FixedUpdateAbility(){ }

	/// <summary>
	/// PivotControl uses last frame's velocity, the state machine may change state before new input
	/// is read, and MovementControl then uses the fresh input.
	/// </summary>
	protected override void UpdateAbility()
	{
		PivotControl();
		locomotiveStateMachine.Update();
        UpdateInput();
		MovementControl();
	}

	/// <summary>
	/// Runs after animation, so rotation and spine pitch aren't overwritten by the animated pose.
	/// </summary>
	protected override void LateUpdateAbility()
    {
        RotationController();
        SetSpine(vSpineAngle);
    }

	protected override void AbilityChecker(){}

	public override bool CanExit(PlayerController.AbilityType nextAbilityType)
	{
		return true;
	}

	protected override void AbilityEnabled()
	{
		abilityEnterTime = Time.time;
		
		playerAnimator.enableLookAt( true );
		cacheForward = myTransform.forward;
		jumpIndex = -1;
		nextFallTime = Time.time;
		playerInventory.CanSwitchWeapon( true );
        desiredMovementDirection = Vector3.zero;

        playerController.EnableCharacterController( true );
        playerController.ScaleController( false );

        // On the ground, a tilted stick (above 0.2) starts moving at once; otherwise the character
        // stands.
        if( isGrounded(0.2f, 5f) )
        {
            EnableWeaponControl( true );
            UpdateInput();
            if(inputForwardAmount > 0.2f)
            {
                SetMovementState( MovementState.MoveStart );
            }
            else
            {
                SetMovementState( MovementState.Stationary );
            }
        }
        else
        {
            // Airborne entry backdates nextFallTime so the first frame marks falling, past the
            // late-jump window. Carried momentum is cut to a quarter and Fall is forced.
            nextFallTime = Time.time - 0.5f;
            inputDirection /= 4f;
            moveDirection /= 4f;
            SetMovementState(MovementState.Fall, true);
        }

        setCameraPosition( false, true );
    }

	protected override void AbilityDisabled()
	{
        if(isAiming || isFiring)
        {
            AimWeapon( false, true );
        }

		playerAnimator.enableLookAt( false );
		playerInventory.CanSwitchWeapon( false );
		isFalling = false;
		isJumping = false;
		moveDirection = Vector3.zero;
		enterCoverAfterDodge = false;
		inputForwardAmount = 0;

		// Going into Climb also clears the stored air momentum.
		if(playerController.nextAbilityType == PlayerController.AbilityType.Climb)
		{
			inputDirection = Vector3.zero;
			moveDirection = Vector3.zero;
		}

		playerController.ScaleController( false );
		Singleton<In_Game_UI_Controller>.GetInstance().ShowSwitchButton(false);
	}

	protected override void Network_Init()
	{
        // Guards against rebuilding; SetNetworkMovementState also calls this lazily. Entries
        // follow enum order, as in Init.
        if(networkLocomotiveStateMachine != null) return;

		networkLocomotiveStateMachine = new StateMachine();
        allNetworkState               = new List<Locomotive_Network_MovementState>();

        allNetworkState.Insert((int)NetworkMovementState.FreeLocomotion, new FreeLocomotionState(playerAnimator, networkPlayer, this));    //Locomotion (Free)
        allNetworkState.Insert((int)NetworkMovementState.AimLocomotion, new AimLocomotionState(playerAnimator, networkPlayer, this));  //Locomotion (Aiming)
		allNetworkState.Insert((int)NetworkMovementState.Dodge, new DodgeLocomotionState(playerAnimator, networkPlayer, this));        //Dodge
        allNetworkState.Insert((int)NetworkMovementState.Pivot, new PivotLocomotiveState(playerAnimator, networkPlayer, this));        //Pivot
        allNetworkState.Insert((int)NetworkMovementState.Roll, new RollLocomotionState(playerAnimator, networkPlayer, this));        //Roll
		allNetworkState.Insert((int)NetworkMovementState.Jump, new JumpLocomotionState(playerAnimator, networkPlayer, this));        //Jump
        allNetworkState.Insert((int)NetworkMovementState.Land, new LandLocomotionState(playerAnimator, networkPlayer, this));        //Land
        allNetworkState.Insert((int)NetworkMovementState.Fall, new FallLocomotionState(playerAnimator, networkPlayer, this));        //Fall

        playerSpine = myTransform.GetComponent<CharacterModel>().Spine;
	}

	/// <summary>
	/// Translates local states into the coarser network states. The four walk states report
	/// FreeLocomotion only when coming from outside that group, so walking/standing changes send
	/// nothing.
	/// </summary>
	void MapNetworkState(MovementState newState, MovementState lastState)
	{
        switch (newState)
        {
			case MovementState.Aiming:          networkPlayer.SetCurrentSubState( (byte)NetworkMovementState.AimLocomotion );           break;
			case MovementState.Dodge:           networkPlayer.SetCurrentSubState((byte)NetworkMovementState.Dodge, System.Text.Encoding.ASCII.GetBytes(lastDodgeAnim));              break;
			case MovementState.Pivot:           networkPlayer.SetCurrentSubState( (byte)NetworkMovementState.Pivot );                  break;
			case MovementState.Roll:            networkPlayer.SetCurrentSubState( (byte)NetworkMovementState.Roll );                   break;
			case MovementState.StandJump:
			case MovementState.RunJump:         networkPlayer.SetCurrentSubState( (byte)NetworkMovementState.Jump );                   break;
			case MovementState.Fall:            networkPlayer.SetCurrentSubState( (byte)NetworkMovementState.Fall );                   break;
			case MovementState.Land:            networkPlayer.SetCurrentSubState( (byte)NetworkMovementState.Land );                   break;

			case MovementState.Stationary:
			case MovementState.MoveStart:
			case MovementState.Moving:
			case MovementState.MoveEnd: 
										bool changeState = !InState(lastState, MovementState.Stationary, MovementState.MoveStart, MovementState.Moving, MovementState.MoveEnd);
										if(changeState) networkPlayer.SetCurrentSubState( (byte)NetworkMovementState.FreeLocomotion );     
										break;
        }
	}

	public override void SetNetworkSubState(byte newState, byte[] data)
	{
		NetworkMovementState state = (NetworkMovementState)newState;
		if(state == NetworkMovementState.Dodge) lastDodgeAnim = System.Text.Encoding.ASCII.GetString(data);
		
		// An AimLocomotion arriving during a dodge is ignored, so it doesn't replace the dodge.
		if(networkMovementState == NetworkMovementState.Dodge && state == NetworkMovementState.AimLocomotion) return;
        SetNetworkMovementState(state);
	}

	public void SetNetworkMovementState(NetworkMovementState newState)
	{
        if(networkLocomotiveStateMachine == null) Network_Init();
		networkLocomotiveStateMachine.EnterState( allNetworkState[(int)newState] );
		networkMovementState = newState;
    }

	protected override void Network_FixedUpdateAbility(){}

	protected override void Network_UpdateAbility()
	{
		grounded = isGrounded(0.2f);
		networkLocomotiveStateMachine.Update();
	}

	protected override void Network_LateUpdateAbility()
	{
        SetSpine( vSpineAngle );
	}

	protected override void Network_AbilityEnabled()
	{
		EnableNetMovement(false);
		playerController.EnableCharacterController( true );
		playerController.ScaleController( false );
		playerAnimator.UseRootMotion( false );
		// The remote copy's position comes from the network and root motion is off.
		networkPlayer.ShouldUpdatePosition( true );
		UseBuildInMotion(false, false);

		if( isGrounded(0.2f, 0f) ) SetNetworkMovementState( NetworkMovementState.FreeLocomotion );
		else SetNetworkMovementState(NetworkMovementState.Fall);
	}

	protected override void Network_AbilityDisabled()
	{
		playerController.ScaleController( false );
	}

	public void		EnableNetMovement(bool enable)
	{
		enableNetMovement = enable;
	}

	void            Net_MoveControll()
    {
		grounded = isGrounded(0.2f, 0f);
        if (grounded)
        {
            isFalling = false;
            nextFallTime = Time.time + fallinTimeFactor;
        }
        else if (!isFalling && Time.time > nextFallTime)
        {
            isFalling = true;
        }
    }

	/// <summary>
	/// Grounding and falling are updated even when net movement is disabled; only the move itself
	/// is gated. Gravity follows the same rules as MovementControl.
	/// </summary>
	void				Net_MoveControl()
	{
		grounded = isGrounded(0.2f, 0f);
		if (grounded)
        {
            isFalling = false;
		}
        else if (!isFalling && Time.time > nextFallTime)
        {
            isFalling = true;
        }

        if(!enableNetMovement) return;

		if( playerAnimator.isUsingRootMotion() && !isJumping )
		{
			moveDirection = new Vector3(0f, moveDirection.y, 0f);
		}

		if( ( isFalling && movementState != MovementState.Dodge ) || isJumping )
        {
            moveDirection.y -= gravity * Time.deltaTime;
            moveDirection.y = Mathf.Clamp( moveDirection.y, -terminalVelocity, 10f );
            Vector3 airMomentum = (didJump)?inputDirection:( inputDirection / 1.5f );
            moveDirection = airMomentum + ( Vector3.up * moveDirection.y );
        }

        playerController.Move( moveDirection * Time.deltaTime );
	}

    #endregion

    /// <summary>
    /// Values index allStates and are cast directly, so the order must match the Insert order in
    /// Init.
    /// </summary>
    public enum                     MovementState
    {
        Stationary, 
        MoveStart, 
        Moving, 
        Pivot, 
        MoveEnd, 
        Aiming, 
        Roll, 
        Dodge, 
        StandJump, 
        RunJump, 
        Fall, 
        Land
    };

	/// <summary>
	/// Sent as a byte and cast back on the remote side, so both ends need the same order, which
	/// must also match the Insert order in Network_Init.
	/// </summary>
	public enum                     NetworkMovementState
    {
        FreeLocomotion, 
        AimLocomotion, 
        Dodge, 
        Pivot, 
        Roll, 
        Jump, 
        Land, 
        Fall
    };
}
