/*
 * Tests for the car loading screen. A lift holds five cars at levels 3.6 units apart. A tap on a
 * car moves the lift to that car's level and sends a driving copy onto the truck's trailer, and a
 * tap on the loaded car sends it back. BuildCarLoading assembles the truck, the load-up point, the
 * exit button and the lift, and the lift's per-slot arrays share the slot order. The load-up state
 * runs Empty, Loading, Full, Uninstall and back to Empty, and a car tapped while another is under
 * way or loaded waits until the first one is back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarLoadingTests : GameTest
{
    Car_ConveyorMove m_Lift;
    CarLoadUp m_LoadUp;
    CarOnClickEvent[] m_Slots;
    LoadFoodFinish m_Exit;

    /// <summary>
    /// Each car prefab is named Car_0i; wheel 0 is the left tyre and wheel 1 the right, the order
    /// that ArriveOnTruck and ArriveBack use.
    /// </summary>
    static GameObject CarPrefab(int i)
    {
        var car = Engine.Prefab("Car_0" + i);
        var body = Obj("Body", car, typeof(Rigidbody2D), typeof(BoxCollider2D));
        car.transform.localScale = Vector3.one;
        var script = car.AddComponent<Car>();
        script._CarBody = body;
        script._Wheels = new[] { "轮胎_Left", "轮胎_Right" }.Select(n => Obj(n, body, typeof(Rigidbody2D), typeof(CircleCollider2D))).ToArray();
        return car;
    }

    void BuildCarLoading()
    {
        Scenes.Camera();
        Add<MgrScene>("MgrScene");
        var truck = TruckBuilder.Prefab(null);
        var point = truck.transform.Find("Trailer").Find("CarLoadUpPoint").gameObject;
        var loadUp = point.AddComponent<CarLoadUp>();
        loadUp._OnClickTrigger = Obj("OnClickTrigger", point, typeof(BoxCollider2D));
        loadUp._Trigger = Obj("Trigger", point, typeof(BoxCollider2D));
        loadUp._ControllerRod = Obj("Rod", point);
        var place = Obj("TruckPlace");
        // The place stays inactive while _Trucks is set, because Unity runs a component's Awake
        // and OnEnable only once its object is active.
        place.SetActive(false);
        var init = place.AddComponent<CarFactory_InitTruck>();
        init._Trucks = new[] { truck };
        place.SetActive(true);
        // Taken from the scene after the truck place has started, not from the prefab's point.
        m_LoadUp = Object.FindObjectOfType<CarLoadUp>();

        var ui = Obj("UI", null, typeof(UICamera));
        m_Exit = Obj("ShowButton", ui).AddComponent<LoadFoodFinish>();
        m_Exit._Type = LoadFoodFinish.FactoryType.CarFactory;
        m_Exit._Button = Obj("Exit", ui, typeof(BoxCollider2D));
        m_Exit._Tray = Obj("Tray");

        var total = Obj("Conveyor_Total", null, typeof(BoxCollider2D));
        m_Lift = total.AddComponent<Car_ConveyorMove>();
        m_Lift._Conveyor = Obj("Lift", total);
        m_Lift._ConveyorCollider = Add<BoxCollider2D>("ConveyorFloor");
        m_Lift._FloorCollider = new Collider2D[] { Add<BoxCollider2D>("Floor") };
        // Slot i (1 to 5) gets CarType i - 1 and prefab Car_0i, and the lift's arrays are then
        // filled in this same order.
        m_Slots = Enumerable.Range(1, 5).Select(i =>
        {
            var slot = Obj("Car0" + i + "_Collider", m_Lift._Conveyor, typeof(BoxCollider2D)).AddComponent<CarOnClickEvent>();
            slot._Type = (CarOnClickEvent.CarType)(i - 1);
            slot._Car = Obj("Car", slot.gameObject);
            slot._CarPrefab = CarPrefab(i);
            slot._StopTrigger = Obj("Stop", slot.gameObject, typeof(BoxCollider2D));
            slot._LoadFoodFinish = m_Exit;
            return slot;
        }).ToArray();
        m_Lift._CarColliders = m_Slots.Select(s => s.GetComponent<Collider2D>()).ToArray();
        m_Lift._Car = m_Slots.Select(s => s._Car).ToArray();
        m_Lift._CarPrefabs = m_Slots.Select(s => s._CarPrefab).ToArray();
        m_Lift._StopTrigger = m_Slots.Select(s => s._StopTrigger).ToArray();
        // After 0.6 seconds the lift has settled; the first test expects it at -7.2, the third
        // level.
        Engine.Run(0.6f);
    }

    /// <summary>
    /// The driving copy is found among the slot's children, and the result is null once the copy is
    /// gone.
    /// </summary>
    static Car Driving(CarOnClickEvent slot) => slot.GetComponentsInChildren<Car>().SingleOrDefault();

    /// <summary>The car's right tyre reaches the truck's bay.</summary>
    void ArriveOnTruck(Car car) => Engine.TriggerEnter(m_LoadUp._Trigger, car._Wheels[1].GetComponent<Collider2D>());

    /// <summary>The car's left tyre reaches a slot's stop trigger on the way back.</summary>
    static void ArriveBack(CarOnClickEvent slot, Car car) => Engine.TriggerEnter(slot._StopTrigger, car._Wheels[0].GetComponent<Collider2D>());

    [Fact]
    public void ATappedCarDrivesOntoTheTruckAndBackAndTheExitLeadsToTheFactory()
    {
        BuildCarLoading();
        Assert.Equal(-7.2f, m_Lift._Conveyor.transform.localPosition.y, 3);
        // A tap on car 1 puts the load-up into Loading; within a second the lift rises to level 0
        // and a driving copy replaces the hidden display car.
        Assert.True(UICamera.Tap(m_Slots[0].gameObject));
        Assert.Equal(CarLoadUp.LoadUpState.Loading, m_LoadUp._State);
        Engine.Run(1);
        Assert.Equal(0, m_Lift._Conveyor.transform.localPosition.y, 3);
        Assert.Contains("conveyor_1", Engine.Sounds);
        var car = Driving(m_Slots[0]);
        Assert.True(car._IsStart && car._Forward);
        Assert.False(m_Slots[0]._Car.activeSelf);
        Assert.True(m_Slots[0]._StopTrigger.activeSelf);

        // On arrival the car is parented to the load-up point, its body is frozen and the copy's
        // name is stored.
        ArriveOnTruck(car);
        Assert.Equal(CarLoadUp.LoadUpState.Full, m_LoadUp._State);
        Assert.Equal("Car_01(Clone)", App.MgrData._LoadUpCarName);
        Assert.Equal(m_LoadUp.transform, car.transform.parent);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, car._CarBody.GetComponent<Rigidbody2D>().constraints);
        // The exit button stays at scale zero 1.5 seconds after loading and has grown to full size
        // by 2.7 seconds.
        Engine.Run(1.5f);
        Assert.Equal(Vector3.zero, m_Exit._Button.transform.localScale);
        Engine.Run(1.2f);
        Assert.Equal(Vector3.one, m_Exit._Button.transform.localScale);

        // Tapping the loaded car reverses it and shrinks the exit button again; when its left tyre
        // reaches the stop trigger, the copy is destroyed and the display car returns.
        UICamera.Tap(m_LoadUp._OnClickTrigger);
        Assert.False(car._Forward);
        Assert.Equal(CarLoadUp.LoadUpState.Uninstall, m_LoadUp._State);
        Engine.Run(0.6f);
        Assert.Equal(Vector3.zero, m_Exit._Button.transform.localScale);
        ArriveBack(m_Slots[0], car);
        Engine.Frame();
        Assert.False(car);
        Assert.True(m_Slots[0]._Car.activeSelf);
        Assert.Equal(CarLoadUp.LoadUpState.Empty, m_LoadUp._State);

        UICamera.Tap(m_Slots[2].gameObject);
        Engine.Run(1);
        ArriveOnTruck(Driving(m_Slots[2]));
        Engine.Run(2.2f);
        // Pressing exit loads carfactory 1.5 seconds later and keeps the name of the last car
        // loaded.
        UICamera.Press(m_Exit._Button);
        Engine.Run(1.5f);
        Assert.Equal(new[] { "carfactory" }, Engine.Scenes);
        Assert.Equal("Car_03(Clone)", App.MgrData._LoadUpCarName);
    }

    [Fact]
    public void ACarTappedWhileAnotherLoadsIsSentAfterItTheFirstGoesBack()
    {
        BuildCarLoading();
        UICamera.Tap(m_Slots[0].gameObject);
        Engine.Run(0.6f);
        m_Lift._CarColliders[3].enabled = true;
        UICamera.Tap(m_Slots[3].gameObject);
        // The lift records both the car still under way and the one waiting.
        Assert.Equal("Car01_Collider", m_Lift._SelectBeforeCarName);
        Assert.Equal("Car04_Collider", m_Lift._SelectCurrentCarName);
        Engine.Run(0.5f);
        var first = Driving(m_Slots[0]);
        // With another car waiting, the first one turns back as soon as it reaches the truck.
        ArriveOnTruck(first);
        Assert.False(first._Forward);
        Assert.Equal(CarLoadUp.LoadUpState.Uninstall, m_LoadUp._State);

        ArriveBack(m_Slots[0], first);
        Engine.Run(1);
        // Only after the first car is back does the lift move to car 4's level, 3 × -3.6 = -10.8,
        // and send that car.
        Assert.Equal(-10.8f, m_Lift._Conveyor.transform.localPosition.y, 3);
        var next = Driving(m_Slots[3]);
        Assert.True(next._IsStart && next._Forward);
        Assert.Equal(string.Empty, m_Lift._SelectBeforeCarName);
        ArriveOnTruck(next);
        Assert.Equal(CarLoadUp.LoadUpState.Full, m_LoadUp._State);
    }

    [Fact]
    public void ACarTappedWhileTheTruckIsFullSwapsWithTheLoadedOne()
    {
        BuildCarLoading();
        UICamera.Tap(m_Slots[1].gameObject);
        Engine.Run(1);
        var first = Driving(m_Slots[1]);
        ArriveOnTruck(first);
        Engine.Run(0.6f);
        // A tap while the truck is full unloads the first car before car 5 goes, with the lift
        // ending at 4 × -3.6 = -14.4.
        UICamera.Tap(m_Slots[4].gameObject);
        Assert.Equal(CarLoadUp.LoadUpState.Uninstall, m_LoadUp._State);
        Assert.False(first._Forward);
        ArriveBack(m_Slots[1], first);
        Engine.Run(1);
        Assert.True(Driving(m_Slots[4])._Forward);
        Assert.Equal(-14.4f, m_Lift._Conveyor.transform.localPosition.y, 3);
    }

    [Fact]
    public void TheLiftStopsAtFiveLevelsAndDragsOnlyFourUnitsPastItsEnds()
    {
        BuildCarLoading();
        for (int i = 0; i < 5; i++)
        {
            // Levels 0 to 4 map to heights 0, -3.6, -7.2, -10.8 and -14.4.
            m_Lift._CarLayer = (Car_ConveyorMove.SelectCarLayer)i;
            m_Lift.AutomaticMatchingPosition();
            Engine.Run(0.6f);
            Assert.Equal(-3.6f * i, m_Lift._Conveyor.transform.localPosition.y, 3);
        }
        var lift = m_Lift.gameObject;
        UICamera.Press(lift);
        // Four 100-pixel drags down reach -18.4, four units below the lowest level, and release
        // returns the lift to -14.4; eleven drags up stop at 4, four above the top, and release
        // returns it to 0.
        for (int i = 0; i < 4; i++) UICamera.Drag(lift, new Vector2(0, -100));
        Assert.Equal(-18.4f, m_Lift._Conveyor.transform.localPosition.y, 3);
        UICamera.Release(lift);
        Engine.Run(0.6f);
        Assert.Equal(-14.4f, m_Lift._Conveyor.transform.localPosition.y, 3);
        for (int i = 0; i < 11; i++) UICamera.Drag(lift, new Vector2(0, 100));
        Assert.Equal(4, m_Lift._Conveyor.transform.localPosition.y, 3);
        UICamera.Release(lift);
        Engine.Run(0.6f);
        Assert.Equal(0, m_Lift._Conveyor.transform.localPosition.y, 3);
    }
}
