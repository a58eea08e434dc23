/*
 * Drives one player through the course's cover walls, ledges and obstacles in a started match.
 * Each test moves the body by hand with Stand, feeds input through Input, Do and Hold, and
 * advances time with EngineLoop.Run or Frame. It then asserts the ability, its sub-state, the clip
 * playing and where the body stands. The cover, climb and vault properties look the ability up on
 * player each time they are read, so they follow whatever StartMatch last set. Every test calls
 * StartMatch first, because player and body are null until it has run, and ends with NoErrors.
 */
using Unbounded;
using UnityEngine;
using Xunit;
using Cover = CoverAbility.CoverState;
using Climb = ClimbAbility.ClimbStates;
using Kind = PlayerController.AbilityType;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using static Flows;

/// <summary>
/// Cover, ledges and vaults on the map's course (host/Scenes/Maps.Course.cs) in the test match. The
/// player is set down in front of a place, facing it (north, as the camera looks), and driven by input.
/// </summary>
public class AbilityTests
{
    /// <summary>
    /// Set by StartMatch. body is the player's myTransform, the transform that Stand places and
    /// turns and that the asserts read.
    /// </summary>
    PlayerController player;
    Transform body;

    /// <summary>
    /// Each read asks GetAbility again and casts the result, so the ability registered for that
    /// kind must be of the cast type or the cast throws.
    /// </summary>
    CoverAbility cover => (CoverAbility)player.GetAbility(Kind.Cover);
    ClimbAbility climb => (ClimbAbility)player.GetAbility(Kind.Climb);
    VaultAbility vault => (VaultAbility)player.GetAbility(Kind.Vault);
    /// <summary>
    /// Name of the clip the body's PlayerAnimator is playing, compared with the clip each move is
    /// expected to start.
    /// </summary>
    string Clip => body.GetComponent<PlayerAnimator>().currentClipName;

    void StartMatch()
    {
        // The class prefix is needed: inside this class, a bare StartMatch() would call this
        // method instead of the statically imported Flows one. The object it returns must carry a
        // PlayerController.
        player = Flows.StartMatch().GetComponent<PlayerController>();
        body = player.myTransform;
    }

    /// <summary>Sets the player down on the ground the given distance south of the place's face, turned by yaw.</summary>
    Bounds Stand(string place, float distance, float yaw = 0)
    {
        // The place is looked up by GameObject name and must have a BoxCollider. Its world bounds
        // give the face: min.z is the south face, which the player looks at when facing north.
        Bounds b = GameObject.Find(place).GetComponent<BoxCollider>().bounds;
        // Example: Stand("Low Cover", 1.5f) puts the body on the ground (y 0) at the wall's centre
        // x, 1.5 south of b.min.z.
        body.position = new Vector3(b.center.x, 0, b.min.z - distance);
        body.rotation = Quaternion.Euler(0, yaw, 0);
        // Half a second of frames runs after the move, so the test starts from a state the player
        // has already updated.
        EngineLoop.Run(0.5f);
        return b;
    }

    /// <summary>Jump held while the stick points: the jump to a neighbouring ledge.</summary>
    static void JumpTo(string axis, float value)
    {
        // The stick and Jump are held together for 0.2 seconds and released, then a further second
        // lets the jump finish. A value of 0, as in JumpTo("Vertical", 0), sends the jump with no
        // stick direction.
        Input.SetAxis(axis, value);
        Input.SetButton("Jump", true);
        EngineLoop.Run(0.2f);
        Input.SetButton("Jump", false);
        Input.SetAxis(axis, 0);
        EngineLoop.Run(1f);
    }

    /// <summary>Where the body hangs from a ledge, level with a point: 1.75 below it and 0.2 out from its face.</summary>
    static Vector3 Hang(Transform ledge, Vector3 at) =>
        ledge.position + ledge.right * Vector3.Dot(at - ledge.position, ledge.right) + Vector3.down * 1.75f - ledge.forward * 0.2f;

