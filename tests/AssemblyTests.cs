/*
 * Tests for the truck assembly screen. Parts are dragged from groups on a moving conveyor onto
 * slots on the truck body, and each drop is recorded in App.MgrData._TrackInfo. The body, wheels,
 * lights and exhaust go in in that order, and then the level-select scene loads. BuildAssembly
 * lays out the conveyor with its four part groups 12 units apart, the truck body with its four
 * slots and hint cursors, and the scene manager whose _LockRoot is the conveyor. Drop stands in
 * for a finger, and paid parts are tested both locked behind the unlock view and in a paid export
 * where no purchase is needed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AssemblyTests : GameTest
{
    MenusToolsChange m_Menu;
    InstallationEvent m_BodySlot, m_WheelSlot, m_LightSlot, m_ExhaustSlot;
    CursorShowAndHide m_Cursor;
    GameObject m_Conveyor;

    /// <summary>
    /// Every part starts at local (1, 1, 0), the home position a rejected or cancelled part is
    /// expected to return to.
    /// </summary>
    MenusDragStateEvent Part(string name, GameObject group, string tag, MenusDragStateEvent.MenusType type,
        System.Type collider, MenusDragStateEvent.PayState pay = MenusDragStateEvent.PayState.Free)
    {
        var go = Obj(name, group, typeof(SpriteRenderer), collider);
        go.tag = tag;
        go.transform.localPosition = new Vector3(1, 1, 0);
        var part = go.AddComponent<MenusDragStateEvent>();
        part.type = type;
        part._PayState = pay;
        return part;
    }

    /// <summary>
    /// Slots sit in a row at y -2 in world space, and each one's _TrackBody is the truck body it
    /// belongs to.
    /// </summary>
    InstallationEvent Slot(string name, GameObject body, InstallationEvent.TrackType type, float x)
    {
        var slot = Obj(name, body, typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(Animator)).AddComponent<InstallationEvent>();
        slot.transform.position = new Vector3(x, -2, 0);
        slot._Type = type;
        slot._TrackBody = body;
        return slot;
    }

    /// <summary>
    /// Groups are children of the conveyor, placed at local x 10, 22, 34 and 46, the 12-unit gap
    /// the background test relies on.
    /// </summary>
    GameObject Group(string name, float x)
    {
        var g = Obj(name, m_Conveyor, typeof(BoxCollider2D));
        g.transform.localPosition = new Vector3(x, 0, 0);
        return g;
    }

    /// <summary>
    /// conveyorX moves the whole conveyor, so the world positions of the groups and the background
    /// shift with it.
    /// </summary>
    void BuildAssembly(float conveyorX = 0)
    {
        Scenes.Camera();
        m_Conveyor = Obj("Conveyor");
        m_Conveyor.transform.position = new Vector3(conveyorX, 0, 0);
        Add<MS_Assembly>("MgrScene")._LockRoot = m_Conveyor;
        m_Menu = m_Conveyor.AddComponent<MenusToolsChange>();
        m_Menu.G_TrackBody = Group("Bodies", 10);
        m_Menu.G_TrackWheels = Group("Wheels", 22);
        m_Menu.G_TrackLights = Group("Lights", 34);
        m_Menu.G_TrackExhaust = Group("Exhausts", 46);
        m_Menu.G_ConveyorBG = Obj("ConveyorBG", m_Conveyor);
        m_Menu.G_ConveyorBG.transform.localPosition = new Vector3(10, 0, 0);

        var body = Obj("TruckBody");
        m_Cursor = body.AddComponent<CursorShowAndHide>();
        m_Cursor.G_Light = Obj("LightPlace", body);
        Obj("Spark", m_Cursor.G_Light, typeof(Animator));
        m_Cursor.G_Exhaust = Obj("ExhaustPlace", body);
        Obj("Spark", m_Cursor.G_Exhaust, typeof(Animator));
        m_Cursor._Cursors = new[] { Obj("WheelHint", body), Obj("LightHint", body), Obj("ExhaustHint", body) };
        // Only the wheel hint starts visible; the main test expects the hints to advance one at a
        // time as parts go in.
        m_Cursor._Cursors[1].SetActive(false);
        m_Cursor._Cursors[2].SetActive(false);
        m_BodySlot = Slot("BodySlot", body, InstallationEvent.TrackType.CarBodys, -3);
        // Six body prefabs, Truck1 to Truck6; installing "车身1" is expected to spawn Truck1(Clone).
        m_BodySlot._Bodys = Enumerable.Range(1, 6).Select(i => Engine.Prefab("Truck" + i)).ToArray();
        m_WheelSlot = Slot("WheelSlot", body, InstallationEvent.TrackType.Wheels, -1);
        m_LightSlot = Slot("LightSlot", body, InstallationEvent.TrackType.Lights, 1);
        m_ExhaustSlot = Slot("ExhaustSlot", body, InstallationEvent.TrackType.Exhausts, 3);
    }

    /// <summary>
    /// Body parts use a polygon collider, which the drop-back test checks is enabled again after a
    /// failed drop.
    /// </summary>
    MenusDragStateEvent BodyPart(MenusDragStateEvent.PayState pay = MenusDragStateEvent.PayState.Free) =>
        Part("车身1", m_Menu.G_TrackBody, "Track_Body", MenusDragStateEvent.MenusType.CarBody, typeof(PolygonCollider2D), pay);

    /// <summary>
    /// A paid body part whose _Lock child is expected to show while the game is not unlocked.
    /// </summary>
    LockState LockedBodyPart()
    {
        var lockState = BodyPart(MenusDragStateEvent.PayState.Pay).gameObject.AddComponent<LockState>();
        lockState._Lock = Obj("Lock", lockState.gameObject);
        return lockState;
    }

    /// <summary>Presses a part, drags it to a point over the slot and lets go.</summary>
    static void Drop(MenusDragStateEvent part, InstallationEvent slot, Vector3 at)
    {
        // The press must hit the part, and a held part is drawn at sorting order 100, above the
        // rest.
        Assert.True(UICamera.Press(part.gameObject));
        Assert.Equal(100, part.GetComponent<SpriteRenderer>().sortingOrder);
        part.transform.position = at;
        // The slot gets a frame to see the part enter before the part is released.
        Engine.TriggerEnter(slot.gameObject, part.GetComponent<Collider2D>());
        Engine.Frame();
        UICamera.Release(part.gameObject);
    }

    /// <summary>
    /// 1.5 units right of the slot, inside the reach that the drop-back test steps just outside of
    /// with 2.1.
    /// </summary>
    static Vector3 Near(InstallationEvent slot) => slot.transform.position + new Vector3(1.5f, 0, 0);

    [Fact]
    public void PartsDroppedOnTheirSlotsInstallInTurnThenLevelSelectLoads()
    {
        BuildAssembly();
        var body = BodyPart();
        var wheel = Part("轮胎2", m_Menu.G_TrackWheels, "Track_Wheel", MenusDragStateEvent.MenusType.Wheels, typeof(CircleCollider2D));
        var light = Part("灯3", m_Menu.G_TrackLights, "Track_Light", MenusDragStateEvent.MenusType.Light, typeof(BoxCollider2D));
        var exhaust = Part("排气管2", m_Menu.G_TrackExhaust, "Track_Exhaust", MenusDragStateEvent.MenusType.Exhaust, typeof(PolygonCollider2D));
        // 2.1 seconds lets the menu slide in until the body group sits at the conveyor's origin.
        Engine.Run(2.1f);
        Assert.Equal(Vector3.zero, m_Menu.G_TrackBody.transform.localPosition);

        Drop(body, m_BodySlot, Near(m_BodySlot));
        // Each install gets 0.6 seconds to settle, and each next drop waits 3.6 seconds for the
        // conveyor to bring the next group in.
        Engine.Run(0.6f);
        Assert.Equal("车身1", App.MgrData._TrackInfo.Track_Body);
        // Once installed, the body slot hides, the chosen truck prefab appears and the menu moves
        // on to wheels.
        Assert.False(m_BodySlot.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Truck1(Clone)"));
        Assert.Equal(MenusToolsChange.Tool.TrackWheels, m_Menu.tools);

        Engine.Run(3.6f);
        Drop(wheel, m_WheelSlot, Near(m_WheelSlot));
        Engine.Run(0.6f);
        Assert.Equal("轮胎2", App.MgrData._TrackInfo.Track_Wheel);
        Assert.Equal(new[] { false, true, false }, m_Cursor._Cursors.Select(c => c.activeSelf));

        Engine.Run(3.6f);
        // The spark's height is read before the light goes in, since it is expected to rise by
        // 0.2.
        float sparkY = m_Cursor.G_Light.transform.GetChild(0).localPosition.y;
        Drop(light, m_LightSlot, Near(m_LightSlot));
        Engine.Run(0.6f);
        Assert.Equal("灯3", App.MgrData._TrackInfo.Track_Light);
        // Part 灯3 is expected to play state Light03 and the sound top_horn3.
        Assert.True(m_LightSlot.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Light03"));
        Assert.Contains("top_horn3", Engine.Sounds);
        Assert.Equal(sparkY + 0.2f, m_Cursor.G_Light.transform.GetChild(0).localPosition.y, 4);
        Assert.True(m_Cursor.G_Light.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Light_Spart"));

        Engine.Run(3.6f);
        Drop(exhaust, m_ExhaustSlot, Near(m_ExhaustSlot));
        Engine.Run(0.6f);
        Assert.Equal("排气管2", App.MgrData._TrackInfo.Track_Exhaust);
        // After the exhaust the tool becomes Eixt and every hint hides; the alert sound and the
        // scene change follow within 5.5 seconds.
        Assert.Equal(MenusToolsChange.Tool.Eixt, m_Menu.tools);
        Assert.All(m_Cursor._Cursors, c => Assert.False(c.activeSelf));
        Engine.Run(5.5f);
        Assert.Contains("truck-complete-alert", Engine.Sounds);
        Assert.Equal(new[] { "selectlevels" }, Engine.Scenes);
    }

    [Fact]
    public void APartDroppedTwoUnitsOrMoreAwayGoesBack()
    {
        BuildAssembly();
        var body = BodyPart();
        Engine.Run(2.1f);
        // 2.1 units away is past the two-unit limit, so the part goes home, returns to state
        // Defult and gets its collider back.
        Drop(body, m_BodySlot, m_BodySlot.transform.position + new Vector3(2.1f, 0, 0));
        Engine.Run(0.6f);
        Assert.Null(App.MgrData._TrackInfo.Track_Body);
        Assert.Equal(new Vector3(1, 1, 0), body.transform.localPosition);
        Assert.Equal(MenusDragStateEvent.State.Defult, body.state);
        Assert.True(body.GetComponent<PolygonCollider2D>().enabled);
    }

    [Fact]
    public void ALockedPaidPartAsksToUnlockAndInstallsOnlyAfterAPurchase()
    {
        BuildAssembly();
        var lockState = LockedBodyPart();
        var body = lockState.GetComponent<MenusDragStateEvent>();
        Engine.Run(2.1f);
        Assert.True(lockState._Lock.activeSelf);

        // Dropping a locked part opens UnlockView and switches off FingerGestures; buying then
        // waits on the store, so 3.1 seconds later nothing has changed.
        Drop(body, m_BodySlot, Near(m_BodySlot));
        Engine.Run(0.6f);
        var view = Object.FindObjectOfType<UnlockView>();
        Assert.NotNull(view);
        Assert.False(FingerGestures.Instance.enabled);
        UICamera.Tap(view._Buy);
        Engine.Run(3.1f);
        Assert.Null(App.MgrData._TrackInfo.Track_Body);
        Assert.True(view);
        Assert.True(lockState._Lock.activeSelf);

        // Completing the purchase for the configured product id unlocks the game, hides the lock,
        // turns the part white, finishes the waiting install and gives gestures back.
        Prime31.GoogleIAB.CompletePurchaseForTest(App.MgrConfig._GooglePlayID);
        Engine.Run(0.6f);
        Assert.False(view);
        Assert.True(App.MgrData._Unlock);
        Assert.False(lockState._Lock.activeSelf);
        Assert.Equal(Color.white, body.GetComponent<SpriteRenderer>().color);
        Assert.Equal("车身1", App.MgrData._TrackInfo.Track_Body);
        Assert.True(FingerGestures.Instance.enabled);
    }

    [Fact]
    public void ClosingTheUnlockViewSendsThePartBack()
    {
        BuildAssembly();
        // A Pay part with no LockState is enough to bring up the unlock view in the default
        // export.
        var body = BodyPart(MenusDragStateEvent.PayState.Pay);
        Engine.Run(2.1f);
        Drop(body, m_BodySlot, Near(m_BodySlot));
        Engine.Frame();
        // Closing the view without buying sends the part home and records nothing.
        UICamera.Tap(Object.FindObjectOfType<UnlockView>()._Close);
        Engine.Run(0.6f);
        Assert.Null(Object.FindObjectOfType<UnlockView>());
        Assert.Equal(new Vector3(1, 1, 0), body.transform.localPosition);
        Assert.Null(App.MgrData._TrackInfo.Track_Body);
    }

    [Fact]
    public void PaidBuildsInstallPaidPartsWithoutLocks()
    {
        // Set before building, so the lock is hidden from the start in this paid export.
        App.MgrConfig._ExportType = ExportType.GooglePaid;
        BuildAssembly();
        var lockState = LockedBodyPart();
        var body = lockState.GetComponent<MenusDragStateEvent>();
        Engine.Run(2.1f);
        Assert.False(lockState._Lock.activeSelf);
        Drop(body, m_BodySlot, Near(m_BodySlot));
        Engine.Run(0.6f);
        Assert.Null(Object.FindObjectOfType<UnlockView>());
        Assert.Equal("车身1", App.MgrData._TrackInfo.Track_Body);
    }

    [Fact]
    public void ConveyorBackgroundMovesWithEachPartWhenTheMenuIsAwayFromTheOrigin()
    {
        // The conveyor stands at x 5, so the menu is away from the origin.
        BuildAssembly(5);
        Engine.Run(2.1f);
        var groups = new[] { m_Menu.G_TrackBody, m_Menu.G_TrackWheels, m_Menu.G_TrackLights, m_Menu.G_TrackExhaust };
        for (int i = 1; i < 4; i++)
        {
            // The incoming part starts one gap (12) right of the outgoing one; the background moves
            // left, relative to the menu, by the incoming part's offset from the menu.
            float incomingLocal = groups[i - 1].transform.position.x + 12 - 5;
            // For example, with the outgoing group at world x 5, incomingLocal = 5 + 12 - 5 = 12,
            // and the background is expected to end 12 units left of where it stood.
            float expected = m_Menu.G_ConveyorBG.transform.position.x - incomingLocal;
            // Setting tools and isMove by hand starts one conveyor move, and 3.6 seconds lets it
            // finish.
            m_Menu.tools = (MenusToolsChange.Tool)i;
            m_Menu.isMove = true;
            Engine.Run(3.6f);
            Assert.Equal(expected, m_Menu.G_ConveyorBG.transform.position.x, 3);
        }
    }

    [Fact]
    public void DraggedMenuSpringsBackInsideItsMarkers()
    {
        // The markers at -5 and 10 bound the drag: a 100-pixel drag takes the menu to 1.6, a
        // second drag moves it no further, and on release it springs back to x 0 within 0.6
        // seconds.
        var menu = Add<DragMenus>("Menu");
        menu.gameObject.AddComponent<BoxCollider2D>();
        menu.G_Left = Obj("Left");
        menu.G_Left.transform.position = new Vector3(-5, 0, 0);
        menu.G_Right = Obj("Right");
        menu.G_Right.transform.position = new Vector3(10, 0, 0);
        Scenes.Camera();
        Engine.Frame();
        UICamera.Press(menu.gameObject);
        UICamera.Drag(menu.gameObject, new Vector2(100, 0));
        Assert.Equal(1.6f, menu.transform.position.x, 4);
        UICamera.Drag(menu.gameObject, new Vector2(100, 0));
        Assert.Equal(1.6f, menu.transform.position.x, 4);
        UICamera.Release(menu.gameObject);
        Engine.Run(0.6f);
        Assert.Equal(0, menu.transform.position.x);
    }
}
