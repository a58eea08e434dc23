using UnityEngine;
using System.Collections.Generic;
using ControlFreak2;
using UnityEngine.Events;
using AlmostEngine.Screenshot;
using RogueAgents.States.CoverAbilityStates;

public class CoverAbility : Ability
{
	public DebugUtilities.DebugState debugState;
	public CoverState coverState = CoverState.EnteringCover_Left;
	public NetworkCoverState networkCoverState = NetworkCoverState.EnteringCover_Left;
	public CoverPosition coverPosition, lastCoverPosition;
	
	[Header("Cover")]
	[Space(5f)]
	////////////////////////////////////////////////////
	public LayerMask coverLayer;
	public LayerMask blockLayer;
	public float rayLength = 10, 
	lowCoverHeight = 0.5f, 
	highCoverHeight = 1.5f, 
	minimumCoverWidth = 0.2f, 
	movementCoverWidth = 0.5f, 
	aimMovementCoverWidth = 0.5f, 
	backDist = 0.1f, 
	coverDistOffset = 0.6f, 
	coverAimDistance = 1.0f;


	[Header("Movement")]
	[Space(5f)]
	public float movementMultiplier = 1.0f;
	public float moveSpeed = 3.0f;
	public float aimRotateSpeed = 10.0f;
	////////////////////////////////////////////////////
	bool canRotate = true;
	public bool aimTransition = false;
	public bool isAiming, isFiring;
	public bool switchAimShoulder;
	float lastFireTime = 0;

	public bool aimInput, fireInput;
	public int lastDir = 0;

	public float forwardAmount = 0;
	public float vSpineAngle = 0f;
	public float gravity = 10;
	public float terminalVelocity = 12f;
	public float aimingRotationalSpeed = 10f;

	[Header("Camera")]
	// Camera offsets from the rig's pivot (x to the right shoulder, mirrored at a left edge; y up;
	// z behind).
	public Vector3 defaultCameraPosition = new Vector3(0.6f, 0.3f, -2.2f);
	public Vector3 aimCameraPosition = new Vector3(0.7f, 0.15f, -1.2f);

	// The snap point in front of the wall, and the point the character slides to when it aims.
	public Vector3 CoverPoint;
	public Vector3 aimCoverPoint;

	Transform playerSpine;

	public float coverDistancePercent { get; private set; }		// the distance the character has from the cover


    List<Cover_MovementState> allStates;
	List<Cover_Network_MovementState> allNetworkStates;

	StateMachine coverStateMachine;
	StateMachine networkStateMachine;
	private Transform hitTransform;
	int enterDirection;
	float enterCoverTime, exitCoverTime;

	RaycastHit rayhit;
	MatchMotionData matchMotionData;
	bool hasCover;
	Vector3 m_desiredMovementDirection;
	/// <summary>
	/// Magnitude is capped at 1 so diagonal input never exceeds moveSpeed.
	/// </summary>
	Vector3 desiredMovementDirection
	{
		get
		{
			return m_desiredMovementDirection;
		}
		set
		{
			m_desiredMovementDirection = value;
			if (m_desiredMovementDirection.magnitude > 1f)
			{
				m_desiredMovementDirection = m_desiredMovementDirection.normalized;
			}
		}
	}
	Vector3 desiredVelocity
	{
		get {
			if(m_desiredMovementDirection == Vector3.zero) return Vector3.zero;

			// The stored direction is local to the character, so it is rotated into world space
			// before being scaled by moveSpeed.
			return (myTransform.rotation * m_desiredMovementDirection) * moveSpeed; } }



