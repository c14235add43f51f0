/*
 * Drives the truck-loading scene end to end for food, fruit and toy cargo. BuildLoading assembles
 * the scene in a fixed order: the storage, the truck and its trigger first, then the dispenser
 * with eleven copies of one item prefab, then the finish button, and last two engine frames. The
 * helpers read results back: Dispensed returns the newest dispenser child, Loaded sums the three
 * MgrData lane lists, and Bay finds a bay by name. DropOnTruck presses an item, moves it over the
 * truck trigger and releases it, and the tests then advance time so the drop can complete.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Cargo = TruckBuilder.Cargo;

public class LoadingTests : GameTest
{
    GameObject m_Dispenser;
    LoadFoodFinish m_Finish;
    Collider2D m_TruckTrigger;
    GameObject m_Prefab;

    void BuildLoading(Cargo cargo, string item, LoadFoodFinish.FactoryType factory)
    {
        Scenes.Camera().transform.position = new Vector3(0, 0, -10);
        Add<MgrScene>("MgrScene");
        // Only Food and Fruit are matched by name; every other cargo value, Toy included, falls
        // through to the toy storage.
        Obj(cargo == Cargo.Food ? "Foods_Storage" : cargo == Cargo.Fruit ? "Fruits_Storage" : "Toys_Storage");
        Obj("NewInstFoods");
        var place = Obj("TruckPlace");
        // The truck place is switched off while InitTruck is added and G_Truck is filled, then
        // switched back on, so the component's activation already sees the truck prefab.
        place.SetActive(false);
        var init = place.AddComponent<InitTruck>();
        init.G_Truck = new[] { TruckBuilder.Prefab(cargo) };
        place.SetActive(true);
        m_TruckTrigger = Add<BoxCollider2D>("Trigger_Truck");

        m_Prefab = TruckBuilder.Item(cargo, item);
        m_Dispenser = Obj("Dispenser");
        Obj("Chute", m_Dispenser);
        var animator = m_Dispenser.AddComponent<Animator>();
        // Every slot holds the same prefab, so whichever index the dispenser picks, it spawns the
        // item under test.
        var prefabs = Enumerable.Repeat(m_Prefab, 11).ToArray();
        switch (cargo)
        {
            case Cargo.Food:
                var food = m_Dispenser.AddComponent<InitFood>();
                food._FoodPrefabs = prefabs; food._Animator = animator;
                // The bays only exist once the truck prefab has been activated above, which is why
                // this search comes after that step; each bay found is given the single test
                // prefab as its item list.
                foreach (var bay in Object.FindObjectsOfType<LoadingFoodsEvent>()) bay._Objes = new[] { m_Prefab };
                break;
            case Cargo.Fruit:
                var fruit = m_Dispenser.AddComponent<InitFruit>();
                fruit._FruitPrefabs = prefabs; fruit._Animator = animator;
                foreach (var bay in Object.FindObjectsOfType<LoadingFruitEvent>()) bay._Props = new[] { m_Prefab };
                break;
            default:
                var toy = m_Dispenser.AddComponent<InitToy>();
                toy._ToyPrefabs = prefabs; toy._Animator = animator;
                foreach (var bay in Object.FindObjectsOfType<LoadingToyEvent>()) bay._Props = new[] { m_Prefab };
                break;
        }

        var ui = Obj("UI", null, typeof(UICamera));
        m_Finish = Obj("ShowButton", ui).AddComponent<LoadFoodFinish>();
        m_Finish._Type = factory;
        m_Finish._Button = Obj("Finish", ui, typeof(BoxCollider2D));
        m_Finish._Tray = Obj("Tray");
        // After these two frames the first test expects two dispenser children: the Chute and one
        // dispensed item.
        Engine.Frame(2);
    }

    /// <summary>
    /// The Chute is added before any item, so the last child is the newest dispensed item; with
    /// nothing dispensed, this would return the Chute itself.
    /// </summary>
    GameObject Dispensed() => m_Dispenser.transform.GetChild(m_Dispenser.transform.childCount - 1).gameObject;

    /// <summary>
    /// Counts loaded items across all three lanes, so a single drop into any lane makes it 1.
    /// </summary>
    static int Loaded() => App.MgrData._TruckLoadingDataLeft.Count + App.MgrData._TruckLoadingDataCenter.Count + App.MgrData._TruckLoadingDataRight.Count;

    static GameObject Bay(string side) => GameObject.Find(side + "Bay");

    /// <summary>Presses an item, drags it to x over the truck and lets go.</summary>
    void DropOnTruck(GameObject item, float x)
    {
        Assert.True(UICamera.Press(item));
        item.transform.position = new Vector3(x, 1, 0);
        // The trigger contact is reported before the release, so the item is over the truck at the
        // moment it is let go.
        Engine.TriggerStay(item, m_TruckTrigger);
        UICamera.Release(item);
    }

    [Fact]
    public void FoodIsTappedIntoABayTakenBackOutAndTheFinishLeadsToTheFactory()
    {
        BuildLoading(Cargo.Food, "Donuts", LoadFoodFinish.FactoryType.FoodFactory);
        Assert.Equal(2, m_Dispenser.transform.childCount);
        Assert.Contains("pop_up", Engine.Sounds);
        var food = Dispensed();
        Engine.Run(0.6f);
        // A zero scale on the finish button means it stays hidden while nothing is loaded.
        Assert.Equal(Vector3.zero, m_Finish._Button.transform.localScale);
        Assert.DoesNotContain("engine_loop_low", Engine.Sounds);

        // A tap alone loads the item; the dispenser still has two children afterwards, so a
        // replacement item has been dispensed.
        Assert.True(UICamera.Tap(food));
        Engine.Frame(2);
        Assert.Equal(2, m_Dispenser.transform.childCount);
        Engine.Run(2.5f);
        Assert.Equal(1, Loaded());
        // Single requires exactly one of the three bays to hold a current food after one tapped
        // item.
        var bay = new[] { "Left", "Center", "Right" }.Select(Bay).Single(b => b.GetComponent<LoadingFoodsEvent>()._CurrentFood != null);
        Assert.True(bay.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[3].activeSelf);
        Assert.False(food.activeSelf);
        Assert.Equal(Vector3.one, m_Finish._Button.transform.localScale);

        // Pressing a loaded bay takes the item back out of the data and spawns a copy under
        // NewInstFoods, which stays in Drag until the release switches it to Throw.
        Assert.True(UICamera.Press(bay));
        Assert.Equal(0, Loaded());
        Assert.False(bay.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[3].activeSelf);
        var copy = GameObject.Find("NewInstFoods").GetComponentsInChildren<FoodEvent>().Last();
        Assert.Equal(FoodEvent.FoodState.Drag, copy._State);
        UICamera.Release(bay);
        Assert.Equal(FoodEvent.FoodState.Throw, copy._State);
        Engine.Run(0.6f);
        // With the lanes empty again, the finish button shrinks back to zero.
        Assert.Equal(Vector3.zero, m_Finish._Button.transform.localScale);

        // Releasing at x = 2.2 lands the item in the right lane.
        DropOnTruck(Dispensed(), 2.2f);
        Engine.Run(2.5f);
        Assert.Equal(new[] { "Donuts" }, App.MgrData._TruckLoadingDataRight);
        UICamera.Press(m_Finish._Button);
        // The second press returns false, so the finish button ignores further presses while the
        // scene change is under way.
        Assert.False(UICamera.Press(m_Finish._Button));
        Engine.Run(1.5f);
        Assert.Equal(new[] { "foodfactory" }, Engine.Scenes);
        Assert.Contains("[analytics] End_FoodLoadUp", Engine.Logs);
    }

    [Fact]
    public void ADropPicksTheBayWhoseBandHoldsItAndKeepsTheLastOutsideThem()
    {
        BuildLoading(Cargo.Food, "Lollipop", LoadFoodFinish.FactoryType.FoodFactory);
        // R_Point is moved to x = 5 so that the picks below fall into clear bands.
        GameObject.Find("R_Point").transform.position = new Vector3(5, 0, 0);
        var food = Dispensed().GetComponent<FoodEvent>();
        var probe = new GameObject("Probe").transform;
        // Pick moves the probe, asks the food to choose a load point for it, and reads the chosen
        // point from the private m_Temp field.
        string Pick(float x)
        {
            probe.position = new Vector3(x, 0, 0);
            food.AutomaticSelectLoadPoint(probe);
            return Get<Transform>(food, "m_Temp").name;
        }
        // A position inside a point's band picks that point, while x = 3 lies in no band and keeps
        // the previous choice: it gives R_Point after 4.5 and C_Point after -1.
        Assert.Equal("L_Point", Pick(-2.5f));
        Assert.Equal("C_Point", Pick(0.9f));
        Assert.Equal("R_Point", Pick(4.5f));
        Assert.Equal("R_Point", Pick(3));
        Assert.Equal("C_Point", Pick(-1));
        Assert.Equal("C_Point", Pick(3));
    }

    [Fact]
    public void PressingABayWithTwoItemsShowsTheOneBelowAndOnlyOnceIn_HalfASecond()
    {
        BuildLoading(Cargo.Food, "Hamburg", LoadFoodFinish.FactoryType.FoodFactory);
        // Each round waits 0.6 s so the dispenser has a new item ready, then drops it at x = -2.2
        // into the left lane.
        for (int i = 0; i < 2; i++)
        {
            Engine.Run(0.6f);
            DropOnTruck(Dispensed(), -2.2f);
            Engine.Run(2.5f);
        }
        Assert.Equal(new[] { "Hamburg", "Hamburg" }, App.MgrData._TruckLoadingDataLeft);
        var bay = Bay("Left").GetComponent<LoadingFoodsEvent>();
        UICamera.Press(bay.gameObject);
        UICamera.Release(bay.gameObject);
        // The second press follows the release at once, so the lane list loses only one of its two
        // entries.
        UICamera.Press(bay.gameObject);
        Assert.Single(App.MgrData._TruckLoadingDataLeft);
        Assert.True(bay._CurrentFood.activeSelf);
        // The item left in the bay is expected to be shown at the bay's _Down position.
        Assert.Equal(bay._Down, bay._CurrentFood.transform.localPosition);
    }

    /// <summary>Two items thrown onto a full bay within its drop time: only the top one stays shown,
    /// and the ones below it get their physics back.</summary>
    [Theory]
    [InlineData(Cargo.Food, "Donuts", "Cake", "Cookies")]
    [InlineData(Cargo.Fruit, "Banana", "Apple", "Grapes")]
    [InlineData(Cargo.Toy, "Bicycle", "Helmet", "Target")]
    public void TwoItemsThrownQuicklyOntoAFullBayLeaveOnlyTheTopOneShown(Cargo cargo, string first, string second, string third)
    {
        // The factory type does not matter here because the finish button is never pressed.
        BuildLoading(cargo, first, LoadFoodFinish.FactoryType.FoodFactory);
        foreach (var name in new[] { first, second, third })
        {
            Engine.Run(0.6f);
            var item = Dispensed();
            // All three items come from one prefab, so the tag is what tells them apart; the lane
            // list is then expected to hold the three names in drop order.
            item.tag = name;
            DropOnTruck(item, -2.2f);
            // Only the first item gets the full wait, so the second and third land 0.6 s apart on
            // a bay that already holds an item.
            if (name == first) Engine.Run(2.5f);
        }
        Engine.Run(2.5f);
        Assert.Equal(new[] { first, second, third }, App.MgrData._TruckLoadingDataLeft);
        var bay = Bay("Left");
        var shown = cargo == Cargo.Food ? bay.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs
            : cargo == Cargo.Fruit ? bay.GetComponent<LoadingFruitEvent>()._FruitsPrefabs : bay.GetComponent<LoadingToyEvent>()._ToysPrefabs;
        // Only the object named after the third item is expected to stay active among the bay's
        // shown items.
        Assert.Equal(new[] { third }, shown.Where(p => p.activeSelf).Select(p => p.name));
        // Every shown item other than the top one is expected to be non-kinematic and to have its
        // wheel joint enabled again.
        Assert.All(shown.Where(p => p.name != third), p => Assert.False(p.GetComponent<Rigidbody2D>().isKinematic));
        Assert.All(shown.Where(p => p.name != third), p => Assert.True(p.GetComponent<WheelJoint2D>().enabled));
    }

    [Theory]
    [InlineData(Cargo.Fruit, "Banana", LoadFoodFinish.FactoryType.FruitFactory, "fruitfactory", 1)]
    [InlineData(Cargo.Toy, "Bicycle", LoadFoodFinish.FactoryType.ToyFactory, "toyfactory", 5)]
    public void FruitAndToysLoadTheSameWayAndLeadToTheirFactory(Cargo cargo, string item, LoadFoodFinish.FactoryType factory, string scene, int index)
    {
        BuildLoading(cargo, item, factory);
        Engine.Run(0.6f);
        DropOnTruck(Dispensed(), 0.2f);
        Engine.Run(2.5f);
        Assert.Equal(new[] { item }, App.MgrData._TruckLoadingDataCenter);
        var bay = Bay("Center");
        var shown = cargo == Cargo.Fruit ? bay.GetComponent<LoadingFruitEvent>()._FruitsPrefabs : bay.GetComponent<LoadingToyEvent>()._ToysPrefabs;
        // The index of the shown object differs by cargo: 1 for Banana and 5 for Bicycle.
        Assert.True(shown[index].activeSelf);

        UICamera.Press(bay);
        Assert.Equal(0, Loaded());
        // The taken-out copy is the clone of the item that is not parented under the dispenser.
        var copy = Object.FindObjectsOfType<GameObject>().Single(g => g.name == item + "(Clone)" && g.transform.parent != m_Dispenser.transform);
        Engine.SetMouse(new Vector3(640, 360, 0));
        // With the camera at z = -10, a screen depth of 10 maps the screen centre onto the z = 0
        // plane, where the items move.
        var finger = Camera.main.ScreenToWorldPoint(new Vector3(640, 360, 10));
        Engine.Run(0.5f);
        // Over four successive frames the copy must stay within 0.01 units of the finger point,
        // which shows the dragged copy follows the pointer.
        for (int i = 0; i < 4; i++, Engine.Frame())
            Assert.True(Vector3.Distance(finger, copy.transform.position) < 0.01f, copy.transform.position + " is off the finger " + finger);
        UICamera.Release(bay);
        Engine.Run(0.6f);
        DropOnTruck(Dispensed(), 0.2f);
        Engine.Run(2.5f);
        UICamera.Press(m_Finish._Button);
        Engine.Run(1.5f);
        Assert.Equal(new[] { scene }, Engine.Scenes);
    }
}