    /// <summary>
    /// The engine loop's logged errors go into the failure message, one per line.
    /// </summary>
    static void NoErrors() => Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors));

    /// <summary>
    /// Compares by distance, not per component. With the default 0.05, points 0.04 apart pass and
    /// points 0.05 apart fail.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, was {actual}");

    [Fact]
    public void CoverIsTakenAtTheWallFacedOnTheSideTurnedToSlidesToItsEdgeAimsThereAndIsLeft()
    {
        StartMatch();
        // yaw 20 turns the body 20 degrees from north towards +x, its right. Cover is expected on
        // the right side, and afterwards the body is expected to be squared back to face the wall
        // within a degree.
        Bounds wall = Stand("Low Cover", 1.5f, yaw: 20);
        Do("button Roll");
        // Checked straight after the Roll press, before any time is run: the entering state and
        // clip are already set.
        Assert.Equal((Kind.Cover, Cover.EnteringCover_Right, "Entering Cover Right"), (player.currentAbilityType, cover.coverState, Clip));
        EngineLoop.Run(1f);
        Assert.Equal(Cover.Stationary_Right, cover.coverState);
        Assert.Equal(0f, body.position.y, 2);
        // The body ends between 0.38 and 0.42 south of the wall's face, on the ground.
        Assert.InRange(body.position.z, wall.min.z - 0.42f, wall.min.z - 0.38f);
        Assert.InRange(Mathf.DeltaAngle(0, body.eulerAngles.y), -1f, 1f);

        // Holding right for 0.3 seconds gives MovingRight. After 1.5 seconds more, the slide has
        // stopped at the right edge, 0.3 to 0.6 inside the wall's max x.
        Input.SetAxis("Horizontal", 1);
        EngineLoop.Run(0.3f);
        Assert.Equal(Cover.MovingRight, cover.coverState);
        EngineLoop.Run(1.5f);
        Input.SetAxis("Horizontal", 0);
        Assert.Equal((Cover.Stationary_Right, CoverAbility.CoverPosition.RightEdge), (cover.coverState, cover.coverPosition));
        Assert.InRange(body.position.x, wall.max.x - 0.6f, wall.max.x - 0.3f);

        // Fire2 toggles aiming. The first press at the right edge aims round it and shows the
        // crosshair; the second press returns to stationary.
        Do("button Fire2");
        EngineLoop.Run(0.5f);
        Assert.Equal((Cover.AimRight, "Cover Aim Right"), (cover.coverState, Clip));
        Assert.True(CrosshairController.Instance.crosshairHolder.activeInHierarchy);
        Do("button Fire2");
        EngineLoop.Run(0.5f);
        Assert.Equal(Cover.Stationary_Right, cover.coverState);

        // Roll while in cover leaves it at once. Holding left for a second must then carry the
        // body more than 2 units west.
        Do("button Roll");
        Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        Vector3 left = body.position;
        Hold("Horizontal", 1f, -1);
        Assert.True(left.x - body.position.x > 2f);
        NoErrors();
    }

    [Fact]
    public void CoverIsKeptSlidingPastASeamInTheWall()
    {
        StartMatch();
        // A low wall in two halves with a narrow seam between them.
        foreach (float x in new[] { -13.075f, -10.925f })
        {
            // Both halves are named Split Cover and put on the wall layer. Each is 2 wide, with
            // centres 2.15 apart, which leaves a 0.15 seam from -12.075 to -11.925. The centre y
            // of 0.55 and height of 1.1 put their bottoms at 0.
            GameObject half = new GameObject("Split Cover") { layer = Prefabs.WallLayer };
            half.transform.position = new Vector3(x, 0.55f, 4);
            half.AddComponent<BoxCollider>().size = new Vector3(2, 1.1f, 0.5f);
        }
        Stand("Split Cover", 1.5f);
        Do("button Roll");
        EngineLoop.Run(1f);
        Hold("Horizontal", 1.5f);
        Assert.Equal(Kind.Cover, player.currentAbilityType);
        // An x above -11.5 means the body crossed the seam while still in cover.
        Assert.True(body.position.x > -11.5f, body.position.ToString());
        NoErrors();
    }

    [Fact]
    public void AimingFromCoverPicksTheCentreOrTheEdgeAndATallWallOnlyAllowsItsEdges()
    {
        StartMatch();
        Stand("Low Cover", 1.5f);
        Do("button Roll");
        EngineLoop.Run(1f);
        // Squarely facing the wall (yaw 0) enters cover on the left side.
        Assert.Equal(Cover.Stationary_Left, cover.coverState);
        Do("button Fire2");
        EngineLoop.Run(0.5f);
        // Away from an edge, aiming gives the centre aim. isAiming returns a byte: 0 for the
        // centre aim here, 1 for the aim round the left edge below.
        Assert.Equal((Cover.AimCenter, "Cover Aim Middle", (byte)0), (cover.coverState, Clip, player.isAiming()));
        Do("button Fire2");
        EngineLoop.Run(0.5f);
        // Fire2 first ends the centre aim. Holding left for two seconds then reaches the left edge
        // before aiming again.
        Hold("Horizontal", 2f, -1);
        Do("button Fire2");
        EngineLoop.Run(0.5f);
        Assert.Equal((Cover.AimLeft, "Cover Aim Left", (byte)1), (cover.coverState, Clip, player.isAiming()));
        // The aim is ended and cover left before moving on to the tall wall.
        Do("button Fire2", "button Roll");
        EngineLoop.Run(0.6f);

        Stand("Spawn Cover 1", 1.5f);
        Do("button Roll");
        EngineLoop.Run(1f);
        Do("button Fire2");
        EngineLoop.Run(0.5f);
        // On the tall wall, Fire2 away from an edge does not aim: the position reads Blocked and
        // the state stays stationary.
        Assert.Equal((Cover.Stationary_Left, CoverAbility.CoverPosition.Blocked), (cover.coverState, cover.coverPosition));
        // Moving right to the edge lets the next Fire2 aim round it.
        Hold("Horizontal", 1.5f, 1);
        Do("button Fire2");
        EngineLoop.Run(0.5f);
        Assert.Equal(Cover.AimRight, cover.coverState);
        NoErrors();
    }

    [Fact]
    public void CoverIsRefusedWithNoWallAPostTooNarrowSomethingInTheWayInputTurnedAwayOrJustAfterLeaving()
    {
        StartMatch();
        // Each tuple is one case that must be refused: High Obstacle approached turned 90 degrees,
        // Narrow Post, Blocked Cover from 2.5 away, and Low Cover with the stick pushed right
        // while Roll is pressed.
        foreach ((string place, float distance, float yaw, float input) in new[] { ("High Obstacle", 1f, 90f, 0f), ("Narrow Post", 1.5f, 0f, 0f), ("Blocked Cover", 2.5f, 0f, 0f), ("Low Cover", 1.5f, 0f, 1f) })
        {
            Stand(place, distance, yaw: yaw);
            Input.SetAxis("Horizontal", input);
            Do("button Roll");
            Input.SetAxis("Horizontal", 0);
            Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        }

        Stand("Low Cover", 1.5f);
        Do("button Roll");
        EngineLoop.Run(1f);
        // Two Rolls in a row: the first leaves cover and the second, straight after, is refused.
        // Half a second later a Roll takes cover again.
        Do("button Roll", "button Roll");
        Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        EngineLoop.Run(0.5f);
        Do("button Roll");
        Assert.Equal(Kind.Cover, player.currentAbilityType);
        NoErrors();
    }

    [Fact]
    public void ALedgeIsGrabbedFromTheGroundShimmiedAlongJumpedFromToTheNextAndFollowedRoundItsCorner()
    {
        StartMatch();
        Stand("Ledge West", 1f);
        Transform west = GameObject.Find("Ledge West").transform;
        // start is where the body stood, so Hang(west, start) is the hang point on the ledge level
        // with it.
        Vector3 start = body.position;
        Do("button Jump");
        Assert.Equal((Kind.Climb, "Grab Ledge"), (player.currentAbilityType, Clip));
        // A 30 degree roll is set on the right-hand offset during the grab. The right-hand IK
        // rotation is then expected to equal the ledge's rotation with that roll, within a degree.
        climb.ledgeNavigator.rightHandOffset.eulerAngles = new Vector3(0, 0, 30);
        EngineLoop.Run(1.2f);
        Assert.Equal(Climb.Stationary, climb.currentState);
        // Hang takes the point's distance along the ledge's right axis, then moves 1.75 down and
        // 0.2 back along -forward. For an unrotated ledge at (0,2,5) and a point at x 1, that
        // gives (1, 0.25, 4.8).
        Near(Hang(west, start), body.position);
        Assert.Equal(0f, Quaternion.Angle(west.rotation * Quaternion.Euler(0, 0, 30), climb.ledgeNavigator.rightHandIK.rotation), 1);

        Hold("Horizontal", 0.5f, -1);
        // The west end is the ledge's x minus half its x scale. The body must stay on the ledge,
        // at least 0.5 west of start.
        Assert.InRange(body.position.x, west.position.x - west.lossyScale.x / 2, start.x - 0.5f);
        Input.SetAxis("Horizontal", 1);
        EngineLoop.Run(0.2f);
        Assert.Equal(Climb.MoveRight, climb.currentState);
        EngineLoop.Run(1.2f);
        Input.SetAxis("Horizontal", 0);
        Assert.Equal(Climb.Stationary, climb.currentState);
        // The move back east stops short of the ledge's east end, past start by at least 0.4.
        Assert.InRange(body.position.x, start.x + 0.4f, west.position.x + west.lossyScale.x / 2);

        // A jump to the right transfers to Ledge East at angle R090, hanging level with its own
        // point there.
        JumpTo("Horizontal", 1);
        Assert.Equal(("Ledge East", "R090", Climb.Stationary), (climb.currentLedgeObject.name, climb.ledgeAngle, climb.currentState));
        Near(Hang(climb.ledgeTransform, body.position), body.position);

        // Shimmying on reaches Ledge Corner. After the turn the body faces 270 degrees, that is
        // west.
        Hold("Horizontal", 1.5f);
        Assert.Equal("Ledge Corner", climb.currentLedgeObject.name);
        EngineLoop.Run(0.5f);
        Assert.Equal(270f, body.eulerAngles.y, 0);
        Vector3 corner = body.position;
        // Moving left from the corner then carries the body more than 0.5 north, still hanging
        // from the new ledge.
        Hold("Horizontal", 1f, -1);
        Assert.True(body.position.z - corner.z > 0.5f);
        Near(Hang(climb.ledgeTransform, body.position), body.position);
        NoErrors();
    }

    [Fact]
    public void FromALedgeThePlayerJumpsUpToTheTopLedgeAndClimbsOntoTheWallOrDrops()
    {
        StartMatch();
        GameObject.Find("Ledge West").GetComponent<LedgeObject>().FindPivot();
        Stand("Ledge West", 1f);
        Do("button Jump");
        EngineLoop.Run(1.2f);
        // With no stick direction the jump goes straight up, to Ledge Top.
        JumpTo("Vertical", 0);
        Assert.Equal(("Ledge Top", "R000"), (climb.currentLedgeObject.name, climb.ledgeAngle));
        // Jump on the top ledge starts a HighClimb vault. After 1.2 seconds the body stands on the
        // wall's top, at least 0.3 inside its south face.
        Do("button Jump");
        Assert.Equal((Kind.Vault, VaultAbility.VaultType.HighClimb), (player.currentAbilityType, vault.currentType));
        EngineLoop.Run(1.2f);
        Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        Bounds wall = GameObject.Find("Climb Wall").GetComponent<BoxCollider>().bounds;
        Assert.Equal(wall.max.y, body.position.y, 2);
        Assert.InRange(body.position.z, wall.min.z + 0.3f, wall.max.z);

        Stand("Ledge West", 1f);
        Do("button Jump");
        EngineLoop.Run(1.2f);
        // Roll on a ledge lets go at once, and within a second the body is back on the ground.
        Do("button Roll");
        Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        EngineLoop.Run(1f);
        Assert.Equal(0f, body.position.y, 2);
        NoErrors();
    }

    [Fact]
    public void AnAirLedgeIsGrabbedFromAJumpTowardsItButNotFromTheGround()
    {
        StartMatch();
        Stand("Air Ledge", 2f);
        Vector3 start = body.position;
        // From 2 away, a jump from the ground does not grab. Pushing forward in the air must grab
        // within a second, or RunUntil stops at its limit and the assert fails.
        Do("button Jump");
        Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        Input.SetAxis("Vertical", 1);
        EngineLoop.RunUntil(() => player.currentAbilityType == Kind.Climb, 1f);
        Input.SetAxis("Vertical", 0);
        // One more frame runs before the clip and fromAir are checked.
        EngineLoop.Frame();
        Assert.Equal((Kind.Climb, true, "Grab Ledge Air"), (player.currentAbilityType, climb.fromAir, Clip));
        EngineLoop.Run(1.2f);
        Near(Hang(GameObject.Find("Air Ledge").transform, start), body.position);
        NoErrors();
    }

    [Theory]
    [InlineData("Low Obstacle", VaultAbility.VaultType.LowVault)]
    [InlineData("Medium Obstacle", VaultAbility.VaultType.MediumVault)]
    [InlineData("High Obstacle", VaultAbility.VaultType.HighVault)]
    public void AnObstacleIsVaultedByItsHeightLandingOnTheFarSide(string obstacle, VaultAbility.VaultType type)
    {
        StartMatch();
        Bounds b = Stand(obstacle, 1f);
        Do("button Jump");
        Assert.Equal((Kind.Vault, type), (player.currentAbilityType, vault.currentType));
        // The highest y over 40 frames must match the obstacle's top, from 0.01 below it to 0.1
        // above. By then the vault is over and the body is on the ground past the far face by more
        // than 0.5.
        float top = 0;
        // Frame runs after each sample, so the first reading is taken before any frame has run.
        for (int i = 0; i < 40; i++, EngineLoop.Frame()) top = Mathf.Max(top, body.position.y);
        Assert.InRange(top, b.max.y - 0.01f, b.max.y + 0.1f);
        Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        Assert.Equal(0f, body.position.y, 2);
        Assert.True(body.position.z > b.max.z + 0.5f);
        NoErrors();
    }

    [Fact]
    public void ADeepObstacleIsClimbedOntoAndOneTooHighOnlyJumpedAt()
    {
        StartMatch();
        Bounds b = Stand("Platform", 1f);
        Do("button Jump");
        Assert.Equal(VaultAbility.VaultType.LowClimb, vault.currentType);
        EngineLoop.Run(1.4f);
        Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        Assert.Equal(b.max.y, body.position.y, 2);
        Assert.InRange(body.position.z, b.min.z, b.max.z);

        // Spawn Cover 1 is not vaulted: Jump gives a standing jump and the player stays in
        // locomotion.
        Stand("Spawn Cover 1", 1f);
        Do("button Jump");
        Assert.Equal((Kind.Locomotive, LocomotiveAbility.MovementState.StandJump), (player.currentAbilityType, player.GetComponent<NetworkPlayer>().locomotiveAbility.movementState));
        NoErrors();
    }

    /// <summary>
    /// The climb onto the platform as a Mixed move: its own motion (a first segment without the
    /// controller, a second with it), then a motion of one segment.
    /// </summary>
    [Fact]
    public void AMixedMovePlaysItsMotionsInTurnEachSegmentWithItsOwnController()
    {
        StartMatch();
        // The LowClimb motion is made Mixed and given a second motion: Medium Climb from 0.7, with
        // one root match ending at 0.85.
        MecMotion move = AnimationHashHandler.GetInstance().GetVaultMecMotion(VaultAbility.VaultType.LowClimb);
        move.mecType = MecMotion.MecType.Mixed;
        move.matchMotions.Add(new MatchMotion { AnimName = "Medium Climb", startOffset = 0.7f, matchRoot = new System.Collections.Generic.List<MatchRoot> { new MatchRoot { endNormalizeTime = 0.85f } } });
        Bounds b = Stand("Platform", 1f);
        Do("button Jump");
        EngineLoop.Run(0.4f);
        // 0.4 seconds in, the character controller is on again, as the second segment expects. A
        // second in, the climb is over and the body stands on the platform.
        Assert.True(player.getCharacterController().enabled);
        EngineLoop.Run(0.6f);
        Assert.Equal(Kind.Locomotive, player.currentAbilityType);
        Assert.Equal(b.max.y, body.position.y, 2);
        NoErrors();
    }

    /// <summary>
    /// Another player's copy plays the moves its client sends: the ability with its start data, then
    /// the sub-states. The copy is added to the room as PlayerTests adds one (the match leaves test mode).
    /// </summary>
    [Fact]
    public void ACopyOfAnotherPlayerPlaysTheCoverAndLedgeMovesItsClientSends()
    {
        StartMatch();
        RougeGameManager.GetInstance().isTesting = false;
        MatchNetworkManager.GetInstance().RegisterRemoteNetworkPlayer(PhotonNetwork.player.ID, player.GetComponent<NetworkPlayer>(), true);
        // The remote player's properties give its team and starting HP, both as bytes.
        PhotonPlayer other = PhotonNetwork.AddRemotePlayer("Other", new Hashtable { { "Team", (byte)Team.Free }, { "PlayerHP", (byte)150 } });
        GameObject go = PhotonNetwork.InstantiateAs(other, Prefabs.PlayerPath, new Vector3(-33.7f, 0, 14.8f), Quaternion.identity);
        PhotonView view = go.GetComponent<PhotonView>();
        // Character data, a second of frames, then weapon and initialisation data reach the copy
        // before any move is sent.
        view.RPC("SetCharacterData", PhotonNetwork.player, "Delta_1", go.transform.position);
        EngineLoop.Run(1f);
        view.RPC("SetWeaponData", PhotonNetwork.player, "uzi", "Makarych");
        view.RPC("SetInitilizationData", PhotonNetwork.player, (byte)NetworkPlayer.InitializationType.Ability, (byte)0);
        EngineLoop.Frame();
        PlayerController copy = go.GetComponent<PlayerController>();
        PlayerAnimator animator = copy.myTransform.GetComponent<PlayerAnimator>();
        // Ability sends an ability kind with its start data. Sub sends a sub-state, converted to a
        // byte, with optional data.
        void Ability(Kind kind, byte[] data) => view.RPC("SetPlayerControllerAbility", PhotonNetwork.player, (byte)kind, data);
        void Sub(object state, byte[] data = null) => view.RPC("SetCurrentAbilityState", PhotonNetwork.player, System.Convert.ToByte(state), data);

        // Cover starts with the int 1 serialized as its start data.
        Ability(Kind.Cover, 1.Serializer());
        Sub(CoverAbility.NetworkCoverState.EnteringCover_Right);
        EngineLoop.Run(0.2f);
        Assert.Equal((Kind.Cover, "Entering Cover Right"), (copy.currentAbilityType, animator.currentClipName));
        Sub(CoverAbility.NetworkCoverState.AimCenter);
        EngineLoop.Run(0.2f);
        Assert.Equal("Cover Aim Middle", animator.currentClipName);
        Ability(Kind.Locomotive, null);

        Transform west = GameObject.Find("Ledge West").transform, east = GameObject.Find("Ledge East").transform;
        ClimbAbility.Network_Grab_Data grab = new ClimbAbility.Network_Grab_Data { canMove = true };
        // The grab carries the hang point level with the ledge's own position, which the copy must
        // reach within 1.2 seconds.
        grab.ledgePosition.Fill(Hang(west, west.position));
        Ability(Kind.Climb, grab.Serializer());
        EngineLoop.Run(1.2f);
        Near(Hang(west, west.position), copy.myTransform.position);
        // ledgeAngleIndex 2 is expected to play the R090 transfer clip and carry the copy to the
        // hang point on Ledge East.
        ClimbAbility.Network_Transfer_data transfer = new ClimbAbility.Network_Transfer_data { ledgeAngleIndex = 2, canMove = true };
        transfer.ledgePosition.Fill(Hang(east, east.position));
        Sub(ClimbAbility.NetworkClimbState.ClimbTransfer, transfer.Serializer());
        EngineLoop.Run(0.2f);
        Assert.Equal("Wall_Climb_R090", animator.currentClipName);
        EngineLoop.Run(1f);
        Near(Hang(east, east.position), copy.myTransform.position);
        NoErrors();
    }
}
