/*
 * Checks how the level truck is built, driven and acted on by the world. Each test builds a truck
 * with TruckBuilder.Level and then feeds it saved data, touches, triggers or collisions. It
 * advances simulated time with Engine.Run or Engine.Frame, then reads truck fields, animator
 * states, physics bodies and the Engine.Sounds record. SaveTruck writes parts and cargo into
 * App.MgrData before a truck is built, because the asserted sprites, prefabs and food slots come
 * from that data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests : GameTest
{
    /// <summary>
    /// Puts two cargo items on the left loading point, one on the right and none in the centre;
    /// tests call it before building so the builder sees these values.
    /// </summary>
    static void SaveTruck()
    {
        App.MgrData._TrackInfo = new TrackSaveInfo { Track_Body = "车身2", Track_Wheel = "轮胎4", Track_Light = "灯2", Track_Exhaust = "排气管3" };
        App.MgrData._TruckLoadingDataLeft.AddRange(new[] { "Cake", "Donuts" });
        App.MgrData._TruckLoadingDataRight.Add("Hamburg");
    }

    [Fact]
    public void TheLevelTruckIsBuiltFromTheSavedPartsAndCargoAndHandedToThePlayer()
    {
        SaveTruck();
        var truck = TruckBuilder.Level();
        // The clone's name shows which prefab was used: Track_Body "车身2" gives Truck2.
        Assert.Equal("Truck2(Clone)", truck.name);
        // The saved light is shown through the lights' Animator state Light02, while the exhaust
        // and every wheel swap their sprites by name.
        Assert.True(truck._Lights.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Light02"));
        Assert.Equal("排气管3", truck._Exhaust.sprite.name);
        Assert.All(truck._Wheels, w => Assert.Equal("轮胎4", w.GetComponent<SpriteRenderer>().sprite.name));
        // The exhaust also chooses the smoke: "排气管3" spawns Smoke3, parents it under the exhaust
        // so it moves with it, and sets the smoke type to Blue.
        Assert.Equal("Smoke3(Clone)", truck._Smoke.name);
        Assert.Equal(truck._Exhaust.transform, truck._Smoke.transform.parent);
        Assert.Equal(Truck.SmokeType.Blue, truck._SmokeType);
        // The left point, loaded with two items, shows prefab 3 as its current food and hides
        // prefab 0; the right point's single item activates prefab 19, and the empty centre list
        // leaves no current food.
        var left = truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>();
        Assert.Same(left._FoodsPrefabs[3], left._CurrentFood);
        Assert.True(left._FoodsPrefabs[3].activeSelf);
        Assert.False(left._FoodsPrefabs[0].activeSelf);
        Assert.True(truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[19].activeSelf);
        Assert.Null(truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood);
        // Once built, the truck is under the player's control with a non-kinematic body, so
        // physics moves it.
        Assert.Equal(Truck.ControllerState.PlayerController, truck._ControllerState);
        Assert.False(truck._TruckBody.GetComponent<Rigidbody2D>().isKinematic);
        // Order matters: the level music is recorded first and engine_start second.
        Assert.Equal(new[] { "game_guilty_pleasure_loop", "engine_start" }, Engine.Sounds.Take(2));
        // The horn and the low engine loop come on a delay, so they are only present after 1.1
        // simulated seconds.
        Engine.Run(1.1f);
        Assert.Contains("top_horn2", Engine.Sounds);
        Assert.True(App.MgrAudio.IsPlaying("engine_loop_low"));
    }

    [Fact]
    public void TheCarFactoryTruckCarriesTheLoadedCar()
    {
        SaveTruck();
        // The saved car name picks which of the five cars built below the truck carries, here the
        // second.
        App.MgrData._LoadUpCarName = "Car_02(Clone)";
        Scenes.Camera();
        var place = Obj("TruckPlace");
        // The place stays inactive while its fields are set, because Unity runs a component's
        // start-up only once its object is active; activating it at the end lets
        // CarFactory_InitTruck see the filled arrays.
        place.SetActive(false);
        var init = place.AddComponent<CarFactory_InitTruck>();
        init._Modle = CarFactory_InitTruck.Modle.Experience;
        // Offers Truck1 to Truck6 and Car_01 to Car_05; the saved data chooses among them.
        init._Trucks = Enumerable.Range(1, 6).Select(i => TruckBuilder.Prefab(null, "Truck" + i)).ToArray();
        init._Cars = Enumerable.Range(1, 5).Select(i =>
        {
            var car = Engine.Prefab("Car_0" + i);
            // Each car gets a Body child with its collider off, so the later assert shows that
            // loading the car turns it back on.
            var body = Obj("Body", car, typeof(BoxCollider2D));
            body.GetComponent<Collider2D>().enabled = false;
            return car;
        }).ToArray();
        place.SetActive(true);
        var truck = Object.FindObjectOfType<Truck>();
        var car2 = GameObject.Find("Car_02(Clone)");
        // The chosen car ends up under the truck's CarLoadUpPoint, scaled to 0.2 on every axis.
        Assert.Equal("CarLoadUpPoint", car2.transform.parent.name);
        Assert.Equal(new Vector3(0.2f, 0.2f, 0.2f), car2.transform.localScale);
        Assert.True(car2.transform.GetChild(0).GetComponent<Collider2D>().enabled);
        Assert.Equal(Truck.SmokeType.Blue, truck._SmokeType);
        Assert.Equal(Truck.ControllerState.PlayerController, truck._ControllerState);
        Engine.Run(1.1f);
        Assert.Contains("top_horn2", Engine.Sounds);
    }

    [Fact]
    public void TouchesDriveReverseBrakeAndIdle()
    {
        var truck = TruckBuilder.Level();
        Engine.Run(1);
        // A touch at x 1000 counts as the right half and drives forward at once; at x 100 it
        // counts as the left half.
        var right = FingerGestures.Down(new Vector2(1000, 300));
        Assert.Equal(Truck.TruckState.Forward, truck._TruckState);
        Engine.Run(1);
        // After one second the speed is about 6 to one decimal place, the wheel carries the same
        // horizontal velocity, and the engine loop volume follows speed over 11, about 0.55 here.
        Assert.Equal(6, truck._CurrentSpeed, 1);
        Assert.Equal(truck._CurrentSpeed, truck._Wheels[0].GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(truck._CurrentSpeed / 11, App.MgrAudio.Play("engine_loop_low").volume, 1);
        Assert.True(truck._PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Player_Driving"));

        // Lifting the drive finger lets the truck coast in Intra and sets the driver back to Idle.
        FingerGestures.Up(right);
        Assert.Equal(Truck.TruckState.Intra, truck._TruckState);
        Assert.Equal(Truck.PlayerState.Idle, truck._PlayerState);
        // A left press while still rolling forward brakes rather than reverses: it plays
        // digger_brakes, and within half a second the speed is 0, dust shows and the joint body
        // moves upward.
        var left = FingerGestures.Down(new Vector2(100, 300));
        Assert.Equal(Truck.TruckState.Brakehand, truck._TruckState);
        Assert.Contains("digger_brakes", Engine.Sounds);
        Engine.Run(0.5f);
        Assert.Equal(0, truck._CurrentSpeed);
        Assert.True(truck._Dust.activeSelf);
        Assert.True(truck._Joint.GetComponent<Rigidbody2D>().velocity.y > 0);
        FingerGestures.Up(left);
        // A fresh left press from standstill reverses with a max speed of 8; after one second the
        // speed is about -3 and the engine volume sits at 0.4.
        FingerGestures.Down(new Vector2(100, 300));
        Assert.Equal(Truck.TruckState.Back, truck._TruckState);
        Assert.Equal(8, truck._MaxSpeed);
        Engine.Run(1);
        Assert.Equal(-3, truck._CurrentSpeed, 1);
        Assert.Equal(0.4f, App.MgrAudio.Play("engine_loop_low").volume, 3);
        // Touches[0] is the reversing finger; after releasing it, a touch at x 640 leaves the
        // truck in Intra, so it neither drives nor reverses.
        FingerGestures.Up(FingerGestures.Touches[0]);
        FingerGestures.Down(new Vector2(640, 300));
        Assert.Equal(Truck.TruckState.Intra, truck._TruckState);
    }

    [Fact]
    public void TheDriverGoesIdleWhenStillAndMoodsPlayOnce()
    {
        var truck = TruckBuilder.Level();
        // From the Defult state, 5.2 still seconds take the driver to either Player_Idle or
        // Player_Sleep.
        truck._PlayerAnimator.Play("Defult");
        Engine.Run(5.2f);
        var state = truck._PlayerAnimator.GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("Player_Idle") || state.IsName("Player_Sleep"));
        FingerGestures.Down(new Vector2(1000, 300));
        Engine.Frame();
        // Nervous is set by hand between two frames; one frame later the state is back to Idle
        // while one of the two nervous clips plays with a01 or a02, so the mood plays once and
        // does not repeat each frame.
        truck._PlayerState = Truck.PlayerState.Nervous;
        Engine.Frame();
        Assert.Equal(Truck.PlayerState.Idle, truck._PlayerState);
        state = truck._PlayerAnimator.GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("Player_Nervous01") || state.IsName("Player_Nervous02"));
        Assert.True(Engine.Sounds.Contains("a01") || Engine.Sounds.Contains("a02"));
    }

    [Theory]
    [InlineData(Truck.SmokeType.Red, 3, 8, 2, 2)]
    [InlineData(Truck.SmokeType.Yellow, 4, 8, 2, 5)]
    [InlineData(Truck.SmokeType.Blue, 5, 6, 3, 3)]
    [InlineData(Truck.SmokeType.Green, 3, 5, 2, 2)]
    [InlineData(Truck.SmokeType.Orange, 3, 40, 2, 30)]
    public void EachSmokeColourHasItsStartAndIdleSettings(Truck.SmokeType colour, float startSpeed, float startRate, float idleSpeed, float idleRate)
    {
        // The exhaust name is the enum value plus one, so Blue gives "排气管3", as in SaveTruck.
        App.MgrData._TrackInfo.Track_Exhaust = "排气管" + ((int)colour + 1);
        var truck = TruckBuilder.Level();
        var puff = truck._Smoke.transform.GetChild(0).GetComponent<ParticleSystem>();
        // One frame after building, the smoke's first child emits with the start speed and rate;
        // after one second it settles to the idle pair, for example Orange goes from 3 and 40 to 2
        // and 30.
        Engine.Frame();
        Assert.Equal(colour, truck._SmokeType);
        Assert.Equal(90, truck._Smoke.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder);
        Assert.True(puff.enableEmission);
        Assert.Equal((startSpeed, startRate), (puff.startSpeed, puff.emissionRate));
        Engine.Run(1);
        Assert.Equal((idleSpeed, idleRate), (puff.startSpeed, puff.emissionRate));
    }

    [Fact]
    public void CameraFollowsTheTruckOnlyWithinItsRange()
    {
        var truck = TruckBuilder.Level();
        var follow = Camera.main.gameObject.AddComponent<CameraFollowTrack>();
        follow._StartX = 0;
        follow._EndX = 50;
        truck._TruckBody.transform.position = new Vector3(10, 1, 0);
        // With the truck at (10, 1) inside the 0 to 50 range, after two frames the camera sits at
        // x 10, height 3.5 and depth -22.5.
        Engine.Frame(2);
        Assert.Equal(new Vector3(10, 3.5f, -22.5f), Camera.main.transform.position);
        // At x 60 the truck is past _EndX, so the camera keeps its last x of 10.
        truck._TruckBody.transform.position = new Vector3(60, 1, 0);
        Engine.Frame();
        Assert.Equal(10, Camera.main.transform.position.x);
    }

    [Fact]
    public void SpeedZonesHandBrakeFloorAndWaterActOnTheTruck()
    {
        var truck = TruckBuilder.Level();
        var zone = Obj("Zone", null, typeof(BoxCollider2D), typeof(ChangeTruckSpeed));
        var brake = Obj("BrakeFloor", null, typeof(BoxCollider2D), typeof(BrakeHandDetection));
        var water = Obj("Water", null, typeof(BoxCollider2D), typeof(Water_SlowDown));
        var floor = Add<BoxCollider2D>("Floor");
        floor.tag = "Floor";
        Engine.Frame();
        // The zone's effect depends on the truck state: staying in it while coasting raises max
        // speed to 20, and leaving restores the state's cap, 8 in reverse and 11 forward.
        truck._TruckState = Truck.TruckState.Intra;
        Engine.TriggerStay(zone, truck.Wheel(1));
        Assert.Equal(20, truck._MaxSpeed);
        truck._TruckState = Truck.TruckState.Back;
        Engine.TriggerExit(zone, truck.Wheel(1));
        Assert.Equal(8, truck._MaxSpeed);
        truck._TruckState = Truck.TruckState.Forward;
        Engine.TriggerExit(zone, truck.Wheel(1));
        Assert.Equal(11, truck._MaxSpeed);

        // The hand-brake detector reacts to a collider tagged Floor: staying sets _BrakeHand and
        // leaving clears it.
        truck._BrakeHand = false;
        Engine.TriggerStay(brake, floor);
        Assert.True(truck._BrakeHand);
        Engine.TriggerExit(brake, floor);
        Assert.False(truck._BrakeHand);

        // Water leaves a forward-driving truck alone but stops a reversing one, switching it to
        // Intra with a max speed of 0.
        Engine.TriggerStay(water, truck.Wheel(0));
        Assert.Equal(Truck.TruckState.Forward, truck._TruckState);
        truck._TruckState = Truck.TruckState.Back;
        Engine.TriggerStay(water, truck.Wheel(0));
        Assert.Equal(Truck.TruckState.Intra, truck._TruckState);
        Assert.Equal(0, truck._MaxSpeed);
    }

    [Fact]
    public void WheelsSoundOnlyOnHardHits()
    {
        var truck = TruckBuilder.Level();
        truck._Wheels[0].AddComponent<TruckWheelsEvent>();
        var rock = Add<BoxCollider2D>("Rock");
        rock.tag = "Obstacles";
        var floor = Add<BoxCollider2D>("Floor");
        floor.tag = "Floor";
        // The second Collision2D argument sets the impact: a rock hit of 1.5 sideways is too soft
        // and 3 plays car_tire; a floor hit of 9 on y is too soft and 11 plays truck_down.
        Engine.CollisionEnter(truck._Wheels[0], new Collision2D(rock, new Vector2(1.5f, 0)));
        Engine.CollisionEnter(truck._Wheels[0], new Collision2D(floor, new Vector2(0, 9)));
        Assert.DoesNotContain("car_tire", Engine.Sounds);
        Assert.DoesNotContain("truck_down", Engine.Sounds);
        Engine.CollisionEnter(truck._Wheels[0], new Collision2D(rock, new Vector2(3, 0)));
        Engine.CollisionEnter(truck._Wheels[0], new Collision2D(floor, new Vector2(0, 11)));
        Assert.Contains("car_tire", Engine.Sounds);
        Assert.Contains("truck_down", Engine.Sounds);
    }
}
