/*
 * Detects a vaultable obstacle ahead of the player, measures its top edge and the ground past or
 * on top of it, sorts it into a vault type, and then plays and steers the matching animation with
 * root-motion target matching. AbilityCheck calls DetectObject, which box-casts and hands the hit
 * to EvaluateObstacle; that fills ledgePoint, landPoint, landMatch, currentType and networkData.
 * AbilityEnabled, or Network_AbilityEnabled on a remote copy, picks the MecMotion for currentType
 * and cross-fades into its first clip. Each update then steps through match-root segments (single
 * mode) or across several match motions (mixed mode) until it hands control back to Locomotive.
 * SetNetworkInitializationData lets a remote copy replay the same vault from the serialized type,
 * ledge and land points.
 */
using System;
using UnityEngine;
using UnityEngine.Animations;

public class VaultAbility : Ability {
    /// <summary>
    /// Gates the debug drawing: Critical draws the detector box, Minor draws the individual rays.
    /// </summary>
    public DebugUtilities.DebugState debugState;

    public enum VaultDistance
    {
        Far, Medium, Close
    }

    /// <summary>
    /// The order matters: getVaultType only returns the even Vault members, and EvaluateObstacle
    /// adds one to reach the Climb member of the same height when the top continues past the edge.
    /// None is the upper bound that SetNetworkInitializationData checks incoming bytes against.
    /// </summary>
    public enum VaultType
    {
        LowVault, LowClimb, MediumVault, MediumClimb, HighVault, HighClimb, None
    }

    public enum VaultMode
    {
        Single,
        Double
    }

    /// <summary>
    /// When not None, this replaces the detected type at enable time, on both the local and the
    /// network path.
    /// </summary>
    public VaultType hardSet;
    public LayerMask VaultableLayer;
    public VaultType currentType;
    /// <summary>
    /// Placed on the ledge point facing into the obstacle; landGO is placed on the land point and
    /// later on each match point after the first segment.
    /// </summary>
    public Transform ledgeGO;
    public Transform landGO;

    [Header("Distances")]
    public float lowHieght = 0.5f;
    public float lowDepthDist = 1.4f;
    /// <summary>
    /// mediumHeight and highHeight are the objHeight thresholds in getVaultType: below 1.2 is low,
    /// below 1.8 is medium, and anything else is high.
    /// </summary>
    public float mediumHeight = 1.2f;
    public float highHeight = 1.8f;
    /// <summary>
    /// The top sphere cast starts this far above the face hit and travels this plus 0.1 down, so it
    /// finds tops from 0.1 below to 2 above the hit point.
    /// </summary>
    public float topRayOffset = 2f;
    /// <summary>
    /// depthSpace is how far past the edge the top must continue to count as a climb;
    /// FixedUpdateAbility also uses it as a ray length.
    /// </summary>
    public float depthSpace = 1f;
    public float depthLandSpace = 1f;
    public float obstructionRayLenght = 0.5f;
    public float heightCheckLength = 0.5f;
    public float backDist = 0.1f;
    /// <summary>
    /// Length of the box cast, and the denominator that turns the hit distance into a 0..1
    /// closeness in getStartTime.
    /// </summary>
    public float rayDistance = 2f;

    [Header("Ray values")]
    public Vector2 objectRange;
    public float _extent = 2f;
    // The detector box: centre offset from the feet in the player's space, and half extents. It
    // finds obstacle faces from about 0.3 to 1.2 above the feet.
    public Vector3 boxOffset = new Vector3(0f, 0.75f, 0f);
    public Vector3 boxScale = new Vector3(0.25f, 0.45f, 0.1f);

    public delegate void voidEvent(int index, float startTime);

    public event voidEvent vaultEvent;

    public NetworkData networkData;
    /// <summary>
    /// rayhit holds the sphere-cast hit on the obstacle top; depthHit holds the surface found past
    /// the edge or on top.
    /// </summary>
    private RaycastHit rayhit;
    private RaycastHit depthHit;
    /// <summary>
    /// Rotation captured at enable time, so match offsets turn into world space with a fixed facing
    /// even while root motion rotates the player.
    /// </summary>
    private Quaternion playerRotation;

    // The obstacle's top edge, the direction into it, and the ground found past or on top of it.
    private Vector3 ledgePoint;
    private Vector3 ledgeForward;
    private Vector3 landPoint;

