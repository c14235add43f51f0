/*
 * Covers the end of a level. The finish trigger and its stop trigger take the truck out of the
 * player's hands and bring it to rest. The success view then appears and rates the stars
 * collected, and the game returns to the title scene. SuccessPrefab builds the view by hand with
 * an Animator, a star prefab and three star slots.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FinishTests : GameTest
{
    static GameObject SuccessPrefab()
    {
        var view = Engine.Prefab("Successful");
        view.AddComponent<Animator>();
        var stars = view.AddComponent<SuccessfulStarEvent>();
        var star = Engine.Prefab("Star");
        star.AddComponent<Animator>();
        stars._Star = star;
        stars._StarPos = Enumerable.Range(0, 3).Select(i => Obj("StarPos" + i, view).transform).ToArray();
        return view;
    }

    [Fact]
    public void EnteringTheFinishTakesControlBrakesShowsSuccessAndReturnsToTitle()
    {
        var truck = TruckBuilder.Level();
        var finish = Obj("Finish", null, typeof(BoxCollider2D)).AddComponent<GameOver>();
        finish._Stop = Obj("Stop", null, typeof(BoxCollider2D));
        finish._Successful = SuccessPrefab();
        finish._LevelName = "level1";
        Camera.main.transform.position = new Vector3(40, 3, -20);
        Engine.Run(1);

        // Wheel(1) entering the finish takes system control and keeps driving forward; with the UI
        // camera disabled, the touch below changes nothing.
        Engine.TriggerEnter(finish.gameObject, truck.Wheel(1));
        Assert.Equal(Truck.ControllerState.SystemController, truck._ControllerState);
        Assert.Equal(Truck.TruckState.Forward, truck._TruckState);
        Assert.False(Camera.main.GetComponent<UICamera>().enabled);
        FingerGestures.Down(new Vector2(100, 100));
        Assert.Equal(Truck.TruckState.Forward, truck._TruckState);

        // The stop trigger applies the hand brake, freezes the driver animation and switches
        // itself off.
        Engine.TriggerEnter(finish._Stop, truck.Wheel(1));
        Assert.Equal(Truck.TruckState.Brakehand, truck._TruckState);
        Assert.False(truck._PlayerAnimator.enabled);
        Assert.False(finish._Stop.activeSelf);
        Engine.Run(2.1f);
        Assert.Contains("engine_stop", Engine.Sounds);
        Assert.Contains("end_cheers", Engine.Sounds);
        var view = finish.GetComponentInChildren<SuccessfulStarEvent>();
        // The success view is placed at the camera's x and y with z 0.
        Assert.Equal(new Vector3(40, 3, 0), view.transform.position);
        Engine.Run(5.9f);
        // Counting from the stop, level1 analytics is logged once by 8 seconds, and title loads
        // only by 8.5.
        Assert.Equal(new[] { "[analytics] level1" }, Engine.Logs.Where(l => l.Contains("level1")));
        Assert.Empty(Engine.Scenes);
        Engine.Run(0.5f);
        Assert.Equal(new[] { "title" }, Engine.Scenes);
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(10, 1)]
    [InlineData(11, 2)]
    [InlineData(20, 2)]
    [InlineData(21, 3)]
    public void TheSuccessViewShowsOneToThreeStarsFromTheStarsCollected(int collected, int shown)
    {
        // Up to 10 stars shows one, 11 to 20 shows two and 21 shows three, with coin_magic played
        // once per star shown.
        App.MgrData._StarCount = collected;
        var view = Object.Instantiate(SuccessPrefab()).GetComponent<SuccessfulStarEvent>();
        Engine.Frame();
        view.SendMessage("StartPlay");
        Assert.True(view.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Successful"));
        view.SendMessage("IE_InitStar");
        Engine.Run(2.5f);
        Assert.Equal(shown, view._StarPos.Count(p => p.childCount == 1));
        Assert.Equal(shown, Engine.Sounds.Count(s => s == "coin_magic"));
        view.HeHeng();
        Assert.Contains("heheng_2", Engine.Sounds);
    }
}
