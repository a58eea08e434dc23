/*
 * Lets a player grab, shuffle along, transfer between and drop from climbable ledges, and replays
 * the same moves on network-driven copies of the player. Grabs are found by box casts from the
 * ground (AbilityCheck) or in mid-air (AbilityChecker), both through DetectObject. DetectObject
 * fills the shared ledgeTransform, currentLedgeObject and ledge navigator that the later methods
 * read. On the owning side, SetClimbState switches between the state objects built in Init and
 * reports sub-states to the network, while UpdateAbility moves, turns and pulls the body toward
 * the navigator. Network copies run their own state list, built in Network_Init and driven by
 * SetNetworkSubState. Animation alignment runs through the match-motion and match-IK pairs, and a
 * match motion that finishes records oldLedgeTransform, which gates movement and position
 * correction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ControlFreak2;
using RogueAgents.States.ClimbAbilityStates;
using Sirenix.OdinInspector;

public class ClimbAbility : Ability
{
    /// <summary>
    /// Compared against DebugState.Minor before any cast box or ray is drawn.
    /// </summary>
    public DebugUtilities.DebugState debugState;
    /// <summary>
    /// SetClimbState hands this to SetNetworkState as the previous state before overwriting it, and
    /// CanExit reads it to refuse vaulting during transfers.
    /// </summary>
    public ClimbStates currentState;//current state of climb
    /// <summary>
    /// Set by SetNetworkClimbState; SetNetworkSubState compares it to ignore Locomotion messages
    /// while already in Locomotion or Grab.
    /// </summary>
    public NetworkClimbState currentNetworkState;//current network state of climb

    /// <summary>
    /// Written by ValidateLedge and reset to Middle by each transfer setup; CornerTransferInit
    /// reads its parity.
    /// </summary>
    public PositionState positionState;//position on ledge
    /// <summary>
    /// Stored by SetStateMachineUpdate.
    /// </summary>
    public StateMachineUpdate stateMachineUpdate;

    /// <summary>
    /// True when the grab came from AbilityChecker's mid-air probe and false after the ground
    /// check; it shortens hangTime and is sent in the grab network data.
    /// </summary>
    public bool fromAir { get; private set; } = false;

    [Space(3)]
    [Header("Detector")]
    public LayerMask ClimbableLayerMask; //layer masks for climable objects
    /// <summary>
    /// Layers tested by DetectObject's final sphere cast; a hit there cancels the grab.
    /// </summary>
    public LayerMask otherPlayerMask;

    private int counter=0;

    /// <summary>
    /// Eight direction keys 45 degrees apart, each with components 0 or ±0.5, mapped to labels.
    /// TransferInit passes it to GetAngle, and the network code sends a label's position in Values,
    /// so sender and receiver must build it in the same order.
    /// </summary>
    public Dictionary<Vector2, string> transferPair;

    /// <summary>
    /// Indexed by (int)ClimbStates, so its order must follow that enum.
    /// </summary>
    private List<Climb_MovementState> allStates;//list of all possible states from climbing
    /// <summary>
    /// Indexed by (int)NetworkClimbState.
    /// </summary>
    private List<Climb_Network_MovementState> allNetworkStates;
    private StateMachine climbStateMachine;
    private StateMachine networkClimbStateMachine;

    /// <summary>
    /// Parented to the current ledge; its body navigator marks where the body should hang and its
    /// hand IK points feed HandleMatchIK.
    /// </summary>
    public LedgeNavigator ledgeNavigator;
    public Transform ledgeTransform;
    public LedgeObject currentLedgeObject;                    //the ledge that is grabbed
    /// <summary>
    /// Horizontal distance from the player to the navigator at grab time; height is ignored.
    /// </summary>
    public float ledgeDistance;

    /// <summary>
    /// Shared by the casts in DetectObject and ValidateLedge. RotationControl turns the player
    /// against its normal, so whichever cast wrote it last decides the facing.
    /// </summary>
    private RaycastHit hitInfo;
    /// <summary>
    /// Normalized player-local direction of the last transfer, set by TransferInit.
    /// </summary>
    private Vector2 ledgeTransferDirection;
    /// <summary>
    /// Label from transferPair picked by GetAngle for the last transfer, or restored from network
    /// data.
    /// </summary>
    public string ledgeAngle;

    public float moveSpeed = 3f;                           //move speed
    public float backDist = 0.1f;                     //backward distance from ledge
    public float rayDistance = 2f;                 //ledge detector distance
    public float airRayDistance = 2f;                 //air ledge detector distance
    public float _extent = 2f;
    /// <summary>
    /// DetectObject rejects a hit whose right vector differs from the player's by this many degrees
    /// or more.
    /// </summary>
    public float maximumAngle = 75f;                  //maximum angle for ledge to be detected
    public float rayHeightCheck = 1f;                //height offset of ray

    //detector boxes: centre offset from the feet (in the player's space) and half extents, cast forward
    public Vector3 boxOffset = new Vector3(0f, 2.4f, 0f);           //ground grab: ledges about 1.9 to 2.9 above the feet
    public Vector3 boxScale = new Vector3(0.25f, 0.5f, 0.1f);
    public Vector3 airBoxOffset = new Vector3(0f, 1.9f, 0f);        //air grab: ledges near the raised hands
    public Vector3 airBoxScale = new Vector3(0.25f, 0.35f, 0.1f);

    //where the feet hang under the grabbed ledge, in the ledge's space (y down from the edge, z out from the wall)
    public Vector3 hangOffset = new Vector3(0f, -1.75f, -0.2f);

    /// <summary>
    /// Time the ability was last disabled; air grabs are refused for 0.5 s after it.
    /// </summary>
    private float dropTime;
    /// <summary>
    /// Set when the ability is enabled, 0.2 s earlier for air grabs, and read by CanExit's vault
    /// check.
    /// </summary>
    private float hangTime;//used to prevent accidental drop form climb
    /// <summary>
    /// Time the ability was enabled; for the next 0.25 s UpdateAbility skips movement, rotation and
    /// correction, and CanExit refuses vaults.
    /// </summary>
    private float enterTime;

    /// <summary>
    /// Set by EnableMovement on the owning side and by received grab, transfer or pivot data on
    /// network copies; read by MoveControl and CanMove.
    /// </summary>
    private bool canMove;//can the player move
    private bool canRotate = true;//can the player rotate
    /// <summary>
    /// While set, PositionCorrector lerps the player toward the body navigator.
    /// </summary>
    private bool shouldCorrectPosition;//pull player to ledge

    private bool hasCover;    //has cover on left or right?


    /// <summary>
    /// Set once grab data arrives; Network_AbilityEnabled then starts in Grab instead of
    /// Locomotion.
    /// </summary>
    private bool hasNetworkData;

    /// <summary>
    /// Backing field in player-local space, length at most 1; EnableMovement(false) clears it
    /// directly.
    /// </summary>
    private Vector3 m_desiredMovementDirection;

    #region IK
    /// <summary>
    /// True while a match motion runs; cleared once the clip passes its target time.
    /// </summary>
    private bool doMatchMotion;
    /// <summary>
    /// Ledge that was current when the last match motion finished; MoveControl and
    /// PositionCorrector do nothing unless it equals ledgeTransform.
    /// </summary>
    private Transform oldLedgeTransform;
    private MatchMotionData matchMotionData;

    private bool doMatchIk;
    private bool holdIk;                                            //should we continue ik motion
    private MatchIkData matchIkData;
    #endregion

    private float eulerAngleY;
    /// <summary>
    /// Last time canTransferLedge returned true.
    /// </summary>
    private float lastLedgeCheckTime;

    #region MovementStates

    #region Update Methods
    /// <summary>
    /// Both Init and Network_Init call this, so both sides build transferPair in the same insertion
    /// order.
    /// </summary>
    private void SharedInitialization()
    {
        #region ledgeTransferPair
        transferPair = new Dictionary<Vector2, string>();
        transferPair.Add(new Vector2(0f, 0.5f), "R000");
        transferPair.Add(new Vector2(0.5f, 0.5f), "R045");
        transferPair.Add(new Vector2(0.5f, 0f), "R090");
        transferPair.Add(new Vector2(0.5f, -0.5f), "R135");
        transferPair.Add(new Vector2(0f, -0.5f), "R180");
        transferPair.Add(new Vector2(-0.5f, -0.5f), "L225");
        transferPair.Add(new Vector2(-0.5f, 0f), "L270");
        transferPair.Add(new Vector2(-0.5f, 0.5f), "L315");
        #endregion

    }

    /// <summary>
    /// Box-casts forward on ClimbableLayerMask and returns true only when the hit is within the
    /// angle limit, carries a LedgeObject of a listed type, and has no other player blocking the
    /// hang spot; on success the navigator is already parented and placed.
    /// </summary>
    bool DetectObject(Vector3 offset, Vector3 scale, float _raydistance = 1.2f, params LedgeObject.LedgeType[] ledgeType)
    {
        // The offset is rotated with the player, so the box follows facing; boxOffset (0, 2.4, 0)
        // puts the centre 2.4 above the feet.
        Vector3 center = myTransform.position + myTransform.rotation * offset;
        Vector3 halfExtents = scale;
        Vector3 direction = myTransform.forward;
        Quaternion orientation = myTransform.rotation;

        if (Physics.BoxCast(center, halfExtents, direction, out hitInfo, orientation, _raydistance, ClimbableLayerMask))
        {
            #region maximumAngle
            // With the default 75, a ledge turned 80 degrees from the player's facing is rejected.
            if (Vector3.Angle(myTransform.right, hitInfo.transform.right) >= maximumAngle)
            {
                return false;
            }
            #endregion

            #region show Debug
            if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
            {
                ExtDebug.DrawBoxCastBox(center, halfExtents, orientation, direction, hitInfo.distance, Color.green);
            }
            #endregion

            // These fields are written before the component, type and clearance checks, so a
            // rejected hit still leaves them pointing at that ledge.
            ledgeTransform = hitInfo.transform;
            currentLedgeObject = ledgeTransform.GetComponent<LedgeObject>();
            if (currentLedgeObject == null)
            {
                Debug.LogWarning("No LedgeObject found on ledge");
                return false;
            }
            bool canLedge = false;
            // Any one matching type is enough; an empty type list rejects every ledge.
            for (int i=0; i<ledgeType.Length; i++)
            {
                if (currentLedgeObject.ledgeType == ledgeType[i])
                {
                    canLedge = true;
                }
            }
            if(!canLedge)
            {
                return false;
            }

            // The navigator goes to the hit point as clamped by the ledge, before the distance is
            // measured from it.
            ledgeNavigator.SetPosition(currentLedgeObject.clampPosition(hitInfo.point));

            // The navigator point is taken at the player's own height, so only horizontal distance
            // counts.
            ledgeDistance = Vector3.Distance(myTransform.position, new Vector3(ledgeNavigator.myTransform.position.x, myTransform.position.y, ledgeNavigator.myTransform.position.z));

            // Needs ledgeTransform and currentLedgeObject set first, since it reparents the
            // navigator and chooses offsets from them.
            InitializeLedgeNavigator();
            #region CollisionCheck



            RaycastHit hit;

            // A sphere of controller radius starts half a unit up and 1.2 behind the navigator and
            // sweeps 1.5 along the ledge's forward; any otherPlayerMask hit means the hang spot is
            // taken.
            bool collision = Physics.SphereCast(ledgeNavigator.myTransform.position + Vector3.up * 0.5f + ledgeNavigator.myTransform.forward * -1.2f, playerController.getCharacterController().radius, ledgeNavigator.myTransform.forward, out hit, 1.5f, otherPlayerMask);

            if (collision)
            {
                return false;
            }

            #endregion
            return true;
        }
        #region show Debug
        // Reached only when the box cast hits nothing.
        if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
        {
            ExtDebug.DrawBoxCastBox(center, halfExtents, orientation, direction, _raydistance, Color.red);
        }
        #endregion
        return false;
    }

    ///dir -1 left, 1 right
    int ValidateLedge(int dir)
    {
        //draw a line at the distance corner to check for obstacle placed in the side that is to be transversed
        Ray ray;
        // Probes from a point at the player's horizontal position and the ledge's height. For dir
        // 1: corner ray hits and side ray clear returns 1 and Middle; both hit returns 0 and
        // RightEdgeIn; corner ray misses returns 0 and RightEdgeOut. dir 0 always returns 0.
        Vector3 corner = new Vector3(myTransform.position.x, ledgeTransform.position.y, myTransform.position.z);
        // Half a unit along the ledge's right axis; dir -1 gives 0.5 to the left.
        Vector3 cornerOffset = ledgeTransform.right * (dir * 0.5f);//will offset to side to find a corner with clear movement

        //draw ray infront of new corner
        ray = new Ray(corner + -ledgeTransform.forward * 0.1f, ledgeTransform.forward);
        // The result is not branched on, but it overwrites the shared hitInfo that RotationControl
        // reads.
        Physics.Raycast(ray.origin, ray.direction, out hitInfo, 0.35f, ClimbableLayerMask);

        //transform cornerCheck
        ray = new Ray(corner + -ledgeTransform.forward * 0.1f + cornerOffset, ledgeTransform.forward);

        RaycastHit hit;
        // Second probe from the side-offset point, starting 0.1 in front of the ledge face and
        // reaching 0.35.
        bool detectTrans = Physics.Raycast(ray.origin, ray.direction, out hit, 0.35f, ClimbableLayerMask);
        #region Debug
        bool edgeCheck = false;
        if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
        {
            Debug.DrawRay(ray.origin, ledgeTransform.forward * 0.35f, detectTrans ? Color.green : Color.red, 2f);
        }
        #endregion
        if (detectTrans)//if corner transfer found
        {
            // A different ledge at the offset point that faces within 60 degrees of the player
            // becomes the current ledge, so movement carries onto it.
            if (hit.transform != ledgeTransform//check if new ledge and 
                && hit.transform != null
                && Vector3.Angle(myTransform.forward, hit.transform.forward) < 60f)//check if angle less the  60 degrees
            {
                if (hit.transform.GetComponent<LedgeObject>() == null)//if new ledge has no LedgeObject component return 0
                {
                    return 0;
                }
                ledgeTransform = hit.transform;
                currentLedgeObject = ledgeTransform.GetComponent<LedgeObject>();

                InitializeLedgeNavigator();

            }
            // Casts on all layers from the player toward the side for 0.7; the direction vector's
            // length does not change the cast distance.
            edgeCheck = Physics.Raycast(myTransform.position, myTransform.right * dir * 2f, 0.7f);//to the side
            #region Debug
            if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
            {
                Debug.DrawRay(myTransform.position, myTransform.right * dir * 0.7f, edgeCheck ? Color.green : Color.red, 2f);
            }
            #endregion
            positionState = edgeCheck ? (dir > 0 ? PositionState.RightEdgeIn : PositionState.LeftEdgeIn) : PositionState.Middle;//update position state
        }
        else//if no corner transfer found
        {
            positionState = dir > 0 ? PositionState.RightEdgeOut : dir < 0 ? PositionState.LeftEdgeOut : PositionState.Middle;
        }
        // Movement is allowed only when a corner ledge was found and the side is clear.
        return detectTrans && !edgeCheck ? dir : 0;
    }

    #endregion

    #region controlMethods

    /// <summary>
    /// The setter clamps length: (3, 0, 0) is stored as (1, 0, 0), while (0.5, 0, 0) is kept.
    /// </summary>
    private Vector3 desiredMovementDirection // direction input of user (set by outside) 
    {
        get => m_desiredMovementDirection;
        set
        {
            m_desiredMovementDirection = value;

            if (m_desiredMovementDirection.magnitude > 1f)
            {
                m_desiredMovementDirection = m_desiredMovementDirection.normalized;
            }
        }
    }

    /// <summary>
    /// Turns the stored local direction back into world space and scales it by moveSpeed; a unit
    /// direction at the default gives 3 units per second.
    /// </summary>
    private Vector3 desiredVelocity
    {
        get
        {
            if (m_desiredMovementDirection == Vector3.zero)
            {
                return Vector3.zero;
            }
            return myTransform.rotation * m_desiredMovementDirection * moveSpeed;
        }
    }

    /// <summary>
    /// Converts stick input into a player-local direction through the camera. Length is clamped to
    /// 1 and then squared, so (0.5, 0) becomes length 0.25 while full deflection stays 1, giving
    /// finer control near the centre.
    /// </summary>
    private Vector3 cameraRelativeDir(float h, float v)
    {
        Vector3 direction = Vector3.zero;
        //Pass in the strength of the vertical movement:
        direction = new Vector3(h, v, 0);
        if (direction.magnitude > 1f)
        {
            direction = direction.normalized;
        }

        //Normalize the movement strength:
        direction = direction.normalized * Mathf.Pow(direction.magnitude, 2);

        //Get the camera transforms:
        direction = (Camera.main).transform.rotation * direction;

        //Rotate the camera vectors so they're relative to the player:
        Quaternion camToCharacterSpace = Quaternion.FromToRotation(Camera.main.transform.forward * -1, myTransform.up);
        // The vector is tilted from the camera's backward to the player's up, then the inverse
        // player rotation gives the player-local axes that getCameraDir and AbilityChecker read.
        direction = camToCharacterSpace * direction;
        direction = (Quaternion.Inverse(myTransform.rotation)) * direction;

        return direction;
    }

    /// <summary>
    /// Reduces horizontal input to -1, 0 or 1. When local x is within ±0.05 it falls back to local
    /// z with ±0.1 thresholds; otherwise it uses the sign of x, so x 0.3 gives 1.
    /// </summary>
    public int getCameraDir(float direction)
    {
        Vector3 localDirection = cameraRelativeDir(direction, 0);
        if (localDirection.x < 0.05f && localDirection.x > -0.05f)
        {
            return localDirection.z > 0.1f ? 1 : localDirection.z < -0.10f ? -1 : 0;
        }
        else
        {
            return localDirection.x > 0.05f ? 1 : localDirection.x < -0.05f ? -1 : 0;
        }
    }

    /// <summary>
    /// Per-frame sideways input step: the camera direction is checked by ValidateLedge, then turned
    /// into ledge space and stored for MoveControl; the return value is what ValidateLedge allowed.
    /// </summary>
    public int UpdateInput(float direction)
    {
        //update direction player wants to move in (i.e. left or right)
        Vector3 dir = Vector3.zero;                         //reset movement to zeor just in case
        int dirWithCamera = getCameraDir(direction);        //get directon in relation to camera
        dir.x = ValidateLedge(dirWithCamera);               //assert ledge can be transversed in that direction
        // Reflects blocked sides, so input 1 at a right edge with no corner comes back as 0.
        dirWithCamera = (int)dir.x;

        if (dir.magnitude > 1f)                             //normalize direction
        {
            dir = dir.normalized;
        }

        // x is -1, 0 or 1, so the length is 0 or 1 and squaring leaves the vector unchanged.
        dir = dir.normalized * Mathf.Pow(dir.magnitude, 2);

        //rotate direction to face ledge corectly
        Quaternion rotationDir = Quaternion.LookRotation(ledgeTransform.forward);
        // Lays the sideways value along the ledge's own axes.
        dir = rotationDir * dir;

        //rotate direction to have same y and z position as ledge
        Quaternion ledgeSpace = Quaternion.FromToRotation(ledgeTransform.forward * -1, transform.up);
        dir = ledgeSpace * dir;

        //convert direction to local player space
        dir = (Quaternion.Inverse(myTransform.rotation)) * dir;

        // Stored through the clamping setter; desiredVelocity later turns it back with the
        // player's rotation.
        desiredMovementDirection = dir;
        return dirWithCamera;                                      //return -1(left), 0(none) or 1(right)
    }
    #endregion

    #region IK and Match Methods


    /// <summary>
    /// Cross-fades to the match animation, then starts matching either at once or after waitTime
    /// seconds.
    /// </summary>
    public void StartMatchMotion(MatchMotionData newMatchData, float waitTime = 0f)
    {
        matchMotionData = newMatchData;

        playerAnimator.InterruptMatchTarget(false);
        playerAnimator.CrossFade(newMatchData.animationName, matchMotionData.crossfadeTime, 0, matchMotionData.animationStartOffset, matchMotionData.normalizedTransitionTime);

        if (waitTime == 0f)
        {
            doMatchMotion = true;
        }
        else
        {
            // Invoke looks the method up by name, so renaming startMatch silently stops delayed
            // matches.
            Invoke("startMatch", waitTime);
        }
    }

    void startMatch()
    {
        playerAnimator.InterruptMatchTarget(false);
        doMatchMotion = true;
    }

    /// <summary>
    /// While a match runs, each call re-applies MatchTarget from the stored data outside
    /// transitions, switching root motion on if it is off.
    /// </summary>
    public void HandleMatchMotion()
    {
        if (doMatchMotion)
        {
            if (playerAnimator.isInTransition(0))
            {
                return;
            }

            if (!playerAnimator.usingRootMotion)
            {
                playerAnimator.UseRootMotion(true);
            }

            // Fraction of the current loop; normalized time 1.3 gives 0.3, so looping clips are
            // compared within one cycle.
            float blendoutStartTime = Mathf.Repeat(playerAnimator.getBaseStateInfo().normalizedTime, 1f);
            playerAnimator.MatchTarget(matchMotionData.matchPosition, matchMotionData.matchRotation, matchMotionData.avatarTarget, matchMotionData.matchTargetWeightMask, matchMotionData.startNormalizedTime, matchMotionData.targetNormalizedTime);

            // Past the target, the match ends and the current ledge becomes oldLedgeTransform,
            // which unlocks MoveControl and PositionCorrector for it.
            if (blendoutStartTime > matchMotionData.targetNormalizedTime)
            {
                doMatchMotion = false;
                matchMotionData = null;
                if (ledgeTransform)
                {
                    oldLedgeTransform = ledgeTransform;
                }
                playerAnimator.InterruptMatchTarget(false);
            }

        }
    }

    /// <summary>
    /// Each ledge setup calls this, so a new ledge starts with the IK handler off.
    /// </summary>
    private void ClearHoldIK()
    {
        playerAnimator.matchIKHandler.enabled = false;

    }

    /// <summary>
    /// holdIk decides whether a finished IK match keeps full weight or turns IK off.
    /// </summary>
    public void HoldIK(bool _holdIk)
    {
        holdIk = _holdIk;
        playerAnimator.EnableMatchIK(_holdIk, false);
    }

    /// <summary>
    /// The handler is disabled and then re-enabled through EnableMatchIK(true, true); the match
    /// itself is advanced by HandleMatchIK in FixedUpdateAbility.
    /// </summary>
    public void StartMatchIK(MatchIkData newMatchData, bool _holdIk = true)
    {
        matchIkData = newMatchData;
        doMatchIk = true;
        holdIk = _holdIk;

        playerAnimator.matchIKHandler.enabled = false;
        playerAnimator.EnableMatchIK(true, true);
    }

    public void HandleMatchIK()
    {
        if (doMatchIk)
        {
            // Any clip other than the requested one ends the match; with holdIk the weight is
            // pinned at 1, otherwise IK is turned off.
            if (playerAnimator.currentClipName != matchIkData.animationName)
            {
                if (!holdIk)
                {
                    playerAnimator.EnableMatchIK(false, false);
                }
                else
                {
                    playerAnimator.SetMatchIKWeight(1f);
                }
                doMatchIk = false;
                matchIkData = null;
                return;
            }

            if (playerAnimator.isInTransition(0))
            {
                return;
            }
            if (!playerAnimator.usingRootMotion)
            {
                playerAnimator.UseRootMotion(true);
            }

            float startTime = Mathf.Repeat(playerAnimator.getBaseStateInfo().normalizedTime, 1f);

            // Both hands are pulled toward the navigator's IK points, but only the left hand's
            // returned weight decides completion.
            playerAnimator.MatchIkTarget(ledgeNavigator.rightHandIK, AvatarIKGoal.RightHand, matchIkData.startNormalizedTime, matchIkData.targetNormalizedTime);
            float leftHandWeight = playerAnimator.MatchIkTarget(ledgeNavigator.lefttHandIk, AvatarIKGoal.LeftHand, matchIkData.startNormalizedTime, matchIkData.targetNormalizedTime);

            // Finishes when the left-hand weight passes 0.95 or the clip passes its target or
            // 0.95; with target 0.6, time 0.65 ends it.
            if (leftHandWeight > 0.95f || startTime > matchIkData.targetNormalizedTime || startTime > 0.95f)
            {
                if (!holdIk)
                {
                    playerAnimator.EnableMatchIK(false, false);
                }
                else
                {
                    playerAnimator.SetMatchIKWeight(1f);
                }

                doMatchIk = false;
                matchIkData = null;
            }
        }
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Moves only while allowed, on a movable ledge, and while that ledge equals oldLedgeTransform;
    /// a changed ledge turns movement off until EnableMovement(true).
    /// </summary>
    void MoveControl()
    {
        if (canMove && currentLedgeObject != null && currentLedgeObject.canMoveOnLedge)
        {

            if (ledgeTransform != oldLedgeTransform)
            {
                canMove = false;
                return;
            }

            // The vertical part is dropped; height comes from the navigator instead.
            moveDirection = new Vector3(desiredVelocity.x, 0, desiredVelocity.z);
            myTransform.Translate(moveDirection * Time.deltaTime, Space.World);
            // The navigator follows the clamped position with hang offsets, and only the player's
            // height is then taken from its body point; x and z keep the translated value.
            ledgeNavigator.SetPosition(currentLedgeObject.clampPosition(myTransform.position));
            ledgeNavigator.SetOffsetLedgeNavigator(hangOffset.y, hangOffset.z);

            myTransform.position = new Vector3(myTransform.position.x, ledgeNavigator.bodyNavigator.position.y, myTransform.position.z);
        }
    }

    /// <summary>
    /// Turns to face into the last hit surface at a rate of 5 × deltaTime; a zero normal, as a
    /// missed raycast can leave, is skipped.
    /// </summary>
    void RotationControl()
    {
        if (canRotate)
        {
            if (-hitInfo.normal != Vector3.zero)
            {
                myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.LookRotation(-hitInfo.normal), Time.deltaTime * 5f);
            }
            else
            {
                Debug.Log("Look vector is Zero");
            }
        }
    }

    /// <summary>
    /// Lerps toward the body navigator at 10 × deltaTime, and switches itself off if the ledge
    /// changed before a match motion finished.
    /// </summary>
    void PositionCorrector()
    {
        if (shouldCorrectPosition)
        {
            if (ledgeTransform != oldLedgeTransform)
            {
                shouldCorrectPosition = false;
                return;
            }
            myTransform.position = Vector3.Lerp(myTransform.position, ledgeNavigator.bodyNavigator.position, Time.deltaTime * 10);
        }
    }
    #endregion

    #region Set Methods

    /// <summary>
    /// Returns control to locomotion.
    /// </summary>
    public void DropFromLedge()
    {
        playerController.SetAbility(PlayerController.AbilityType.Locomotive, true);
    }

    /// <summary>
    /// True only on the frame the Roll button is released.
    /// </summary>
    public bool shouldDropFromLedge()
    {
        return CF2Input.GetButtonUp("Roll");
    }

    /// <summary>
    /// sets tranform and offsets to fit ledge
    /// </summary>
    public void InitializeLedgeNavigator()//sets tranform and offsets to fit ledge
    {
        // Parenting first makes the offsets and zero local rotation that follow relative to the
        // ledge.
        ledgeNavigator.SetParent(ledgeTransform);
        // Ledges that cannot be moved on get the three-value offset call with a leading 0; others
        // get the two-value form.
        if (!currentLedgeObject.canMoveOnLedge)
        {
            ledgeNavigator.SetOffsetLedgeNavigator(0f, hangOffset.y, hangOffset.z);
        }
        else
        {
            ledgeNavigator.SetOffsetLedgeNavigator(hangOffset.y, hangOffset.z);
        }
        ledgeNavigator.SetLocalEuler(Vector3.zero);
        ClearHoldIK();
    }

    /// <summary>
    /// sets tranform and offsets to fit ledge
    /// </summary>
    public void CornerTransferInit(bool right)//sets tranform and offsets to fit ledge
    {
        // The second argument is true for odd positionState (LeftEdgeIn or RightEdgeIn) and false
        // for Middle or either EdgeOut; RightEdgeIn (1) gives true.
        LedgeObject.CornerNeighbor cornerNeighbor = currentLedgeObject.GetCornerLedge(right, !(Mathf.Abs((int)positionState) % 2 == 0));
        currentLedgeObject = cornerNeighbor.corner;
        ledgeTransform = currentLedgeObject.transform;
        ledgeNavigator.SetParent(ledgeTransform);
        if (currentLedgeObject.canMoveOnLedge)
        {
            // Only movable ledges take the neighbour's corner position.
            ledgeNavigator.SetPosition(currentLedgeObject.clampPosition(cornerNeighbor.cornerPosition));
            ledgeNavigator.SetOffsetLedgeNavigator(hangOffset.y, hangOffset.z);
        }
        else
        {
            ledgeNavigator.SetOffsetLedgeNavigator(0f, hangOffset.y, hangOffset.z);
        }
        ledgeNavigator.SetEuler(Vector3.zero);
        positionState = PositionState.Middle;
        ClearHoldIK();
    }

    /// <summary>
    /// sets tranform and offsets to fit ledge
    /// </summary>
    public void TransferInit(Vector3 oldPos)//sets tranform and offsets to fit ledge
    {
        // Callers must already have set ledgeTransform, currentLedgeObject and the navigator
        // position for the new ledge; oldPos is a world point on the previous ledge.
        ledgeNavigator.SetParent(ledgeTransform);

        if (!currentLedgeObject.canMoveOnLedge)
        {
            ledgeNavigator.SetOffsetLedgeNavigator(0f, hangOffset.y, hangOffset.z);
        }
        else
        {
            ledgeNavigator.SetOffsetLedgeNavigator(hangOffset.y, hangOffset.z);
        }

        // The Vector3-to-Vector2 conversion keeps local x and y, so the direction lies in the
        // player's right/up plane, measured at the ledge's height instead of the body's.
        Vector2 currentDir = myTransform.InverseTransformPoint(ledgeNavigator.bodyNavigator.position.x, currentLedgeObject.transform.position.y, ledgeNavigator.bodyNavigator.position.z);

        Vector2 oldDir = myTransform.InverseTransformPoint(oldPos);
        // A new point 1 right and 1 up from the old one gives about (0.71, 0.71), which GetAngle
        // matches against transferPair.
        Vector2 dirTransfer = (currentDir - oldDir).normalized;

        ledgeTransferDirection = dirTransfer;
        ledgeAngle = currentLedgeObject.GetAngle(transferPair, dirTransfer);

        ledgeNavigator.SetEuler(Vector3.zero);

        positionState = PositionState.Middle;

        ClearHoldIK();
    }

    #endregion

    #region Get Methods

    public Transform getPlayerTransform()
    {
        return myTransform;
    }

    public float getVelocity()
    {
        return playerController.getGroundVelocity();
    }

    /// <summary>
    /// Picks the next move from the stick and returns -1 when nothing starts, else a ClimbStates
    /// value. Checks run in order: top-ledge vault, pivot ledge, then neighbour transfer.
    /// </summary>
    public int getNextLedge()
    {
        Vector2 dir = new Vector2(CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical"));
        if (currentLedgeObject.isTopLedge)
        {
            // On a top ledge, an upward push or no input asks the controller for a vault and
            // leaves the climb state alone.
            if (dir.y > 0.5f || dir == Vector2.zero)
            {
                playerController.CheckAbilityInput(PlayerController.AbilityType.Vault);
                return -1;
            }
        }

        if (currentLedgeObject.hasPivotLedge)
        {
            // && binds tighter than ||, so no input pivots on its own, as does mostly-up input:
            // (0.2, 0.8) pivots, (0.5, 0.8) does not.
            if (Mathf.Abs(dir.x) < 0.3f && dir.y > 0.5f || dir == Vector2.zero)
            {
                currentLedgeObject = currentLedgeObject.pivorLedge;
                ledgeTransform = currentLedgeObject.transform;
                ledgeNavigator.SetParent(ledgeTransform);
                ledgeNavigator.SetPosition(currentLedgeObject.clampPosition(myTransform.position));
                ledgeNavigator.SetOffsetLedgeNavigator(hangOffset.y, hangOffset.z);
                ledgeNavigator.SetLocalEuler(Vector3.zero);
                positionState = PositionState.Middle;
                ClearHoldIK();
                return (int)ClimbStates.PivotTransfer;

            }
        }

        // No input searches for a neighbour straight up.
        if (dir == Vector2.zero)
        {
            dir = Vector2.up;

        }

        LedgeObject ledge = currentLedgeObject.getLedgeNeighbor(dir, ledgeNavigator.bodyNavigator.localPosition.x, myTransform);

        if (!ledge)
        {
            // With no neighbour, a mostly-down push drops from the ledge.
            if (dir.y < -0.5f)
            {
                DropFromLedge();
            }
            return -1;
        }
        Vector3 oldPos = Vector3.zero;



        // (0.8, 0.8), length 1.13, becomes about (0.71, 0.71); shorter input is unchanged.
        if (dir.magnitude > 1)
        {
            dir.Normalize();
        }

        // Movable ledges measure from the body's position at ledge height, fixed ledges from the
        // ledge origin.
        if (currentLedgeObject.canMoveOnLedge)
        {
            oldPos = new Vector3(ledgeNavigator.bodyNavigator.position.x, currentLedgeObject.transform.position.y, ledgeNavigator.bodyNavigator.position.z);
        }
        else
        {
            oldPos = currentLedgeObject.transform.position;
        }

        currentLedgeObject = ledge;
        ledgeTransform = ledge.transform;

        // The new position is clamped from the player's position using the horizontal input, then
        // TransferInit measures the direction from oldPos.
        ledgeNavigator.SetPosition(ledge.clampPosition(myTransform.position, dir.x));
        TransferInit(oldPos);
        return (int)ClimbStates.ClimbTransfer;
    }

    public int checkForNextLedge()
    {
        if (CF2Input.GetButton("Jump"))
        {
            return getNextLedge();
        }
        return -1;
    }

    /// <summary>
    /// Holding Jump yields true at most once every 0.45 s.
    /// </summary>
    public bool canTransferLedge()
    {
        if (Time.time > lastLedgeCheckTime + 0.45f && CF2Input.GetButton("Jump"))
        {
            lastLedgeCheckTime = Time.time;
            return true;
        }
        return false;
    }

    #endregion

    #region StateManager
    /// <summary>
    /// Reports to the network first, with the old state as the previous one, then enters the state
    /// whose list index equals the enum value.
    /// </summary>
    public void SetClimbState(ClimbStates newState)
    {
        counter++;
        SetNetworkState(newState, currentState);

        currentState = newState;
        climbStateMachine.EnterState(allStates[(int)newState]);
    }

    public void SetStateMachineUpdate(StateMachineUpdate updateLocation)
    {
        stateMachineUpdate = updateLocation;
    }
    #endregion

    #region Enable Methods
    public void EnableRotation(bool enableRotation)
    {
        canRotate = enableRotation;
    }

    public void EnableMovement(bool enableMovement)
    {
        // Disabling also zeroes the stored direction, so later enabling does not move with stale
        // input.
        canMove = enableMovement;

        if (!enableMovement)
        {
            m_desiredMovementDirection = Vector3.zero;
        }
    }

    public void EnablePositionCorrection(bool enableCorrection)
    {
        shouldCorrectPosition = enableCorrection;
    }

    public void EnableCharacterController(bool enable)
    {
        playerController.EnableCharacterController(enable);
    }
    #endregion


    #endregion

    #region Ability Related Methods
    protected override void Init()
    {
        #region shared Initialization
        // Builds transferPair before the states, matching Network_Init.
        SharedInitialization();
        #endregion

        climbStateMachine = new StateMachine();
        #region Move States initialization
        // Insert with an index equal to the current count appends, so states must be inserted in
        // enum order; an index above the count would throw.
        allStates = new List<Climb_MovementState>();
        allStates.Insert((int)ClimbStates.GrabLedge, new GrabLedge(playerAnimator, this));
        allStates.Insert((int)ClimbStates.Stationary, new Stationary(playerAnimator, this));
        allStates.Insert((int)ClimbStates.MoveLeft, new MoveLeft(playerAnimator, this));
        allStates.Insert((int)ClimbStates.MoveRight, new MoveRight(playerAnimator, this));
        allStates.Insert((int)ClimbStates.CornerTransferLeft, new CornerTransferLeft(playerAnimator, this));
        allStates.Insert((int)ClimbStates.CornerTransferRight, new CornerTransferRight(playerAnimator, this));
        allStates.Insert((int)ClimbStates.PivotTransfer, new PivotTransfer(playerAnimator, this));
        allStates.Insert((int)ClimbStates.ClimbTransfer, new ClimbTransfer(playerAnimator, this));
        #endregion
    }

    protected override void FixedUpdateAbility()
    {
        // On the owning side IK matching runs in the fixed step.
        HandleMatchIK();
    }

    protected override void UpdateAbility()
    {
        climbStateMachine.Update();

        // Grace period of 0.25 s after the grab before manual movement starts.
        if (Time.time > enterTime + 0.25f)
        {
            MoveControl();
            RotationControl();
            PositionCorrector();
        }
    }

    protected override void LateUpdateAbility()
    {
        HandleMatchMotion();
    }

    /// <summary>
    /// Each frame in locomotion, probes for an air grab.
    /// </summary>
    protected override void AbilityChecker()
    {
        #region AirCheck
        if (playerController.currentAbilityType == PlayerController.AbilityType.Locomotive)
        {
            Vector3 center = myTransform.position + myTransform.rotation * airBoxOffset;
            Vector3 halfExtents = airBoxScale;
            Vector3 direction = myTransform.forward;
            Quaternion orientation = myTransform.rotation;

            if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
            {
                ExtDebug.DrawBoxCastBox(center, halfExtents, orientation, direction, rayDistance, Color.green);
            }

            // Requires being airborne, 0.5 s past the last drop, the ability inactive, and air
            // velocity below 0.5.
            if (!playerController.isGrounded()
                && Time.time > dropTime + 0.5f
                && abilityActive == false
                && playerController.getAirVelocity() < 0.5f)
            {
                // The stick must point forward, with local z above 0.35 after the camera
                // conversion.
                if (cameraRelativeDir(CF2Input.GetAxis("Horizontal"), CF2Input.GetAxis("Vertical")).z > 0.35f)
                {
                    Ray ray = new Ray(myTransform.position + Vector3.up * rayHeightCheck, myTransform.forward);
                    // A sphere of half the controller radius is cast at rayHeightCheck first; a
                    // miss skips the box cast.
                    bool sphereCheck = Physics.SphereCast(ray, playerController.getCharacterController().radius / 2, airRayDistance, ClimbableLayerMask);

                    if (!sphereCheck)
                    {
                        return;
                    }

                    // Air grabs accept both Default and AirLedge ledges.
                    bool check = DetectObject(airBoxOffset, airBoxScale,airRayDistance,LedgeObject.LedgeType.Default,LedgeObject.LedgeType.AirLedge);

                    if (DebugUtilities.ShouldDebug(debugState, DebugUtilities.DebugState.Minor))
                    {
                        Debug.DrawRay(myTransform.position + Vector3.up * rayHeightCheck, myTransform.forward * rayDistance, sphereCheck ? Color.green : Color.red);
                    }


                    if (check && sphereCheck)
                    {
                        fromAir = true;
                        playerController.SetAbility(PlayerController.AbilityType.Climb, true);

                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Ground grabs accept only Default ledges and clear fromAir.
    /// </summary>
    public override bool AbilityCheck()
    {

        if (playerController.isGrounded())
        {
            fromAir = false;
            return DetectObject(boxOffset, boxScale, rayDistance, LedgeObject.LedgeType.Default);
        }
        return false;
    }

    /// <summary>
    /// Only the Vault case can return true; every other case ends in false.
    /// </summary>
    public override bool CanExit(PlayerController.AbilityType nextAbilityType)
    {
        switch (nextAbilityType)
        {
            case PlayerController.AbilityType.Locomotive:
                break;

            case PlayerController.AbilityType.Vault:
                float vertical = CF2Input.GetAxis("Vertical");
                // On a top ledge, true when vertical is above 0.5 or within 0.1 of zero; vertical
                // -0.3 refuses.
                bool canClimbOver = currentLedgeObject.isTopLedge && (vertical > 0.5f || Mathf.Abs(vertical) < .1f || vertical == 0 && Time.time > hangTime + 0.4f);


                bool notTransferring = currentState != ClimbStates.ClimbTransfer && currentState != ClimbStates.CornerTransferLeft && currentState != ClimbStates.CornerTransferRight;

                // Also refused during transfers and in the first 0.25 s after the grab.
                return canClimbOver && notTransferring && Time.time > enterTime + 0.25f;

            case PlayerController.AbilityType.Cover:
                return false;

            case PlayerController.AbilityType.Climb:
                break;

            case PlayerController.AbilityType.Dead:
                break;

            default:
                break;
        }
        return false;
    }

    #region Start Drop Ability

    protected override void AbilityEnabled()
    {
        // Air grabs start the hang timer 0.2 s earlier.
        hangTime = fromAir ? Time.time - 0.2f : Time.time;
        enterTime = Time.time;

        playerAnimator.enableLookAt(true);
        GameCameraRig.GetInstance().enableHitCollision(false);

        playerInventory.CanSwitchWeapon(false);
        playerInventory.HolsterWeapon(true, false);

        ledgeNavigator.SetActive(true);
        playerAnimator.SetHandPoint(null);
        playerInventory.ClearThrow();
        playerInventory.CancelReload();
        playerInventory.CancelAllWeaponIKInvoke();
        playerInventory.SetArmState();

        networkPlayer.ClearBuffer();
        // The grab state is entered last, after weapons, the navigator and the network buffer are
        // set up.
        SetClimbState(ClimbStates.GrabLedge);
    }

    /// <summary>
    /// when climb is disabled
    /// </summary>
    protected override void AbilityDisabled()
    {
        // Starts the 0.5 s cooldown that AbilityChecker applies to air grabs.
        dropTime = Time.time;

        GameCameraRig.GetInstance().enableHitCollision(true);
        playerAnimator.EnableMatchIK(false, false);

        EnablePositionCorrection(false);

        playerInventory.CanSwitchWeapon(true);

        playerController.EnableCharacterController(true);
        playerInventory.EnableWeaponControl(false);

        ledgeNavigator.SetActive(false);

        // The weapon stays holstered when leaving into Vault or Dead.
        if (playerController.nextAbilityType != PlayerController.AbilityType.Vault && playerController.nextAbilityType != PlayerController.AbilityType.Dead)
        {
            playerInventory.HolsterWeapon(false, false);
        }
    }

    public override void UpdateAbilityProperties(AbilityAdapater abilityAdapater)
    {
        // Only hangOffset.y is copied; an adapter of another type makes the cast null and the
        // access throws.
        ClimbAbilityAdapter climbAdapter = abilityAdapater as ClimbAbilityAdapter;
        hangOffset.y = climbAdapter.hangOffset.y;
    }
    #endregion

    #endregion


    #region Network Related Methods

    #region Network Data Classes
    /// <summary>
    /// Grab snapshot filled by GetNetworkInitializationData; the constructor allocates the
    /// serializer so Fill can be called at once.
    /// </summary>
    [Serializable]
    public class Network_Grab_Data
    {
        public bool fromAir;
        public bool canMove;

        public Vector3Serializer ledgePosition;
        public float euler_y;
        public Network_Grab_Data()
        {
            ledgePosition = new Vector3Serializer();
        }
    }
    #endregion

    /// <summary>
    /// Network-copy counterpart of Init; the state list is inserted in NetworkClimbState order.
    /// </summary>
    protected override void Network_Init()
    {
        #region shared Initialization
        SharedInitialization();
        #endregion

        networkClimbStateMachine = new StateMachine();
        #region Move States initialization

        allNetworkStates = new List<Climb_Network_MovementState>();
        allNetworkStates.Insert((int)NetworkClimbState.Grab, new Grab_State(playerAnimator, networkPlayer, this));
        allNetworkStates.Insert((int)NetworkClimbState.Locomotion, new Locomotion_State(playerAnimator, networkPlayer, this));
        allNetworkStates.Insert((int)NetworkClimbState.ConerTransfer, new CornerTransfer_State(playerAnimator, networkPlayer, this));
        allNetworkStates.Insert((int)NetworkClimbState.ClimbTransfer, new ClimbTransfer_State(playerAnimator, networkPlayer, this));
        allNetworkStates.Insert((int)NetworkClimbState.ClimbPivot, new ClimbPivot_State(playerAnimator, networkPlayer, this));
        #endregion
    }

    #region network state change
    public void SetNetworkClimbState(NetworkClimbState newState, bool hardSet = false)
    {
        currentNetworkState = newState;
        // hardSet is passed through to EnterState; Network_AbilityEnabled passes true.
        networkClimbStateMachine.EnterState(allNetworkStates[(int)newState], hardSet);
    }
    #endregion

    #region NetworkStart and drop init initialization
    /// <summary>
    /// Sends fromAir, the body navigator's world position, and whether the ledge allows movement.
    /// </summary>
    public override byte[] GetNetworkInitializationData()
    {
        Network_Grab_Data grabData = new Network_Grab_Data();
        grabData.fromAir = fromAir;
        grabData.ledgePosition.Fill(ledgeNavigator.bodyNavigator.position);
        grabData.canMove = currentLedgeObject.canMoveOnLedge;

        return grabData.Serializer();
    }

    public override void SetNetworkInitializationData(byte[] content)
    {
        Network_Grab_Data grabData = content.Deserializer<Network_Grab_Data>();
        fromAir = grabData.fromAir;
        ledgeNavigator.SetPosition(grabData.ledgePosition.V3);
        // Makes Network_AbilityEnabled start in Grab.
        hasNetworkData = true;
        canMove = grabData.canMove;
    }
    #endregion

    protected override void Network_FixedUpdateAbility()
    {
        // Network copies run match motion in the fixed step, the owning side in LateUpdate.
        HandleMatchMotion();
    }

    protected override void Network_UpdateAbility()
    {
        networkClimbStateMachine.Update();

    }

    protected override void Network_LateUpdateAbility()
    {

    }


    /// <summary>
    /// Translates owning-side state changes into network sub-states; GrabLedge and corner transfers
    /// send nothing here.
    /// </summary>
    private void SetNetworkState(ClimbStates newState, ClimbStates lastState)
    {
        switch (newState)
        {
            case ClimbStates.GrabLedge:
                break;

            case ClimbStates.Stationary:
            case ClimbStates.MoveLeft:
            case ClimbStates.MoveRight:
                // Locomotion is sent only when entering the Stationary/MoveLeft/MoveRight group
                // from outside it, so shuffles within the group send nothing.
                if (lastState != ClimbStates.Stationary && lastState != ClimbStates.MoveLeft && lastState != ClimbStates.MoveRight)
                {
                    networkPlayer.SetCurrentSubState((int)NetworkClimbState.Locomotion);
                }
                break;

            case ClimbStates.CornerTransferLeft:
                break;

            case ClimbStates.CornerTransferRight:
                break;

            case ClimbStates.PivotTransfer:
                Network_Pivot_data pivotData = new Network_Pivot_data();
                pivotData.ledgePosition = new Vector3Serializer(ledgeNavigator.bodyNavigator.position);
                pivotData.canMove = currentLedgeObject.canMoveOnLedge;
                byte[] pivot_bytes = pivotData.Serializer();
                networkPlayer.SetCurrentSubState((int)NetworkClimbState.ClimbPivot, pivot_bytes);
                break;

            case ClimbStates.ClimbTransfer:
                Network_Transfer_data transferData = new Network_Transfer_data();
                transferData.ledgePosition = new Vector3Serializer(ledgeNavigator.bodyNavigator.position);
                // The receiver looks the label up in the same list, relying on the shared order
                // from SharedInitialization.
                transferData.ledgeAngleIndex = transferPair.Values.ToList().IndexOf(ledgeAngle);
                transferData.canMove = currentLedgeObject.canMoveOnLedge;
                byte[] transfer_bytes = transferData.Serializer();
                networkPlayer.SetCurrentSubState((int)NetworkClimbState.ClimbTransfer, transfer_bytes);
                break;
        }
    }
    /// <summary>
    /// The byte is read as a NetworkClimbState; transfer and pivot payloads restore the navigator
    /// position and canMove before the state is entered.
    /// </summary>
    public override void SetNetworkSubState(byte newState, byte[] data)
    {
        NetworkClimbState networkState = (NetworkClimbState)newState;

        switch (networkState)
        {
            case NetworkClimbState.Grab:
                SetNetworkClimbState(networkState);
                break;

            case NetworkClimbState.Locomotion:
                // Ignored while in Locomotion or Grab, so a running Grab is not cut short.
                if (currentNetworkState != NetworkClimbState.Locomotion && currentNetworkState != NetworkClimbState.Grab)
                {
                    SetNetworkClimbState(networkState);
                }
                break;

            case NetworkClimbState.ConerTransfer:
                break;

            case NetworkClimbState.ClimbTransfer:
                Network_Transfer_data transferData = data.Deserializer<Network_Transfer_data>();
                ledgeNavigator.SetPosition(transferData.ledgePosition.V3);
                ledgeAngle = transferPair.Values.ToList()[transferData.ledgeAngleIndex];
                canMove = transferData.canMove;
                SetNetworkClimbState(networkState);
                break;

            case NetworkClimbState.ClimbPivot:
                Network_Pivot_data pivotData = data.Deserializer<Network_Pivot_data>();
                ledgeNavigator.SetPosition(pivotData.ledgePosition.V3);
                canMove = pivotData.canMove;

                SetNetworkClimbState(networkState);
                break;
        }
    }

    public bool CanMove()
    {

        // Set by EnableMovement or by received grab, transfer and pivot data.
        return canMove;
    }

    #region Network Start and Exit Ability
    protected override void Network_AbilityEnabled()
    {
        playerInventory.ClearThrow();
        // The network copy is moved by root motion, with networkPlayer position updates paused,
        // until Network_AbilityDisabled reverses both.
        playerController.LockCharacterController(false);
        playerController.EnableCharacterController(false);
        networkPlayer.ShouldUpdatePosition(false);
        playerInventory.HolsterWeapon(true, false);
        playerInventory.CancelAllWeaponIKInvoke();
        playerAnimator.UseRootMotion(true);
        playerAnimator.SetHandPoint(null);
        SetNetworkClimbState(hasNetworkData ? NetworkClimbState.Grab : NetworkClimbState.Locomotion, true);
    }

    protected override void Network_AbilityDisabled()
    {
        playerAnimator.UseRootMotion(false);
        networkPlayer.ShouldUpdatePosition(true);

        if (playerController.nextAbilityType != PlayerController.AbilityType.Vault && playerController.nextAbilityType != PlayerController.AbilityType.Dead)
        {
            playerInventory.HolsterWeapon(false, false);
        }
    }
    #endregion
    #endregion
    /// <summary>
    /// Input for StartMatchMotion; times are normalized clip times, and both fades default to 0.1.
    /// </summary>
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
        public float normalizedTransitionTime = 0.1f;
    }

    /// <summary>
    /// HandleMatchIK reads animationName to check the playing clip and the start and target times;
    /// hand targets come from the navigator.
    /// </summary>
    public class MatchIkData
    {
        public Quaternion matchRotation;

        public Transform ikTransform;
        public AvatarIKGoal iKGoal;
        public float startNormalizedTime;
        public float targetNormalizedTime;

        public string animationName;

    }


    /// <summary>
    /// ClimbTransfer payload; ledgeAngleIndex is a position in transferPair.Values.
    /// </summary>
    [System.Serializable]
    public class Network_Transfer_data
    {
        public Vector3Serializer ledgePosition;
        public int ledgeAngleIndex;
        public bool canMove;

        public Network_Transfer_data()
        {
            ledgePosition = new Vector3Serializer();
        }
    }

    [System.Serializable]
    public class Network_Pivot_data
    {
        /// <summary>
        /// ClimbPivot payload with the body navigator position and the ledge's movability.
        /// </summary>
        public Vector3Serializer ledgePosition;
        public bool canMove;
        public Network_Pivot_data()
        {
            ledgePosition = new Vector3Serializer();
        }
    }

    //states you can be in while climbing
    public enum ClimbStates : int
    {
        /// <summary>
        /// Order sets the allStates indices and the ints getNextLedge returns, so reordering
        /// requires the same change in Init.
        /// </summary>
        GrabLedge,
        Stationary,
        MoveLeft,
        MoveRight,
        CornerTransferLeft,
        CornerTransferRight,
        PivotTransfer,
        ClimbTransfer
    }

    public enum ClimbUpType : int
    {
        ClimbOver,
        ClimbUp
    }
    public enum NetworkClimbState
    {
        /// <summary>
        /// Travels as a byte through SetNetworkSubState and indexes allNetworkStates.
        /// </summary>
        Grab,
        Locomotion,
        ConerTransfer,
        ClimbTransfer,
        ClimbPivot
    }

    //position state on ledge as you walk, the position does not reset upon state changed i.e if you move to side then crouch the position will remain
    public enum PositionState : int
    {
        /// <summary>
        /// Sign gives the side and odd values mark the In states, a parity CornerTransferInit
        /// relies on.
        /// </summary>
        LeftEdgeOut = -2,         //no ledge on left
        LeftEdgeIn = -1,          //ledge present on left
        Middle = 0,               //ledge present on left and right
        RightEdgeIn = 1,          //ledge present on right
        RightEdgeOut = 2          //no ledge on right
    }


    public enum StateMachineUpdate
    {
        /// <summary>
        /// Value stored by SetStateMachineUpdate.
        /// </summary>
        FixedUpdate,
        Update,
        LateUpdate
    }
}
