/*
 * Drives the truck into the level's hazards and checks how each takes or returns control and what
 * truck state results. The hazards are stone piles, a big stone, gravel, gravel bridges, a drop
 * road, an organ, a one-sided bridge and lift bridges. Level builds the shared truck in m_Truck
 * and runs a second so it settles before a hazard is built. Piece makes kinematic, rotation-locked
 * pieces with a disabled fade tween, so a hazard's release shows as these flags flipping. Hold
 * presses fingers before a trigger fires, since the state a hazard restores follows the held
 * touch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests : GameTest
{
    Truck m_Truck;

    void Level()
    {
        m_Truck = TruckBuilder.Level();
        Engine.Run(1);
    }

    static GameObject Piece(string name, GameObject parent)
    {
        var piece = Obj(name, parent, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(TweenAlpha));
        piece.GetComponent<TweenAlpha>().enabled = false;
        piece.GetComponent<Rigidbody2D>().isKinematic = true;
        piece.GetComponent<Rigidbody2D>().fixedAngle = true;
        return piece;
    }

    /// <summary>Fingers held while the hazard runs: R right half, L left half.</summary>
    static void Hold(string fingers)
    {
        // R touches at x 1000 on the right half and any other letter at x 100 on the left; "RL"
        // holds both.
        foreach (char c in fingers) FingerGestures.Down(new Vector2(c == 'R' ? 1000 : 100, 300));
    }

    [Theory]
    [InlineData("R", Truck.TruckState.Forward, Truck.PlayerState.Driving, 11)]
    [InlineData("L", Truck.TruckState.Back, Truck.PlayerState.Driving, 8)]
    [InlineData("", Truck.TruckState.Intra, Truck.PlayerState.Idle, -1)]
    [InlineData("RL", Truck.TruckState.Intra, Truck.PlayerState.Idle, -1)]
    public void AStonePileTumblesFadesAndGivesDrivingBackToTheHeldTouch(string fingers, Truck.TruckState state, Truck.PlayerState player, float max)
    {
        Level();
        var pile = Obj("Stones", null, typeof(BoxCollider2D));
        var pieces = new[] { Piece("Stone1", pile), Piece("Stone2", pile) };
        pile.AddComponent<StoneEvent>();
        Engine.Frame();
        Hold(fingers);
        // The starting state is chosen to differ from the expected one, Forward when no single
        // finger should win and Intra otherwise, with max speed 5, so the asserts see the hazard
        // change them.
        m_Truck._TruckState = max < 0 ? Truck.TruckState.Forward : Truck.TruckState.Intra;
        m_Truck._MaxSpeed = 5;
        // Entry plays rocks_hit and disables the pile's collider at once; a frame later the pieces
        // may rotate, they fade by 0.85 s, and the pile is destroyed by 1.55 s.
        Engine.TriggerEnter(pile, m_Truck.Wheel(1));
        Assert.Contains("rocks_hit", Engine.Sounds);
        Assert.False(pile.GetComponent<Collider2D>().enabled);
        Engine.Frame();
        Assert.All(pieces, p => Assert.False(p.GetComponent<Rigidbody2D>().fixedAngle));
        Engine.Run(0.85f);
        Assert.All(pieces, p => Assert.True(p.GetComponent<TweenAlpha>().enabled));
        Engine.Run(0.7f);
        Assert.False(pile);
        // Control then follows the held touch: R gives Forward, Driving and max 11; L gives Back,
        // Driving and max 8; none or both give Intra and Idle, with max speed left unchecked.
        Assert.Equal(state, m_Truck._TruckState);
        Assert.Equal(player, m_Truck._PlayerState);
        if (max > 0) Assert.Equal(max, m_Truck._MaxSpeed);
    }

    [Fact]
    public void TheBigStoneMakesTheDriverNervousOnceThenGoesAway()
    {
        Level();
        var trigger = Obj("BigStoneTrigger", null, typeof(BoxCollider2D));
        var stone = trigger.AddComponent<BigStoneEvent>();
        stone._Stone = Obj("BigStone", null, typeof(BoxCollider2D), typeof(StoneColliderTruckEvent));
        Engine.Frame();
        // The big stone plays rocks_hit when the trailer hits it and rock_hit when the truck body
        // does.
        Engine.CollisionEnter(stone._Stone, new Collision2D(m_Truck._Trailer.GetComponent<Collider2D>(), Vector2.zero));
        Assert.Contains("rocks_hit", Engine.Sounds);
        Engine.CollisionEnter(stone._Stone, new Collision2D(m_Truck._TruckBody.GetComponent<Collider2D>(), Vector2.zero));
        Assert.Contains("rock_hit", Engine.Sounds);
        Hold("L");
        // Wheel(1) alone leaves the trigger in place; the truck body entering disables its
        // collider and destroys it within 1.3 s, and the held left touch leaves the truck
        // reversing.
        Engine.TriggerEnter(trigger, m_Truck.Wheel(1));
        Assert.True(trigger);
        Engine.TriggerEnter(trigger, m_Truck._TruckBody.GetComponent<Collider2D>());
        Assert.False(trigger.GetComponent<Collider2D>().enabled);
        Engine.Run(1.3f);
        Assert.False(trigger);
        Assert.Equal(Truck.TruckState.Back, m_Truck._TruckState);
    }

    [Fact]
    public void GravelCrumblesPieceByPieceAndFades()
    {
        Level();
        var gravel = Obj("Gravel", null, typeof(BoxCollider2D));
        var pieces = Enumerable.Range(0, 3).Select(i => Piece("Piece" + i, gravel)).ToArray();
        gravel.AddComponent<GravelEvent>();
        Engine.Frame();
        // Wheel(0) does not set the gravel off; Wheel(1) does, playing rock_crack, disabling the
        // collider and freeing piece 0 at once, with piece 1 still held and piece 2 free by 0.25
        // s.
        Engine.TriggerEnter(gravel, m_Truck.Wheel(0));
        Assert.True(gravel.GetComponent<Collider2D>().enabled);
        Engine.TriggerEnter(gravel, m_Truck.Wheel(1));
        Assert.Contains("rock_crack", Engine.Sounds);
        Assert.False(gravel.GetComponent<Collider2D>().enabled);
        Assert.False(pieces[0].GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(pieces[1].GetComponent<Rigidbody2D>().isKinematic);
        Engine.Run(0.25f);
        Assert.False(pieces[2].GetComponent<Rigidbody2D>().isKinematic);
        // Piece 0 is fading about 2 s after release, and 0.8 s later all pieces are destroyed.
        Engine.Run(1.8f);
        Assert.True(pieces[0].GetComponent<TweenAlpha>().enabled);
        Engine.Run(0.8f);
        Assert.All(pieces, p => Assert.False(p));
    }

    GravelBridgeEvent Bridge(string name, float x)
    {
        // Builds four pieces under _Gravels, three assigned as left, centre and right and a fourth
        // left unassigned, plus a separate trigger, with the root at x.
        var root = Obj(name);
        var bridge = root.AddComponent<GravelBridgeEvent>();
        bridge._Gravels = Obj("Gravels", root, typeof(BoxCollider2D));
        var stones = Enumerable.Range(0, 4).Select(i => Piece("Gravel" + i, bridge._Gravels)).ToArray();
        bridge._LeftGravel = stones[0];
        bridge._CenterGravel = stones[1];
        bridge._RightGravel = stones[2];
        bridge._Trigger = Obj("Trigger", root, typeof(BoxCollider2D));
        root.transform.position = new Vector3(x, 0, 0);
        return bridge;
    }

    [Fact]
    public void AGravelBridgeSinksUnderTheRightTyreAndDropsAfterTheLeftLeaves()
    {
        Level();
        var bridge = Bridge("Bridge", 0);
        Engine.Frame();
        var trigger = bridge._Trigger;
        // Wheel(1) entering collapses the bridge, sinking the left and right pieces by 0.1 and
        // spreading them 0.06 outward.
        Engine.TriggerEnter(trigger, m_Truck.Wheel(1));
        Assert.True(bridge.isCollapse);
        Assert.Equal(new Vector3(-0.06f, -0.1f, 0), bridge._LeftGravel.transform.localPosition);
        Assert.Equal(new Vector3(0.06f, -0.1f, 0), bridge._RightGravel.transform.localPosition);
        // The bridge drops only once Wheel(0) also leaves: the collider turns off, the fourth and
        // left pieces fall at once, the right one 0.2 s later, and the trigger is destroyed.
        Engine.TriggerExit(trigger, m_Truck.Wheel(1));
        Assert.False(bridge.isDrop);
        Engine.TriggerExit(trigger, m_Truck.Wheel(0));
        Assert.True(bridge.isDrop);
        Assert.False(bridge._Gravels.GetComponent<Collider2D>().enabled);
        var stones = Enumerable.Range(0, 4).Select(i => bridge._Gravels.transform.GetChild(i).GetComponent<Rigidbody2D>()).ToArray();
        Assert.False(stones[3].isKinematic);
        Assert.False(stones[0].isKinematic);
        Assert.True(stones[2].isKinematic);
        Engine.Run(0.2f);
        Assert.False(stones[2].isKinematic);
        Assert.False(trigger);
    }

    [Fact]
    public void EnteringAGravelBridgeDropsEveryPieceNotYetFallenAfterThreeSeconds()
    {
        Level();
        var bridges = new[] { Bridge("Bridge1", 0), Bridge("Bridge2", 2) };
        var enter = Obj("Enter", null, typeof(BoxCollider2D)).AddComponent<EnterGravelBridge>();
        enter._Gravels = bridges;
        var drop = bridges[0]._LeftGravel.AddComponent<DestroyGravel>();
        drop._dropOffestY = -5;
        Engine.Frame();
        // Bridge2 is collapsed by Wheel(1) before the entry trigger fires, so both a collapsed
        // bridge and an untouched one are checked.
        Engine.TriggerEnter(bridges[1]._Trigger, m_Truck.Wheel(1));
        // The entry trigger disables itself; nothing drops before 3 s, and by 3.4 s both centre
        // pieces sit at -0.1, both colliders are off and both triggers are gone.
        Engine.TriggerEnter(enter.gameObject, m_Truck.Wheel(1));
        Assert.False(enter.GetComponent<Collider2D>().enabled);
        Engine.Run(2.9f);
        Assert.False(bridges[0].isDrop);
        Engine.Run(0.5f);
        Assert.Equal(-0.1f, bridges[0]._CenterGravel.transform.localPosition.y, 4);
        Assert.Equal(-0.1f, bridges[1]._CenterGravel.transform.localPosition.y, 4);
        Assert.All(bridges, b => Assert.False(b._Gravels.GetComponent<Collider2D>().enabled));
        Assert.All(bridges, b => Assert.False(b._Trigger));

        // At 10 units a second downward for 0.6 s the piece moves about 6 down, past the -5
        // offset, and DestroyGravel removes it.
        drop.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -10);
        Engine.Run(0.6f);
        Assert.False(drop);
    }

    [Fact]
    public void TheDropRoadTakesControlUntilBothTyresLand()
    {
        Level();
        var road = Obj("Drop", null, typeof(BoxCollider2D)).AddComponent<TruckDropEvent>();
        road._DropFloor = Obj("DropFloor", null, typeof(BoxCollider2D));
        Engine.Frame();
        Hold("R");
        // The trailer entering the drop road sets the Defult controller, forces Back and sets body
        // gravity to 3; the body entering afterwards keeps Back.
        Engine.TriggerEnter(road.gameObject, m_Truck._Trailer.GetComponent<Collider2D>());
        Assert.Equal(Truck.ControllerState.Defult, m_Truck._ControllerState);
        Assert.Equal(Truck.TruckState.Back, m_Truck._TruckState);
        Assert.Equal(3, m_Truck._TruckBody.GetComponent<Rigidbody2D>().gravityScale);
        Engine.TriggerEnter(road.gameObject, m_Truck._TruckBody.GetComponent<Collider2D>());
        Assert.Equal(Truck.TruckState.Back, m_Truck._TruckState);
        // Control returns only after both wheels reach the drop floor; then the trailer gravity is
        // 1 and the held right touch resumes Forward driving.
        Engine.TriggerEnter(road._DropFloor, m_Truck.Wheel(0));
        Engine.Frame();
        Assert.Equal(Truck.ControllerState.Defult, m_Truck._ControllerState);
        Engine.TriggerEnter(road._DropFloor, m_Truck.Wheel(1));
        Engine.Frame();
        Assert.Equal(Truck.ControllerState.PlayerController, m_Truck._ControllerState);
        Assert.Equal(1, m_Truck._Trailer.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(Truck.TruckState.Forward, m_Truck._TruckState);
        Assert.Equal(Truck.PlayerState.Driving, m_Truck._PlayerState);
    }

    [Fact]
    public void TheOrganReactsOnlyToItsWheelAndStateThenReadsTheTouch()
    {
        Level();
        var organ = Add<ExperienceOrganEvent>("Organ");
        organ._LeftTrigger = Obj("Left", null, typeof(BoxCollider2D));
        organ._RightTrigger = Obj("Right", null, typeof(BoxCollider2D));
        Engine.Frame();
        m_Truck._TruckState = Truck.TruckState.Back;
        // In Back, Wheel(1) on either trigger does nothing; Wheel(0) on the right trigger with the
        // right half held switches to Forward with max speed 11 within 1.3 s.
        Engine.TriggerEnter(organ._LeftTrigger, m_Truck.Wheel(1));
        Engine.TriggerEnter(organ._RightTrigger, m_Truck.Wheel(1));
        Engine.Run(1.3f);
        Assert.Equal(Truck.TruckState.Back, m_Truck._TruckState);
        Hold("R");
        m_Truck._TruckState = Truck.TruckState.Back;
        Engine.TriggerEnter(organ._RightTrigger, m_Truck.Wheel(0));
        Engine.Run(1.3f);
        Assert.Equal(Truck.TruckState.Forward, m_Truck._TruckState);
        Assert.Equal(11, m_Truck._MaxSpeed);
    }

    [Fact]
    public void TheOneSidedBridgeTiltsWithTheFrontTyreWhileItIsOn()
    {
        Level();
        var root = Obj("Unilateral");
        var bridge = root.AddComponent<UnilateralBridgeEvent>();
        bridge._Bridge = Obj("Bridge", root);
        bridge._Target = Obj("Target", root);
        bridge._Trigger = Obj("Trigger", root, typeof(BoxCollider2D));
        bridge._Left = Obj("LeftEnd", root).transform;
        bridge._Right = Obj("RightEnd", root).transform;
        bridge._Left.position = new Vector3(-10, 0, 0);
        bridge._Right.position = new Vector3(10, 0, 0);
        Engine.Frame();
        // Wheel(0) is pinned at x 0, midway between the ends at -10 and 10, and frozen so physics
        // cannot move it.
        m_Truck._Wheels[0].transform.position = new Vector3(0, 0, 0);
        m_Truck._Wheels[0].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
        // Wheel(1) entering plays track_change; a frame later the target sits at 2.7, and the
        // bridge's z angle equals the angle between (0, 2.7, 0) and the x axis, 90 degrees.
        Engine.TriggerEnter(bridge._Trigger, m_Truck.Wheel(1));
        Assert.Contains("track_change", Engine.Sounds);
        Engine.Frame();
        Assert.Equal(2.7f, bridge._Target.transform.localPosition.y, 3);
        Assert.Equal(Vector3.Angle(new Vector3(0, 2.7f, 0), Vector2.right), bridge._Bridge.transform.localEulerAngles.z, 1);

        Hold("L");
        m_Truck._TruckState = Truck.TruckState.Back;
        // Entering again while reversing makes the driver Nervous; after Wheel(1) leaves, moving
        // Wheel(0) to x 5 leaves the target at 2.7, so the tilt stops updating.
        Engine.TriggerEnter(bridge._Trigger, m_Truck.Wheel(0));
        Engine.TriggerEnter(bridge._Trigger, m_Truck.Wheel(1));
        Assert.Equal(Truck.PlayerState.Nervous, m_Truck._PlayerState);
        Engine.TriggerExit(bridge._Trigger, m_Truck.Wheel(1));
        m_Truck._Wheels[0].transform.position = new Vector3(5, 0, 0);
        Engine.Frame();
        Assert.Equal(2.7f, bridge._Target.transform.localPosition.y, 3);
    }

    LiftBridgeEvent Lift(LiftBridgeEvent.LiftBridgeType type, LiftBridgeEvent.LiftState state, bool rightUp = true)
    {
        // Builds a lift bridge of the given type and state from separate bridge and trigger
        // objects, then runs a frame so its start-up arms the triggers.
        var lift = Add<LiftBridgeEvent>("Lift");
        lift._Type = type;
        lift._State = state;
        lift._IsRightUp = rightUp;
        lift._LiftBridge = Obj("LiftBridge");
        lift._UpRoad_Trigger = Obj("UpRoad", null, typeof(BoxCollider2D));
        lift._DownRoad_Trigger = Obj("DownRoad", null, typeof(BoxCollider2D));
        lift._Right_Trigger = Obj("Right", null, typeof(BoxCollider2D));
        lift._Left_Trigger = Obj("Left", null, typeof(BoxCollider2D));
        Engine.Frame();
        return lift;
    }

    /// <summary>The side that lifts is the right one or, with _IsRightUp off, the left one; only the
    /// side that moves the bridge away from its end is armed.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLiftBridgeCarriesTheTruckUpAndGivesControlBack(bool rightUp)
    {
        Level();
        var lift = Lift(LiftBridgeEvent.LiftBridgeType.UpAndDown_Bridge, LiftBridgeEvent.LiftState.Down, rightUp);
        // Pairs each trigger with the wheel that sets it off: with _IsRightUp, the right trigger
        // and Wheel(1) lift while the left trigger and Wheel(0) lower; otherwise the sides swap.
        var (up, down) = rightUp ? (lift._Right_Trigger, lift._Left_Trigger) : (lift._Left_Trigger, lift._Right_Trigger);
        var (upWheel, downWheel) = rightUp ? (m_Truck.Wheel(1), m_Truck.Wheel(0)) : (m_Truck.Wheel(0), m_Truck.Wheel(1));
        Assert.False(down.activeSelf);
        Assert.False(lift._UpRoad_Trigger.activeSelf);
        float bodyY = m_Truck._TruckBody.transform.localPosition.y;
        Hold("R");
        // The wrong wheel on the lifting trigger does nothing; the right one lifts, disables UI
        // input, takes system control and swaps which side is armed.
        Engine.TriggerEnter(up, downWheel);
        Assert.Equal(LiftBridgeEvent.LiftState.Down, lift._State);
        Engine.TriggerEnter(up, upWheel);
        Assert.Equal(LiftBridgeEvent.LiftState.Up, lift._State);
        Assert.False(Camera.main.GetComponent<UICamera>().enabled);
        Assert.Equal(Truck.ControllerState.SystemController, m_Truck._ControllerState);
        Assert.True(down.activeSelf);
        Assert.False(up.activeSelf);
        // By 1.1 s the truck body is static so it rides the bridge; by 4.1 s the bridge is at 17,
        // the body 30 higher, and control, UI input and forward driving are back.
        Engine.Run(1.1f);
        Assert.Equal(RigidbodyType2D.Static, m_Truck._TruckBody.GetComponent<Rigidbody2D>().bodyType);
        Engine.Run(3);
        Assert.Equal(17, lift._LiftBridge.transform.localPosition.y, 3);
        Assert.Equal(bodyY + 30, m_Truck._TruckBody.transform.localPosition.y, 3);
        Assert.Equal(Truck.ControllerState.PlayerController, m_Truck._ControllerState);
        Assert.True(Camera.main.GetComponent<UICamera>().enabled);
        Assert.Equal(Truck.TruckState.Forward, m_Truck._TruckState);

        // Lowering re-arms the lifting side and returns the bridge to 0 within 4.1 s.
        Engine.TriggerEnter(down, downWheel);
        Assert.Equal(LiftBridgeEvent.LiftState.Down, lift._State);
        Assert.True(up.activeSelf);
        Assert.False(down.activeSelf);
        Engine.Run(4.1f);
        Assert.Equal(0, lift._LiftBridge.transform.localPosition.y, 3);
    }

    [Fact]
    public void AnUpBridgeSnapsAtTheRoadsAndRearmsOnlyItsLiftingSide()
    {
        Level();
        var lift = Lift(LiftBridgeEvent.LiftBridgeType.Up_Bridge, LiftBridgeEvent.LiftState.Down);
        // An Up_Bridge jumps straight to 17 when Wheel(1) reaches the up road and disarms both
        // sides; the down road snaps it to 0 and re-arms only the right, lifting side.
        Engine.TriggerEnter(lift._UpRoad_Trigger, m_Truck.Wheel(1));
        Assert.Equal(17, lift._LiftBridge.transform.localPosition.y);
        Assert.False(lift._Right_Trigger.activeSelf);
        Assert.False(lift._Left_Trigger.activeSelf);
        Engine.TriggerEnter(lift._DownRoad_Trigger, m_Truck.Wheel(1));
        Assert.Equal(0, lift._LiftBridge.transform.localPosition.y);
        Assert.True(lift._Right_Trigger.activeSelf);
        Assert.False(lift._Left_Trigger.activeSelf);
    }
}