    /// <summary>
    /// Box-cast hit distance, read by getStartTime to pick a clip start time.
    /// </summary>
    private float distanceToLedge;
    /// <summary>
    /// False when no landing surface was found; UpdateMotion then refuses segments that need
    /// ground. Across the network it is encoded as a land point of (0, -100, 0).
    /// </summary>
    private bool landMatch = false;

    private VaultMode vaultMode;

    /// <summary>
    /// matchRootIndex is the segment within the current match motion; matchMotionIndex is the
    /// motion within a mixed MecMotion.
    /// </summary>
    private int matchRootIndex;
    private int matchMotionIndex;
    /// <summary>
    /// State hash of the clip being played; the update methods do nothing until base layer 0 is in
    /// this state and not transitioning.
    /// </summary>
    private int animationHash;

    float objHeight = 0;

    /// <summary>
    /// True for Mixed MecMotions, which chain several clips and are driven by UpdateCombineMode.
    /// </summary>
    private bool mixedMotion = false;
    private MatchMotion currentMatchMotion;
    private MecMotion currentMecMotion;

    private bool hadIk = false;

    /// <summary>
    /// Serialized as network initialization data. currentType is the VaultType as a byte, and
    /// landPoint holds the (0, -100, 0) sentinel when no land was found.
    /// </summary>
    [Serializable]
    public class NetworkData
    {
        public byte currentType;
        public Vector3Serializer ledgePoint;
        public Vector3Serializer landPoint;

        public NetworkData()
        {
            this.ledgePoint = new Vector3Serializer();
            this.landPoint = new Vector3Serializer();
        }
    }

    #region GIZMO_CALLBACK

    /// <summary>
    /// Checks for fall height or wall depth and then determines the type of ledge.
    /// </summary>

    private bool DetectObject(bool test = false)
    {
        // Detection runs only while grounded or while the climb ability is active.
        if (playerController.isGrounded() ||
            (!playerController.isGrounded() && playerController.currentAbilityType == PlayerController.AbilityType.Climb))
        {
            // The box centre is the feet position plus boxOffset turned into the player's space;
            // the box is cast forward rayDistance on the vaultable layer.
            Vector3 position = myTransform.position + myTransform.rotation * boxOffset;
            Vector3 halfExtents = boxScale;
            Vector3 direction = myTransform.forward;
            Quaternion rotation = myTransform.rotation;
            RaycastHit hit;

            if (Physics.BoxCast(position, halfExtents, direction, out hit, rotation, rayDistance, VaultableLayer))
            {
                // Test mode only draws the hit box and returns false, so it never changes state.
                if (test)
                {
                    if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Critical))
                    {
                        ExtDebug.DrawBoxCastBox(position, halfExtents, rotation, direction, rayDistance, Color.green);
                    }
                    return false;
                }
                else
                {
                    // Stored before evaluation so getStartTime can use it once the ability is
                    // enabled.
                    distanceToLedge = hit.distance;

                    if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Critical))
                    {
                        ExtDebug.DrawBoxCastBox(position, halfExtents, rotation, direction, hit.distance, Color.green);
                    }