	// ######################## COVER DETECTION #########################################
	// Returns true if cover is found
	private bool DetectCover(bool inCover, bool test = false)
	{
		if(!playerController.isGrounded())
			return false;

		bool coverLeft = false, coverRight = false;

		RaycastHit hit;
		// Rays start backDist behind the character and point forward. Both rays must hit
		// coverLayer. rayhit keeps the lowCoverHeight hit, whose point and normal later define the
		// cover plane.
		bool low = Physics.Raycast(myTransform.position + myTransform.TransformDirection(new Vector3(0.0f,lowCoverHeight,-backDist)), myTransform.forward, out rayhit, rayLength,coverLayer);
		bool high = Physics.Raycast(myTransform.position + myTransform.TransformDirection(new Vector3(0.0f,0.2f,-backDist)), myTransform.forward, out hit, rayLength, coverLayer);

		Vector3 dir = Vector3.zero;
		Vector2 input = new Vector2(CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical"));
		dir = getInput(input.x, input.y);
		dir = myTransform.rotation * dir;

		//Stop the cover if we are not facing the cover and we are not pressing a direction.
		if ((Vector3.Dot(myTransform.forward.normalized, dir.normalized) < 0.5f && input != Vector2.zero) && !test)
		{
			return false;
		}

		if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
		{
			Debug.DrawRay(myTransform.position + myTransform.TransformDirection(new Vector3(0.0f, lowCoverHeight, -backDist)), myTransform.forward * rayLength, low ? Color.green : Color.red);
			Debug.DrawRay(myTransform.position + myTransform.TransformDirection(new Vector3(0.0f, 0.2f, -backDist)), myTransform.forward * rayLength, high ? Color.green : Color.red);
		}

		// Both hit points must lie within 0.15 units of each other in local depth. This rejects
		// slanted or stepped surfaces where the two heights hit at different distances.
		if(Mathf.Abs(myTransform.InverseTransformPoint(rayhit.point).z - myTransform.InverseTransformPoint(hit.point).z) > 0.15f)
		{
			return false;
		}
		
		if(!low || !high)
		{
			return false;
		}


		// The sweep uses the controller radius and stops at the flat horizontal distance to the
		// cover hit. Anything on blockLayer between the character and the wall prevents entering
		// cover.
		bool blocked = Physics.SphereCast(myTransform.position, playerController.getCharacterController().radius, myTransform.forward, out hit, Mathf.Abs((new Vector3(myTransform.position.x, 0.0f, myTransform.position.z) - new Vector3(rayhit.point.x, 0.0f, rayhit.point.z)).magnitude),blockLayer);
		
		if (blocked)
		{
			return false;
		}

		// The wall must extend at least minimumCoverWidth to both sides of centre at
		// lowCoverHeight. This stops the character snapping to thin posts.
		coverLeft = Physics.Raycast(myTransform.position + myTransform.TransformDirection(new Vector3(-minimumCoverWidth, lowCoverHeight, -backDist)), myTransform.forward, rayLength, coverLayer);
		coverRight = Physics.Raycast(myTransform.position + myTransform.TransformDirection(new Vector3(minimumCoverWidth, lowCoverHeight, -backDist)), myTransform.forward, rayLength, coverLayer);

		if(!coverLeft || !coverRight)
		{
			return false;
		}

		if(!test)
		{
			// The snap target sits coverDistOffset out from the wall along its normal, kept at the
			// character's height. Example: with rayLength 10 and a hit at distance 2.5,
			// coverDistancePercent is 0.75.
			CoverPoint = rayhit.point + rayhit.normal * coverDistOffset;
			CoverPoint.y = myTransform.position.y;
			coverDistancePercent = (rayLength - rayhit.distance) / rayLength;			// calculate cover distance

			if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
			{
				Debug.DrawRay(rayhit.point, rayhit.normal * 1.5f, Color.green, 3.0f);
			}
		}

		// The sign of the angle between the wall normal and the facing direction picks the entry
		// side. 1 enters EnteringCover_Right and anything else enters EnteringCover_Left. The same
		// value is sent to remote players.
		enterDirection = -Vector3.SignedAngle(rayhit.normal, this.myTransform.forward, Vector3.up) > 0.0f ? 1 : -1;

		return true;
	}
	
	public void AimWeapon(bool aimWeapon, int dir = 0)
	{
		// Enable or disable the weapon aim.
		playerInventory.AimWeapon(aimWeapon, dir);

		if(isLocalPlayer)
		{
			EnableMovement(aimWeapon);
			setCameraPosition(aimWeapon);
			CrosshairController.Instance.ShowCrosshair(aimWeapon,false);

			if(aimWeapon)
			{
				canRotate = true;
			}
		}

		if(!aimWeapon)
		{
			isAiming = false;
			isFiring = false;
		}
	}
	
	/// <summary>
	/// Returns -1 when not aiming or firing. Otherwise it returns 7 for a left edge, 8 for a right
	/// edge and 6 for middle. In the middle or blocked positions, the last edge reached takes
	/// priority. If blocked with no edge history, it returns -1.
	/// </summary>
	public int shouldAim()
	{
		if( isAiming || isFiring)
		{
			// If we are in middle cover and blocked.
			if( coverPosition == CoverPosition.Middle || coverPosition == CoverPosition.Blocked)
			{
				if( lastCoverPosition == CoverPosition.LeftEdge)
				{
					return (int)CoverState.AimLeft;
				}
				else if( lastCoverPosition == CoverPosition.RightEdge )
				{
					return (int)CoverState.AimRight;
				}
				else if (coverPosition == CoverPosition.Middle)
				{
					return (int)CoverState.AimCenter;
				}
			}
			// The other left and right.
			else
			{
				if (coverPosition == CoverPosition.LeftEdge)
				{
					return (int)CoverState.AimLeft;
				}
				else if (coverPosition == CoverPosition.RightEdge)
				{
					return (int)CoverState.AimRight;
				}
			}
		}
		return -1;
	}

	public void ButtonHandler()
	{
		bool canAim = InState(coverPosition, CoverPosition.Middle, CoverPosition.LeftEdge, CoverPosition.RightEdge, CoverPosition.Blocked);
		// Aim is a toggle on press, while fire is read every frame the button is held. Both are
		// refused while wallBlockCheck is set.
		aimInput = CF2Input.GetButtonDown("Fire2") && canAim && !wallBlockCheck && playerInventory.canUseWeapon();
		fireInput = CF2Input.GetButton("Fire1") && canAim && !wallBlockCheck && playerInventory.canUseWeapon();


		AimControl(aimInput);
		FireControl(fireInput);

		bool inAimState = InCoverState(coverState, CoverState.AimCenter);
		switchAimShoulder = CF2Input.GetMouseButtonDown(2) && inAimState;
		AimShoulderControl(switchAimShoulder);

		bool inAim = InCoverState(coverState, CoverState.AimLeft, CoverState.AimCenter, CoverState.AimRight);
		if(inAim && CF2Input.GetKeyDown(KeyCode.G))
		{
			playerInventory.ThrowGrenade();
		}
	}

	private void AimControl(bool aimToggle)
	{
		if(aimToggle)
		{
			// Toggles are ignored mid-transition so isAiming cannot flip while the aim animation
			// is blending.
			if(coverState == CoverState.AimTransition)
				return;
			
			isAiming = !isAiming;
		}
	}

	private void AimShoulderControl(bool shoulderSwitch)
	{
		if(shoulderSwitch)
		{
			// Get the camera rig and switch the camera position.
			Vector3 currentOffset = Singleton<GameCameraRig>.GetInstance().getCurrentOffset();
			// Mirrors the current camera offset to the other shoulder.
			currentOffset.x *= -1;
			Singleton<GameCameraRig>.GetInstance().SetCameraOffset(currentOffset);
		}
	}

	// Fires the weapon if are allowed to.
	private void FireControl(bool fire)
	{
		if(fire != isFiring)
			isFiring = fire;
	
		if(canFireWeapon)
		{
			// Create a target time. This is a rate of fire.
			float targetTime = isAiming ? 0.1f : 0.4f;
			targetTime += lastFireTime;

			// Fire the weapon only if enough time has occured.
			if(isFiring && Time.time > targetTime)
			{
				playerInventory.FireWeapon();

			}
				
			// Store the last time that we fired.
			if(!isFiring)
				lastFireTime = Time.time;
		}
		else
		{
			lastFireTime = Time.time;
		}
	}


	public void StartMatchMotion(MatchMotionData newMatchData)
	{
		matchMotionData = newMatchData;
		doMatchMotion = true;

		playerAnimator.InterruptMatchTarget(false);
		playerAnimator.CrossFade(newMatchData.animationName, matchMotionData.crossfadeTime, 
													0, 
													matchMotionData.animationStartOffset);
	}

	public void HandleMatchMotion()
	{
		if (doMatchMotion)
		{
			if(playerAnimator.isInTransition(layer:0))
			{
				return;
			}

			if(!playerAnimator.usingRootMotion)
			{
				playerAnimator.UseRootMotion(true);
			}

			// Repeat wraps looping clips so the time stays in [0,1) before it is compared with
			// targetNormalizedTime.
			float normalizedTime = Mathf.Repeat(playerAnimator.getBaseStateInfo().normalizedTime, 1.0f);
			
			playerAnimator.MatchTarget(matchMotionData.matchPosition,
										matchMotionData.matchRotation,
										matchMotionData.avatarTarget,
										matchMotionData.matchTargetWeightMask,
										matchMotionData.startNormalizedTime,
										matchMotionData.targetNormalizedTime);
			
			// Matching ends once the clip passes targetNormalizedTime. The data is cleared so
			// HandleMatchMotion stops until StartMatchMotion is called again.
			if(normalizedTime > matchMotionData.targetNormalizedTime)
			{
				doMatchMotion = false;
				matchMotionData = null;				
			}
		}	
	}

	public void HardResetMatchMotion()
	{
		playerAnimator.InterruptMatchTarget(false);
		doMatchMotion = false;
		matchMotionData = null;		
	}

	private int getCameraDir(float direction)
	{
		Vector3 dir = Vector3.zero;
		dir = getInput(direction, 0);

		// Horizontal input inside ±0.05 counts as none, so the depth component decides the
		// direction with a ±0.1 dead zone. The result is always -1, 0 or 1.
		if (dir.x < 0.05f && dir.x > -0.05f)
		{
			return (dir.z > 0.1f) ? 1 : ((dir.z < -0.1f) ? -1 : 0);
		}
		else
		{
			return (dir.x > 0.05f) ? 1 : ((dir.x < -0.05f) ? -1 : 0);
		}
	}

	private Vector3 getInput(float x, float y)
	{
		Vector3 desiredMove = Vector3.zero;

		desiredMove = new Vector3(x, y, 0);

		// clamp the magnitude of the move vector so we don't go faster than moveSpeed diagonally
		if (desiredMove.magnitude > 1)
		{
			desiredMove = desiredMove.normalized;
		}
		// Squaring the magnitude gives finer control near centre. Example: a half-pushed stick
		// (0.5) yields 0.25.
		desiredMove = desiredMove.normalized * Mathf.Pow(desiredMove.magnitude, 2);
		desiredMove = Camera.main.transform.rotation * desiredMove;

		// we want to flatten the plane of the camera and use it as our movement input
		Quaternion flat = Quaternion.FromToRotation((Camera.main.transform.forward * -1), myTransform.up);
		desiredMove = flat * desiredMove;
		// we need to create a rotation from the playercharacter's forward vector to the object's forward vector
		// then we want to multiply our desired movement vector by this rotation
		// this gives us movement direction relative to the cover surface
		desiredMove = Quaternion.Inverse(myTransform.rotation) * desiredMove;

		return desiredMove;
	}

	//
	// checks for validity of cover direction based on raycasting
	// returns directionAmount which we use as input and the cover direction
	//
	private int ValidateCover(int dir)
	{
		// lastDir keeps the last non-zero direction, so releasing input does not lose the side.
		lastDir = (dir != 0) ? dir : lastDir;


		// Check left of enter cover position. Move this position up. (Sliding window).
		Vector3 forwardCheckPos = myTransform.TransformPoint(0.0f,1.4f,-0.1f);
		// A hit at 1.4 units high means the wall is tall here. This blocks aiming and firing
		// unless the last position was an edge.
		wallBlockCheck = Physics.Raycast(forwardCheckPos,
											myTransform.forward,
											1.0f,
											coverLayer | blockLayer);

		if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
		{
			Debug.DrawRay(forwardCheckPos,
							myTransform.forward * 0.7f, 
							wallBlockCheck ? Color.green : Color.red);
		}

		// Switched this. We want blocked to happen first
		if(wallBlockCheck)
		{
			wallBlockCheck = lastCoverPosition != CoverPosition.LeftEdge
							&& lastCoverPosition != CoverPosition.RightEdge;
		}
			
		// Our position is in the middle and we are not inputting a direction.
		if(dir == 0)
		{
			// Move the blocking cover here.
			coverPosition = wallBlockCheck ? CoverPosition.Blocked : CoverPosition.Middle;

			// Allow us to save the last position of the cover if we are just running.
			// This will allow us to go in prepare to aim without pressing the direction
			if(!InState(lastCoverPosition, CoverPosition.RightEdge, CoverPosition.LeftEdge))
			{
				aimCoverPoint = myTransform.position;
			}

			return 0;
		}
		
		bool checkBothSides = false;
		bool sideBlocked = false;

		// Check block cover.
		forwardCheckPos = myTransform.TransformPoint(0.0f,0.5f,-0.1f);

		// A short sideways ray at knee height detects a wall directly beside the character. That
		// side becomes a block and movement returns 0.
		sideBlocked = Physics.Raycast(forwardCheckPos,
								myTransform.right * dir,
								0.7f,
								coverLayer);

		if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
		{
			Debug.DrawRay(forwardCheckPos,
							myTransform.right * dir * 0.7f, 
							sideBlocked ? Color.green : Color.red);
		}

		if(sideBlocked)
		{
			coverPosition = (dir > 0) ? CoverPosition.RightBlock : CoverPosition.LeftBlock;
			lastCoverPosition = coverPosition;
			return 0;
		}
			
		// Check Movement-Aim.
		float nextSetWidth = 0.0f;
		Quaternion coverRot = Quaternion.LookRotation(-rayhit.normal);
		float width = (dir == 0) ? 0.0f : dir > 0 ? movementCoverWidth : -movementCoverWidth;

		// The probe is offset sideways by movementCoverWidth in the wall's frame, half a unit back
		// from the character, at lowCoverHeight.
		Vector3 coverPoint = coverRot * new Vector3(width, lowCoverHeight, -0.5f);
		forwardCheckPos = myTransform.position + coverPoint;
		
		coverPosition = getCoverPosition(forwardCheckPos, -rayhit.normal, 1.0f, coverLayer, dir);

		if(coverPosition != CoverPosition.Middle )
		{
			wallBlockCheck = false;
			lastCoverPosition = coverPosition;
			nextSetWidth = dir;
		}
		else
		{ 
			// Check farther to the side for another corner.. Allow them to go just beyond the point of cover so the animated melee
			// Comes out.
			checkBothSides = true;
			width = (dir == 0) ? 0.0f : dir > 0 ? aimMovementCoverWidth: -aimMovementCoverWidth;
			coverPoint = coverRot * new Vector3(width, lowCoverHeight, -0.5f);
			forwardCheckPos = myTransform.position + coverPoint;

			var tempPosition = getCoverPosition(forwardCheckPos, -rayhit.normal, 1.0f, coverLayer, dir);

			// If we have some cover here. This means we hit something.
			if( tempPosition != CoverPosition.Middle && dir != 0)
			{
				lastCoverPosition = tempPosition;
				wallBlockCheck = false;
				// A corner found only by the wider probe pushes the aim point 1.4 times further.
				// Example: with dir 1 and coverAimDistance 1, the aim point is 1.4 units to the
				// right.
				nextSetWidth = dir + dir * 0.4f;
			}
			else
			{
				// We haven't found anything over here, set the cover point back to what it should be.
				lastCoverPosition = coverPosition;
				nextSetWidth = 0.0f; 
			}

		}
		
		// Finally we want to see if the cover is here.
		Vector3 calcPosition = myTransform.right * nextSetWidth * coverAimDistance;
		aimCoverPoint = myTransform.position + calcPosition;
            
		// Movement is allowed only when the near probe still found cover. An edge or block returns
		// 0 and stops the slide.
		return (checkBothSides) ? dir : 0;
	}
	
    CoverPosition getCoverPosition(Vector3 origin, Vector3 direction, float length, LayerMask layer, int dir)
    {
        var checkPos = false;

        checkPos = Physics.Raycast(origin, direction, length, coverLayer);
        if (!checkPos)
        {
            // Sphere Cast.
            Ray ray = new Ray(origin, -rayhit.normal);
            checkPos = Physics.SphereCast(ray,playerController.getCharacterController().radius/2, 0.85f, coverLayer);
        }

		if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
		{
			Debug.DrawRay(origin, -rayhit.normal * 0.5f, checkPos ? Color.green : Color.red);
		}
		
		// Cover doesn't have another direction so correct to the last cover. Do this when we prepare to move.
		if (!checkPos)
		{
			// With no wall ahead of the probe, the character is at the edge on the side it is
			// moving toward.
			return (dir > 0) ? CoverPosition.RightEdge : CoverPosition.LeftEdge;
		}

		return CoverPosition.Middle;
	}

	private bool validateHit(Vector3 origin, Vector3 direction)
	{
		return false;
	}
    
    bool wallBlockCheck, canFireWeapon, doMatchMotion;
    public int UpdateInput(float direction)
    {
        Vector3 coverDir = Vector3.zero;
        int camDir = getCameraDir(direction);

        // ValidateCover runs twice with the same input, so its side effects run twice too. The
        // second call's values remain.
        coverDir.x = ValidateCover(camDir);
        camDir = ValidateCover(camDir);

        // camera oriented input
        if (coverDir.magnitude > 1)
        {
            coverDir = coverDir.normalized;
        }
        coverDir = coverDir.normalized * Mathf.Pow(coverDir.magnitude, 2);

        // change movement to cover-relative
        // to do this, we don't want to change the directionAmount vector
        // we want to change the movement direction vector
        Quaternion coverRot = Quaternion.LookRotation(-rayhit.normal);
        coverDir = coverRot * coverDir;

        // This is the cover plane's equivalent of the flattening done in getInput.
        Quaternion flatt = Quaternion.FromToRotation(-rayhit.normal * -1, transform.up);
        coverDir = flatt * coverDir;
        // we need to create a rotation from the playercharacter's forward vector to the object's forward vector
        // then we want to multiply our desired movement vector by this rotation
        coverDir = Quaternion.Inverse(myTransform.rotation) * coverDir;

        // mDesiredMovementDirection will now contain either the value derived from the user's input or from the AI
        desiredMovementDirection = coverDir;

        // We want to set the forward amount to the amount of the movement direction we have set.
        forwardAmount = desiredMovementDirection.magnitude;

		ButtonHandler();

        return camDir;
    }

    void MoveControl()
    {
		if(canMove)
		{
			if (playerController.isGrounded(0.2f))
			{
				// A small constant downward speed keeps the controller pressed to the ground while
				// grounded.
				moveDirection = new Vector3(desiredVelocity.x, -1.1f, desiredVelocity.z);
			}
			else
			{
				moveDirection.y -= gravity * Time.deltaTime;
				// Falling speed is capped at terminalVelocity. Any airborne frame also exits
				// cover.
				moveDirection.y = Mathf.Clamp(moveDirection.y, -terminalVelocity , 10f);
				ExitCover();
			}

			playerController.Move(moveDirection * Time.deltaTime);
		}
    }

    void RotationControl()
    {
		if(canRotate)
		{
			// Rotate to face the direction that we get hit on.
			if( isAiming || isFiring)
			{
				// Move and set our local angles.
				// Set our rotation to angled towards the aiming direction.
				// Spine angle = the v axis towards the spine.
				FaceCameraForward();
			}
			else
			{
				myTransform.rotation = Quaternion.Lerp(myTransform.rotation,
													Quaternion.LookRotation(-rayhit.normal),
													Time.deltaTime * 5.0f);

				// Only yaw is kept so the lerp never tilts the character.
				myTransform.eulerAngles = new Vector3(0,myTransform.eulerAngles.y,0);
				vSpineAngle = 0f;
			}
		}
    }

	public void HardResetRotation()
	{
		myTransform.rotation = Quaternion.LookRotation(-rayhit.normal);
		myTransform.eulerAngles = new Vector3(0,myTransform.eulerAngles.y,0);
	}

	void FaceCameraForward()
	{
		// Lerp the spine up
		vSpineAngle = Mathf.LerpAngle(vSpineAngle, cameraPivot.eulerAngles.x, Time.deltaTime * 1.5f);

		float eulerY = cameraTransform.eulerAngles.y;

		// Lerp rotation towards the movement direction.
		myTransform.rotation = Quaternion.Lerp(myTransform.rotation,
													Quaternion.Euler(0, eulerY, 0),
													Time.deltaTime * aimingRotationalSpeed );
	}


	public void SetSpine(float _vAngle)
	{
		playerSpine.RotateAround(playerSpine.position, myTransform.right, _vAngle );
	}
	// --------------------------- Cover Correction -----------------------------

	void PositionCorrector()
	{
		if (aimTransition)
		{
			// During the aim transition, the character slides quickly toward aimCoverPoint,
			// keeping its height.
			myTransform.position = Vector3.Lerp(myTransform.position, new Vector3(aimCoverPoint.x, myTransform.position.y, aimCoverPoint.z), Time.deltaTime * 15f);
		}
		else if (shouldCorrectPosition && Time.time > (enterCoverTime + 0.6f) && 
				!doMatchMotion && 
				!isAiming && !isFiring)
		{
			// Secondary Way of checking. No hit here so we need to get new cover.
			bool hit = false;
			// The probe starts half a unit behind the character and overwrites rayhit. A new hit
			// updates the wall normal used by rotation and movement. If both probes miss, the
			// character exits cover. The fallback probe keeps the wall normal from before the first.
			Vector3 wallNormal = rayhit.normal;
			hit = Physics.Raycast(myTransform.TransformPoint(0.0f, 0.25f, -0.5f),
													-rayhit.normal, 
													out rayhit, 1.5f, coverLayer);
			if (!hit)
			{
				hit = Physics.SphereCast(	myTransform.TransformPoint(0.0f,0.75f,-0.5f), 
											playerController.getCharacterController().radius/2, 
											-wallNormal, out rayhit, 1.5f, coverLayer);
				if(!hit)
				{
					ExitCover();
				}
			}
			
			CoverPoint = rayhit.point + rayhit.normal * coverDistOffset;
			CoverPoint.y = myTransform.position.y;
			
			myTransform.position = Vector3.Lerp(myTransform.position, CoverPoint, Time.deltaTime * 2f);
		}
	}

    private void OnDrawGizmos()
    {
    }

	bool canMove;

    public bool shouldCorrectPosition;

    void LedgeTransferControl()
    {
    }

	public bool shouldExitCover()
	{
		// A roll released within the first 0.25 s of cover is ignored.
		return CF2Input.GetButtonUp("Roll") && Time.time > enterCoverTime + 0.25f;
	}

	public bool InState(CoverPosition checkState, params CoverPosition[] allStates)
	{
		for(int i = 0; i < allStates.Length; ++i)
		{
			if(checkState == allStates[i])
			{
				return true;
			}
		}
		return false;
	}

	public bool InCoverState(CoverState checkState, params CoverState[] allStates)
	{
		for (int i = 0; i < allStates.Length; ++i)
		{
			if (checkState == allStates[i])
			{
				return true;
			}
		}
		return false;
	}

	public bool checkForNextLedge()
	{
		if (CF2Input.GetButton("Jump"))
		{
            Vector2 direction = new Vector2(CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical"));
        }
		
		return false;
    }

	public void SetCoverState(CoverState newState, bool hardSet = false)
	{
		SetNetworkState(newState, coverState);

		// States are looked up by the enum's integer value. The Insert calls in Init must follow
		// the CoverState order exactly.
		coverStateMachine.EnterState(allStates[(int)newState], hardSet);
		coverState = newState;
	}


	// ####################### MISC #######################################
	public void ExitCover()
	{
		playerController.SetAbility(PlayerController.AbilityType.Locomotive, true);
	}

	public void SetPosition(Vector3 position)
	{
		myTransform.position = position;
	}
	
	public Transform GetTransform()
	{
		return myTransform;
	}

	public void EnableRotation(bool enableRotation)
	{
		canRotate = enableRotation;
	}

	public void EnableMovement(bool enableMovement)
	{
		canMove = enableMovement;
		if(!enableMovement)
		m_desiredMovementDirection = Vector3.zero;
	}

	public void EnablePositionCorrection(bool enableCorrection)
	{
		shouldCorrectPosition = enableCorrection;	
	}

	public void EnableAimTransition(bool transition)
	{
		aimTransition = transition;
		if (!aimTransition)
		{
			// Backdating by 0.2 s shortens the 0.35 s update delay to 0.15 s after an aim
			// transition ends.
			enterCoverTime = Time.time - 0.2f;
		}
	}

	public void setCameraPosition(bool aiming)
	{
		Vector3 desiredOffset = aiming ? aimCameraPosition : defaultCameraPosition;

		// Build in switching sides. Currently just a toggle aim. Maybe hold to have a specific camera type.
		// Dont bother doing averaging since cover is the simple camera case..

		if (coverPosition == CoverPosition.LeftEdge || lastCoverPosition == CoverPosition.LeftEdge)
		{
			// Set camera to the left
			desiredOffset.x *= -1;
		}

		// Lerp the camera in a direction. Look at the cameracontrol script.
		Singleton<GameCameraRig>.GetInstance().SetCameraOffset(desiredOffset);
	}


	// ######################################### ABILITY NETWORK #########################################

	public void EnableWeaponControl(bool canFire)
	{
		canFireWeapon = canFire;
	}

	// ########################### State Setup #######################################
	protected override void Init()
    {
        coverStateMachine = new StateMachine();

        allStates = new List<Cover_MovementState>();
        // Each index must match its CoverState value. Inserting out of order would shift later
        // entries.
        allStates.Insert((int)CoverState.EnteringCover_Left, new EnteringCover_Left(playerAnimator, this));

		allStates.Insert((int)CoverState.EnteringCover_Right, new EnteringCover_Right(playerAnimator, this));

		allStates.Insert((int)CoverState.Stationary_Left, new Stationary_Left(playerAnimator, this));
		allStates.Insert((int)CoverState.Stationary_Right, new Stationary_Right(playerAnimator, this));

		allStates.Insert((int)CoverState.MovingLeft, new Moving_Left(playerAnimator, this));
		allStates.Insert((int)CoverState.MovingRight, new Moving_Right(playerAnimator, this));
		allStates.Insert((int)CoverState.AimCenter, new AimCenter(playerAnimator, this));
		allStates.Insert((int)CoverState.AimLeft, new AimLeft(playerAnimator, this));
		allStates.Insert((int)CoverState.AimRight, new AimRight(playerAnimator, this));	
		allStates.Insert((int)CoverState.AimTransition, new AimTransition(playerAnimator, this));

		playerSpine = myTransform.GetComponent<CharacterModel>().Spine;

		exitCoverTime = Time.time;
	}

	protected override void FixedUpdateAbility()
	{
		// Handle any motor related code.
	}

	protected override void UpdateAbility()
	{
		// Update the movement state, and controls.
		coverStateMachine.Update();

		// Movement, rotation and correction wait 0.35 s after entering so the entry animation can
		// play.
		if (Time.time > (enterCoverTime + 0.35f))
		{
			MoveControl();
			RotationControl();
			PositionCorrector();
		}
	}

    protected override void LateUpdateAbility()
    {
        // Here we can do updates in relation to animations.
		HandleMatchMotion();
		SetSpine(vSpineAngle);
    }

	public class MatchMotionData
	{
		public string animationName;
		public float animationStartOffset;
		public Vector3 matchPosition;
		public Quaternion matchRotation;
		public AvatarTarget avatarTarget;
		public MatchTargetWeightMask matchTargetWeightMask;
		public float startNormalizedTime;
		public float targetNormalizedTime;
		public float crossfadeTime = 0.1f;
	}

	protected override void AbilityChecker()
	{
		// Test mode leaves CoverPoint and coverDistancePercent untouched.
		DetectCover(false, true);
	}

	public override bool AbilityCheck()
	{
		// Check 2 times. Once that will detect the cover location if its found
		return Time.time > exitCoverTime + 0.5f
				&& DetectCover(false, false);			
	}
    
	protected override void AbilityEnabled()
    {
		// Disables the look at. We don't want them to look ahead.
		playerAnimator.enableLookAt(false);

		Singleton<AudioManager>.GetInstance().PlaySound(myTransform, AudioManager.PlayerSoundType.Cover);

		enterCoverTime = Time.time;

		// We can always switch weapons in cover.
		playerInventory.CanSwitchWeapon(true);

		// Find the appropriate entrance state. We check if we hit something already.
		coverPosition = CoverPosition.Middle;
		lastCoverPosition = CoverPosition.Middle;
		playerInventory.EnableWeaponControl(true);
		lastDir = enterDirection;

		setCameraPosition(false);
		playerController.ScaleController(true);
		playerInventory.ForceIK(true);
		SetCoverState((enterDirection == 1) ? CoverState.EnteringCover_Right : CoverState.EnteringCover_Left);
    }

    protected override void AbilityDisabled()
    {
		exitCoverTime = Time.time;

		forwardAmount = 0;
		if (isAiming || isFiring)
		{
			AimWeapon(false, 0);
		}
        EnableAimTransition(false);
        playerInventory.CanSwitchWeapon(false);

		playerInventory.ForceIK(false);
        playerInventory.EnableWeaponControl(false);
		playerController.ScaleController(false);
        lastCoverPosition = CoverPosition.Middle;
		Singleton<In_Game_UI_Controller>.GetInstance().ShowSwitchButton(false);
	}

	// ########################### NETWORK #######################################
    protected override void Network_Init()
    {
        networkStateMachine = new StateMachine();

        allNetworkStates = new List<Cover_Network_MovementState>();

        // The same rule applies here: list order must follow NetworkCoverState.
        allNetworkStates.Insert((int)NetworkCoverState.EnteringCover_Left, 
									new Net_EnteringCover_Left(playerAnimator, networkPlayer, this));
		allNetworkStates.Insert((int)NetworkCoverState.EnteringCover_Right, 
									new Net_EnteringCover_Right(playerAnimator, networkPlayer, this));

		allNetworkStates.Insert((int)NetworkCoverState.Locomotion, 
									new Net_Locomotion(playerAnimator, networkPlayer, this));
		
		allNetworkStates.Insert((int)NetworkCoverState.AimCenter, 
									new Net_AimCenter(playerAnimator, networkPlayer, this));
		allNetworkStates.Insert((int)NetworkCoverState.AimLeft, 
									new Net_AimLeft(playerAnimator, networkPlayer, this));
		allNetworkStates.Insert((int)NetworkCoverState.AimRight, 
									new Net_AimRight(playerAnimator, networkPlayer, this));			

		playerSpine = myTransform.GetComponent<CharacterModel>().Spine;
	}

	// Sets the network state
    void SetNetworkState(CoverState newState, CoverState lastState)
    {
        switch(newState)
        {
            case CoverState.EnteringCover_Left:
                networkPlayer.SetCurrentSubState((byte)NetworkCoverState.EnteringCover_Left);
                break;
            case CoverState.EnteringCover_Right:
				networkPlayer.SetCurrentSubState((byte)NetworkCoverState.EnteringCover_Right);
                break;
            case CoverState.Stationary_Left:
                break;
            case CoverState.Stationary_Right:
                break;
            case CoverState.MovingLeft:
                break;
            case CoverState.MovingRight:
                break;
            case CoverState.AimCenter:
				networkPlayer.SetCurrentSubState((byte)NetworkCoverState.AimCenter);
                break;
            case CoverState.AimLeft:
                networkPlayer.SetCurrentSubState((byte)NetworkCoverState.AimLeft);
                break;
            case CoverState.AimRight:
                networkPlayer.SetCurrentSubState((byte)NetworkCoverState.AimRight);
                break;
            case CoverState.AimTransition:
                // Remote players see the aim transition as Locomotion. Stationary and moving
                // states send nothing, so remotes keep their previous state.
                networkPlayer.SetCurrentSubState((byte)NetworkCoverState.Locomotion);
				break;
            default:
                break;
        }
    }

    public override void SetNetworkSubState(byte newState, byte[] data)
    {
        NetworkCoverState newMovementState = (NetworkCoverState)newState;

		SetNetworkNetworkState(newMovementState);

		switch(newMovementState)
		{
            case NetworkCoverState.EnteringCover_Left:
                break;
			case NetworkCoverState.EnteringCover_Right:
                break;
			case NetworkCoverState.Locomotion:
                break;
			case NetworkCoverState.AimCenter:
                break;
			case NetworkCoverState.AimLeft:
                break;
			case NetworkCoverState.AimRight:
                break;
            default:
                break;
		}
    }

	public void SetNetworkNetworkState(NetworkCoverState newState)
	{
		networkCoverState = newState;

		networkStateMachine.EnterState(allNetworkStates[(int)newState]);
	}

	public override byte[] GetNetworkInitializationData()
	{
		// Only the entry side is sent. The remote uses it to choose its entering state in
		// Network_AbilityEnabled.
		return enterDirection.Serializer();
	}

	public override void SetNetworkInitializationData( byte[] content )
	{
		enterDirection = content.Deserializer<int>();
	}

	protected override void Network_UpdateAbility()
	{
		// The remote direction comes from the network player each frame instead of from input.
		lastDir = networkPlayer.playerDir;
		networkStateMachine.Update();
	}
	
	protected override void Network_LateUpdateAbility()
	{
		SetSpine(vSpineAngle);
	}

	protected override void Network_AbilityEnabled()
    {
		playerAnimator.UseRootMotion(false);
		networkPlayer.ShouldUpdatePosition(true);
		Singleton<AudioManager>.GetInstance().PlaySound(myTransform, AudioManager.PlayerSoundType.Cover);
		SetNetworkNetworkState((enterDirection == 1) ? NetworkCoverState.EnteringCover_Right : NetworkCoverState.EnteringCover_Left);
		playerController.ScaleController(true);
		playerInventory.ForceIK(true);
	}

    protected override void Network_AbilityDisabled()
    {
		AimWeapon(false, 0);
		playerController.ScaleController(false);
	
		playerInventory.ForceIK(false);
	}
    
    

	// ############################ ENUMS ########################################

	public enum CoverPosition { Blocked = -100, LeftBlock = -2, LeftEdge = -1, Middle = 0, RightEdge = 1, RightBlock = 2 };
    /// <summary>
    /// Values are used as list indices and cast to NetworkCoverState bytes, so reordering breaks
    /// both lookups.
    /// </summary>
    public enum CoverState { EnteringCover_Left, EnteringCover_Right, Stationary_Left, Stationary_Right, MovingLeft, MovingRight, AimCenter, AimLeft, AimRight, AimTransition };

    /// <summary>
    /// PeakingIdle, LeftPeakIdle and RightPeakIdle are the names NetworkPlayer gives the three aim
    /// states when it restores a joining copy's aim.
    /// </summary>
    public enum NetworkCoverState { EnteringCover_Left, EnteringCover_Right, Locomotion, AimCenter, AimLeft, AimRight,
        PeakingIdle = AimCenter, LeftPeakIdle = AimLeft, RightPeakIdle = AimRight };
}