                    return EvaluateObstacle(depthSpace, hit, depthLandSpace, obstructionRayLenght);
                }
            }

            if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Critical))
            {
                ExtDebug.DrawBoxCastBox(position, halfExtents, rotation, direction, rayDistance, Color.red);
            }
        }

        return false;
    }

    /// <summary>
    /// Example: a height of 1.5 is not below 1.2 but is below 1.8, so the result is MediumVault
    /// (index 2).
    /// </summary>
    private VaultType getVaultType(float height)
    {
        if (height < mediumHeight)
        {
            return VaultType.LowVault;
        }
        else if (height < highHeight)
        {
            return VaultType.MediumVault;
        }
        return VaultType.HighVault;
    }

    /// <summary>
    /// Without a start range, a moving player (ground velocity above 0.1) starts at closeStartTime
    /// and a standing one starts at 0. With a range, each Vector2 holds a start time in x and a
    /// closeness threshold in y. Example: rayDistance 2 and a hit at 1.5 give t = 0.25; if
    /// farStartTime.y is 0.3, farStartTime.x is used. The result is a fixed-time offset for
    /// CrossFadeInFixedTime.
    /// </summary>
    private float getStartTime(MecMotion mecMotion)
    {
        if (mecMotion.useStartRange == false)
        {
            if (playerController.getGroundVelocity() > 0.1f)
            {
                return mecMotion.closeStartTime;
            }
            return 0;
        }
        else
        {
            var t = (rayDistance - distanceToLedge) / rayDistance;

            if (t < mecMotion.farStartTime.y)
            {
                return mecMotion.farStartTime.x;
            }
            else if (t < mecMotion.mediumStartTime.y)
            {
                return mecMotion.mediumStartTime.x;
            }
            return mecMotion.closeStartTime;
        }
    }

    /// <summary>
    /// Returns true and commits the ledge, land, type and network data only when a top was found,
    /// nothing blocks it, and the height is in range; otherwise it returns false, setting
    /// currentType to None on the height and obstruction rejection.
    /// </summary>
    private bool EvaluateObstacle(float depth, RaycastHit hit, float _depthLandSpace = 0.8f, float _obstructionRayLenght = 0.75f)
    {
        // The cast starts 0.15 past the face hit into the obstacle and drops onto its top surface,
        // with a sphere two thirds of the controller radius.
        var rayCheck = Physics.SphereCast(hit.point + Vector3.up * topRayOffset + myTransform.forward * 0.15f, playerController.getCharacterController().radius/1.5f, Vector3.down, out rayhit, topRayOffset + 0.1f, VaultableLayer);

        Debug.DrawRay(hit.point + Vector3.up * topRayOffset + myTransform.forward * 0.15f, Vector3.down * (topRayOffset + 0.1f), rayCheck ? (Color.blue) : (Color.red),
        5f);

        if (!rayCheck)
        {
            return false;
        }

        // Starts 0.3 above the top and 0.5 back toward the player, then casts forward; a hit means
        // something sits on the edge and blocks the vault.
        bool obs = Physics.Raycast(rayhit.point + Vector3.up * 0.3f + (-myTransform.forward * 0.5f), myTransform.forward,
        _obstructionRayLenght, VaultableLayer);

        if (!obs)
        {
            // If the edge is clear, a second ray goes up from 0.5 above the feet for the top's
            // height, checking for a ceiling over the player.
            float heightAdjustment = rayhit.point.y - myTransform.position.y;

            obs = Physics.Raycast(
            myTransform.TransformPoint(0, 0.5f, 0),
            Vector3.up, heightAdjustment, VaultableLayer);

            if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
            {
                Debug.DrawRay(
                    myTransform.TransformPoint(0, 0.5f, 0),
                    Vector3.up * heightAdjustment, obs ? Color.blue : Color.green,
                    5f);
            }
        }
        else
        {
            if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
            {
                Debug.DrawRay(rayhit.point + Vector3.up * 0.3f,
                    myTransform.forward * _depthLandSpace, obs ? Color.blue : Color.green, 5f);
            }
        }


        if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
        {
            Debug.DrawRay(hit.point + Vector3.up * 3f + myTransform.forward * 0.125f, Vector3.down * 3.1f, rayCheck ? Color.green : Color.red,
            5f);

            Debug.DrawRay(rayhit.point + Vector3.up * 0.3f,
            myTransform.forward * _depthLandSpace, obs ? Color.blue : Color.green, 5f);
        }


        // Measured from the feet. Example: feet at y 0 and a top at y 1.0 give objHeight 1.0,
        // accepted if objectRange is (0.3, 2).
        objHeight = rayhit.point.y - myTransform.position.y;

        // While climbing, the height band is skipped, so any top found counts.
        if (obs || !rayCheck || ((objHeight > objectRange.y || objHeight <= objectRange.x) && playerController.currentAbilityType != PlayerController.AbilityType.Climb))
        {
            currentType = VaultType.None;
            return false;
        }


        int typeIndex = (int)getVaultType(objHeight);


        ledgePoint = rayhit.point;
        // The reversed face normal points into the obstacle and gives the ledge its facing.
        ledgeForward = -hit.normal;

        ledgeGO.position = ledgePoint;
        ledgeGO.forward = ledgeForward;

        // Starts 1 above the ledge and depth forward in player space, then casts 1.35 down, so it
        // finds a surface from 1 above to 0.35 below the edge. A hit means the top goes on, so the
        // type moves to the Climb member.
        var depthCheck = Physics.Raycast(ledgePoint + myTransform.TransformDirection(new Vector3(0f, 1f, depth)), Vector3.down,
        out depthHit, 1.35f, VaultableLayer);

        if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
        {
            if (depthCheck)
            {
                Debug.DrawRay(ledgePoint + myTransform.TransformDirection(new Vector3(0f, 1f, depth)), Vector3.down * 1.35f, Color.green, 5f);
            }
            else
            {
                Debug.DrawRay(ledgePoint + myTransform.TransformDirection(new Vector3(0f, 1f, depth)), Vector3.down * 1.35f, Color.red, 5f);
            }
        }

        if (depthCheck)
        {
            typeIndex++;
            landPoint = depthHit.point;

            landGO.position = depthHit.point;

            landMatch = true;
        }
        else
        {
            // side is only used to build far for the debug ray below.
            var side = -Vector3.SignedAngle(hit.normal, myTransform.forward, Vector3.up) > 0f ? 1 : -1;

            var pos = myTransform.TransformPoint(side, 0, 2f);
            var far = (pos - myTransform.position).normalized;

            Debug.DrawRay(ledgePoint, -hit.normal * 1.5f, Color.blue, 5f);
            Debug.DrawRay(ledgePoint, far * 1.5f, Color.gray, 5f);

            // With no top beyond the edge, the ray looks for ground on the far side: from 0.35 up
            // and _depthLandSpace forward, 3 down, so it reaches about 2.65 below the edge. A miss
            // leaves landMatch false and landPoint unchanged.
            landMatch = Physics.Raycast(ledgePoint + myTransform.TransformDirection(new Vector3(0f, 0.35f, _depthLandSpace)), Vector3.down,
                out depthHit, 3f, VaultableLayer);

            if (landMatch)
            {
                if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
                {
                    Debug.DrawRay(ledgePoint + myTransform.TransformDirection(new Vector3(0f, 0.35f, _depthLandSpace)),
                        Vector3.down * 3f, Color.green, 4f);
                }

                landPoint = depthHit.point;

                if (landGO) { landGO.position = landPoint; }
            }
            else
            {
                if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
                {
                    Debug.DrawRay(ledgePoint + myTransform.TransformDirection(new Vector3(0f, 0.35f, _depthLandSpace)),
                        Vector3.down * 3f, Color.red, 4f);
                }
            }
        }


        // Even for vault-over types, odd for climb-onto types.
        currentType = (VaultType)typeIndex;

        networkData.currentType = (byte)currentType;
        networkData.ledgePoint.Fill(ledgePoint);
        // The -100 y sentinel stands for "no land" and is compared exactly in
        // SetNetworkInitializationData.
        if (landMatch)
            networkData.landPoint.Fill(landPoint);
        else
            networkData.landPoint.Fill(Vector3.up * -100);

        return true;
    }

    #endregion

    #region MOTION

    /// <summary>
    /// Returns false, and so stops the caller's step, when the segment needs ground and none was
    /// found; once the clip passes fallTime it falls back to Locomotive. For a PointType of None
    /// nothing is matched. Otherwise it matches the segment's body target to the ledge or land
    /// point plus its rotated offset, weighting only the y and z position and not the rotation,
    /// over the segment's time range.
    /// </summary>
    private bool UpdateMotion(int index = 0)
    {

        if (currentMatchMotion.matchRoot[index].needGround && !landMatch)
        {
            if (playerAnimator.getBaseStateInfo().normalizedTime >= currentMecMotion.fallTime)
            {
                playerController.SetAbility(PlayerController.AbilityType.Locomotive, true);
            }
            return false;
        }
        else if (currentMatchMotion.matchRoot[index].pointType == MatchRoot.PointType.None)
        {
            return true;
        }

        var pointMatch = currentMatchMotion.matchRoot[index].pointType == MatchRoot.PointType.LedgePoint ? ledgePoint : landPoint;
        pointMatch += playerRotation * currentMatchMotion.matchRoot[index].offset;

        var target = currentMatchMotion.matchRoot[index].target;
        var range = currentMatchMotion.matchRoot[index].timeRange;

        // Segments after the first move landGO to their match point.
        if (index > 0)
        {
            landGO.position = pointMatch;
        }

        playerAnimator.MatchTarget(pointMatch, Quaternion.identity, target,
        new MatchTargetWeightMask(new Vector3(0, 1.0f, 1.0f), 0),
            range.x, range.y);

        // Fires at most one collider event per frame: when the clip passes the next event's
        // minTime, it sets the controller and advances the index, so events run in list order.
        if (currentMatchMotion.matchRoot[index].usesColliderEvent)
        {
            if (currentMatchMotion.matchRoot[index].colliderEvent != null)
            {
                int eventIndex = currentMatchMotion.matchRoot[index].colliderEventIndex;

                if (eventIndex < currentMatchMotion.matchRoot[index].colliderEvent.Count)
                {
                    bool enable = currentMatchMotion.matchRoot[index].colliderEvent[eventIndex].enable;

                    if (playerAnimator.getBaseStateInfo().normalizedTime >= currentMatchMotion.matchRoot[index].colliderEvent[eventIndex].minTime)
                    {
                        playerController.EnableCharacterController(enable);
                        currentMatchMotion.matchRoot[index].colliderEventIndex++;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Waits until the clip is actually playing. After hardEndTime, input above 0.2 or reaching
    /// endTime returns to Locomotive. Otherwise, when the clip passes the current segment's
    /// endNormalizeTime, it advances and applies the next segment's Init, controller and scale
    /// settings, or else it keeps matching. Past the last segment it only waits for the exit.
    /// </summary>
    private void UpdateSingleMode()
    {
        if (playerAnimator.getCurrentAnimHash(0) != animationHash || playerAnimator.isInTransition(0))
        {
            return;
        }

        if (playerAnimator.getBaseStateInfo().normalizedTime >= currentMecMotion.hardEndTime)
        {
            if (playerController.getInputVector().magnitude > 0.2f || playerAnimator.getBaseStateInfo().normalizedTime >= currentMecMotion.endTime)
            {
                playerController.SetAbility(PlayerController.AbilityType.Locomotive, true);
                return;
            }
        }

        int rootIndex = matchRootIndex;

        if (rootIndex < currentMatchMotion.matchRoot.Count)
        {
            if (playerAnimator.getBaseStateInfo().normalizedTime >= currentMatchMotion.matchRoot[rootIndex].endNormalizeTime)
            {
                matchRootIndex++;

                if (matchRootIndex < currentMatchMotion.matchRoot.Count)
                {
                    currentMatchMotion.matchRoot[matchRootIndex].Init();

                    playerController.EnableCharacterController(!currentMatchMotion.matchRoot[matchRootIndex].disableController);
                    playerController.ScaleController(currentMatchMotion.matchRoot[matchRootIndex].scaleController);
                }
            }
            else
            {
                if (!UpdateMotion(rootIndex))
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The exit check runs only on the last motion. A motion ends when the clip passes its last
    /// segment's endNormalizeTime; the next motion is cross-faded in at its startOffset with the
    /// segment index reset. Within a motion, segments advance as in single mode.
    /// </summary>
    private void UpdateCombineMode()
    {
        if (playerAnimator.getCurrentAnimHash(0) != animationHash || playerAnimator.isInTransition(0))
        {
            return;
        }

        int motionIndex = matchMotionIndex;
        int rootIndex = matchRootIndex;

        if (motionIndex == currentMecMotion.matchMotions.Count - 1)
        {
            if (playerAnimator.getBaseStateInfo().normalizedTime >= currentMecMotion.hardEndTime)
            {
                if (playerController.getInputVector().magnitude > 0.2f || playerAnimator.getBaseStateInfo().normalizedTime >= currentMecMotion.endTime)
                {
                    playerController.SetAbility(PlayerController.AbilityType.Locomotive, true);
                    return;
                }
            }
        }

        // Resyncs currentMatchMotion with the index each frame, since the first motion was set at
        // enable time.
        if (motionIndex < currentMecMotion.matchMotions.Count)
        {
            currentMatchMotion = currentMecMotion.matchMotions[motionIndex];
        }

        if (motionIndex < currentMecMotion.matchMotions.Count)
        {
            if (playerAnimator.getBaseStateInfo().normalizedTime >= currentMatchMotion.matchRoot[currentMecMotion.matchMotions[motionIndex].matchRoot.Count - 1].endNormalizeTime)
            {
                matchMotionIndex++;

                if (matchMotionIndex < currentMecMotion.matchMotions.Count)
                {
                    AnimationHashHandler instance = Singleton<AnimationHashHandler>.GetInstance();

                    animationHash = instance.animationHash[currentMecMotion.matchMotions[matchMotionIndex].AnimName];

                    currentMatchMotion = currentMecMotion.matchMotions[matchMotionIndex];

                    playerAnimator.CrossFade(animationHash, 0.2f, 0, currentMecMotion.matchMotions[matchMotionIndex].startOffset);

                    // The new motion starts on its first root segment.
                    playerController.EnableCharacterController(!currentMatchMotion.matchRoot[0].disableController);
                    playerController.ScaleController(currentMatchMotion.matchRoot[0].scaleController);
                    matchRootIndex = 0;
                    currentMatchMotion.matchRoot[matchRootIndex].Init();
                }
                else
                {
                    // Past the last motion, the index steps back so it stays on the last one and
                    // the exit check above keeps running.
                    matchMotionIndex--;
                }
            }
            else if (playerAnimator.getBaseStateInfo().normalizedTime >= currentMatchMotion.matchRoot[rootIndex].endNormalizeTime)
            {
                matchRootIndex++;

                currentMatchMotion.matchRoot[matchRootIndex].Init();

                playerController.EnableCharacterController(!currentMatchMotion.matchRoot[matchRootIndex].disableController);
                playerController.ScaleController(currentMatchMotion.matchRoot[matchRootIndex].scaleController);

                Debug.Log(currentMatchMotion.matchRoot[rootIndex].disableController);
            }
            else
            {
                if (!UpdateMotion(rootIndex))
                {
                    return;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Cancels the camera-lerp stop that AbilityDisabled schedules.
    /// </summary>
    private void OnDestroy() => CancelInvoke("StopCameraLerp");

    /// <summary>
    /// networkData must exist before EvaluateObstacle writes into it.
    /// </summary>
    protected override void Init() => networkData = new NetworkData();

    /// <summary>
    /// Casts forward from the player's x and z at ledge height plus heightCheckLength; while the
    /// obstacle is still ahead at that height, the character controller is kept enabled.
    /// </summary>
    protected override void FixedUpdateAbility()
    {
        hadIk = false;

        Vector3 center = new Vector3(myTransform.position.x, ledgePoint.y + heightCheckLength, myTransform.position.z);
        bool obs = Physics.Raycast(center, myTransform.forward, depthSpace, VaultableLayer);

        if (obs)
        {
            playerController.EnableCharacterController(true);

            Debug.DrawRay(center, myTransform.forward * depthSpace, Color.red);
        }
    }

    /// <summary>
    /// Steps the active mode every frame and turns root motion back on if anything turned it off.
    /// </summary>
    protected override void UpdateAbility()
    {
        if (!mixedMotion) UpdateSingleMode();
        else UpdateCombineMode();

        if (!playerAnimator.isUsingRootMotion())
        {
            playerAnimator.UseRootMotion(true);
        }
    }

    protected override void LateUpdateAbility()
    {
    }

    protected override void AbilityChecker()
    {
    }

    /// <summary>
    /// Runs full detection, so a true result leaves the ledge, land and type ready for
    /// AbilityEnabled.
    /// </summary>
    public override bool AbilityCheck()
    {
        return DetectObject();
    }

    /// <summary>
    /// Returns false for any requested next ability; the update methods leave by calling SetAbility
    /// with Locomotive.
    /// </summary>
    public override bool CanExit(PlayerController.AbilityType nextAbilityType) => false;

    #region AbilityState
    /// <summary>
    /// Casts rays 0.65 down from 0.2 above the ledge at the player's x and z. No hit means the
    /// player is clear. On the first hit the player is pushed 0.5 back along local z and the ray
    /// restarts 0.2 above that hit; a second hit puts the player 0.2 above it. The loop runs at
    /// most three rays.
    /// </summary>
    private void ValidatePosition()
    {
        float distance = 0.65f;
        bool loop = true;
        RaycastHit hit;
        Vector3 start = new Vector3(myTransform.position.x, ledgePoint.y + 0.2f, myTransform.position.z);
        int hitCounter = 0;

        while (loop)
        {
            bool hitSomething = Physics.Raycast(start, Vector3.down, out hit, distance, VaultableLayer);

            if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
            {
                Debug.DrawRay(start, Vector3.down * distance, hitSomething ? Color.red : Color.green, 5f);
            }

            if (!hitSomething)
            {
                loop = false;
            }
            else
            {
                hitCounter++;

                if (hitCounter > 1)
                {
                    myTransform.position = new Vector3(myTransform.position.x, hit.point.y + 0.2f, myTransform.position.z);
                    loop = false;
                    Debug.Log("land on top");
                }
                else
                {
                    Debug.Log("Stuck! Pushing back: " + hitCounter);
                    myTransform.position = myTransform.TransformPoint(0, 0, -0.5f);

                    start = new Vector3(myTransform.position.x, hit.point.y + 0.2f, myTransform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// Indices and rotation are reset before the motion is chosen, and the first segment's Init,
    /// controller and scale settings follow the cross-fade.
    /// </summary>
    protected override void AbilityEnabled()
    {
        CancelInvoke("StopCameraLerp");
        playerAnimator.enableLookAt(false);
        playerInventory.CanSwitchWeapon(false);
        playerInventory.CancelAllWeaponIKInvoke();

        matchRootIndex = 0;
        matchMotionIndex = 0;
        playerRotation = myTransform.rotation;

        currentType = (hardSet == VaultType.None ? currentType : hardSet);


        if (playerController.previousAbiityType == PlayerController.AbilityType.Climb)
        {
            // After a climb, a Vault type (even) climbs over and a Climb type (odd) climbs up.
            currentMecMotion = Singleton<AnimationHashHandler>.GetInstance().GetClimbMecMotion((ClimbAbility.ClimbUpType)((int)currentType % 2));
        }
        else
        {
            // Picks the vault clip set for the detected, or hard-set, type.
            currentMecMotion = Singleton<AnimationHashHandler>.GetInstance().GetVaultMecMotion(currentType);
        }

        mixedMotion = currentMecMotion.mecType == MecMotion.MecType.Mixed;
        // The first match motion; single mode keeps it, and mixed mode later moves through the
        // list.
        currentMatchMotion = currentMecMotion.matchMotions[0];

        float startTime = getStartTime(currentMecMotion);

        animationHash = Singleton<AnimationHashHandler>.GetInstance().animationHash[currentMatchMotion.AnimName];

        // Clears any target match in progress before the new clip starts.
        playerAnimator.InterruptMatchTarget(true);
        playerAnimator.UseRootMotion(true);
        playerAnimator.CrossFadeInFixedTime(animationHash, 0.1f, 0, startTime);

        playerController.EnableCharacterController(!currentMatchMotion.matchRoot[matchRootIndex].disableController);
        playerController.ScaleController(currentMatchMotion.matchRoot[matchRootIndex].scaleController);

        currentMatchMotion.matchRoot[matchRootIndex].Init();

        playerInventory.CancelReload();
        playerInventory.ClearThrow();
        // Smooths the camera at a slow speed during the vault; AbilityDisabled stops this 0.75
        // seconds after exit, and the CancelInvoke above drops a stop still pending from an
        // earlier vault.
        Singleton<GameCameraRig>.GetInstance().useLerp = true;
        Singleton<GameCameraRig>.GetInstance().SetCameraSpeed(0.1f);

        networkPlayer.ClearBuffer();

        if (currentMecMotion.holsterWeapon)
        {
            playerInventory.HolsterWeapon(true);
        }
        else
        {
            playerInventory.FreeArm(true, true);
        }
    }

    protected override void AbilityDisabled()
    {
        playerInventory.CanSwitchWeapon(true);

        // Even types are vault-over moves, so the player is checked for overlap with the obstacle
        // after landing.
        if (((int)currentType % 2) == 0)
        {
            ValidatePosition();
        }

        if (playerController.previousAbiityType == PlayerController.AbilityType.Climb)
        {
            playerInventory.HolsterWeapon(false);
        }
        else
        {
            // After a vault, the weapon comes out of the holster if it was holstered or the motion
            // holstered it; otherwise the freed arm is returned.
            if (playerInventory.currentWeaponObject.isHolsted || currentMecMotion.holsterWeapon)
            {
                playerInventory.HolsterWeapon(false);
            }
            else
            {
                playerInventory.FreeArm(false, false);
            }
        }

        Invoke("StopCameraLerp", 0.75f);
    }

    private void StopCameraLerp() => Singleton<GameCameraRig>.GetInstance().useLerp = false;

    public override byte[] GetNetworkInitializationData() => networkData.Serializer();

    /// <summary>
    /// Rejects a null payload or a type at or above None, keeping the previous state; otherwise it
    /// restores type, points and landMatch.
    /// </summary>
    public override void SetNetworkInitializationData(byte[] content)
    {
        NetworkData data = content.Deserializer<NetworkData>();

        if (data == null || data.currentType >= (byte)VaultType.None)
        {
            return;
        }

        networkData = data;
        currentType = (VaultType)networkData.currentType;
        ledgePoint = networkData.ledgePoint.V3;
        landPoint = networkData.landPoint.V3;

        // Exact comparison with the sentinel EvaluateObstacle writes when no land was found.
        if (landPoint == Vector3.up * -100)
        {
            landMatch = false;
        }
        else
        {
            landMatch = true;
        }
    }

    /// <summary>
    /// Remote copies drive the same stepping from fixed update instead of update.
    /// </summary>
    protected override void Network_FixedUpdateAbility()
    {
        if (!mixedMotion) UpdateSingleMode();
        else UpdateCombineMode();

        if (!playerAnimator.isUsingRootMotion())
        {
            playerAnimator.UseRootMotion(true);
        }
    }

    /// <summary>
    /// Chooses the motion the same way as AbilityEnabled, but also unlocks the controller and turns
    /// off networkPlayer position updates; Network_AbilityDisabled turns them back on.
    /// </summary>
    protected override void Network_AbilityEnabled()
    {
        playerInventory.CancelAllWeaponIKInvoke();

        matchRootIndex = 0;
        matchMotionIndex = 0;
        playerRotation = myTransform.rotation;

        currentType = (hardSet == VaultType.None ? currentType : hardSet);

        if (playerController.previousAbiityType == PlayerController.AbilityType.Climb)
        {
            currentMecMotion = Singleton<AnimationHashHandler>.GetInstance().GetClimbMecMotion((ClimbAbility.ClimbUpType)((int)currentType % 2));
        }
        else
        {
            currentMecMotion = Singleton<AnimationHashHandler>.GetInstance().GetVaultMecMotion(currentType);
        }

        mixedMotion = currentMecMotion.mecType == MecMotion.MecType.Mixed;
        currentMatchMotion = currentMecMotion.matchMotions[0];

        float startTime = getStartTime(currentMecMotion);
        animationHash = Singleton<AnimationHashHandler>.GetInstance().animationHash[currentMatchMotion.AnimName];
        playerAnimator.CrossFadeInFixedTime(animationHash, 0.1f, 0, startTime);

        playerController.LockCharacterController(false);
        playerController.EnableCharacterController(!currentMatchMotion.matchRoot[matchRootIndex].disableController);
        playerController.ScaleController(currentMatchMotion.matchRoot[matchRootIndex].scaleController);
        

        currentMatchMotion.matchRoot[matchRootIndex].Init();

        networkPlayer.ShouldUpdatePosition(false);

        playerAnimator.UseRootMotion(true);
        playerInventory.ClearThrow();

        if (currentMecMotion.holsterWeapon)
        {
            playerInventory.HolsterWeapon(true);
        }
        else
        {
            playerInventory.FreeArm(true, true);
        }
    }

    /// <summary>
    /// Undoes the remote setup: controller and root motion off, position updates back on with the
    /// current rotation handed over, weapon restored and controller scale reset.
    /// </summary>
    protected override void Network_AbilityDisabled()
    {
        playerController.EnableCharacterController(false);

        playerAnimator.UseRootMotion(false);
        networkPlayer.ShouldUpdatePosition(true);
        networkPlayer.SetRotation(myTransform.localRotation);

        if (playerController.previousAbiityType == PlayerController.AbilityType.Climb)
        {
            playerInventory.HolsterWeapon(false);
        }
        else
        {
            if (currentMecMotion.holsterWeapon)
            {
                playerInventory.HolsterWeapon(false);
            }
            else
            {
                playerInventory.FreeArm(false, false);
            }
        }

        playerController.ScaleController(false);
    }

    #endregion
}
