/*
 * Exercises the level-select button: each test builds a button with a SelectLevelsEvent, its lock
 * child and its collider list, advances the test engine, and then checks the lock's visibility,
 * the sounds played, the disabled colliders and the scene that gets loaded. BuildLevel must run
 * before the first Engine.Frame so that first frame already sees the pay state, the lock and the
 * collider list filled in.
 */
using UnityEngine;
using Xunit;

public class LevelSelectTests : GameTest
{
    SelectLevelsEvent BuildLevel(string name, SelectLevelsEvent.PayState pay, params Collider2D[] others)
    {
        Add<MgrScene>("MgrScene");
        var button = Obj(name, null, typeof(BoxCollider2D));
        var level = button.AddComponent<SelectLevelsEvent>();
        level._PayState = pay;
        level._Lock = Obj("Lock", button);
        // The array is one longer than the extra colliders so the button's own collider sits at
        // index 0 and the extras follow it; with one extra, as in the first test, it holds two
        // entries.
        level._LevelCollider2d = new Collider2D[others.Length + 1];
        level._LevelCollider2d[0] = button.GetComponent<Collider2D>();
        others.CopyTo(level._LevelCollider2d, 1);
        return level;
    }

    [Fact]
    public void APressDisablesAllLevelsShakesTheLockAndLoadsTheLevel()
    {
        Scenes.Camera();
        var other = Add<BoxCollider2D>("level2");
        var level = BuildLevel("level1", SelectLevelsEvent.PayState.Pay, other);
        Engine.Frame();
        Assert.True(level._Lock.activeSelf);
        Assert.Contains("stage_guilty_pleasure_loop", Engine.Sounds);

        Assert.True(UICamera.Press(level.gameObject));
        Assert.Contains("stage_select", Engine.Sounds);
        Assert.False(other.enabled);
        // The second press returning false shows that, once a load has started, the button ignores
        // further presses.
        Assert.False(UICamera.Press(level.gameObject));
        Engine.Run(0.07f);
        Assert.NotEqual(0, level._Lock.transform.localEulerAngles.z, 1);
        Engine.Run(0.6f);
        // Euler z comes back in the range 0 to 360, so |(|z - 180|) - 180| folds both ends to 0;
        // for example, z = 359.999 gives |179.999 - 180| = 0.001, which rounds to 0 at two
        // decimals.
        Assert.Equal(0, Mathf.Abs(Mathf.Abs(level._Lock.transform.localEulerAngles.z - 180) - 180), 2);
        Assert.Equal(new[] { "level1" }, Engine.Scenes);
    }

    [Fact]
    public void UnlockedOrFreeLevelsNeitherLockNorShake()
    {
        // With the unlock flag set, the paid level's lock is expected to be hidden, while the free
        // level's lock stays active.
        App.MgrData._Unlock = true;
        Scenes.Camera();
        var paid = BuildLevel("level3", SelectLevelsEvent.PayState.Pay);
        var free = BuildLevel("level4", SelectLevelsEvent.PayState.Free);
        Engine.Frame();
        Assert.False(paid._Lock.activeSelf);
        Assert.True(free._Lock.activeSelf);
        UICamera.Press(paid.gameObject);
        Engine.Run(0.1f);
        // The missing iTween component shows that no shake was started on the lock.
        Assert.Null(paid._Lock.GetComponent<iTween>());
    }

    [Fact]
    public void AButtonWithNoLevelListStillLoads()
    {
        Scenes.Camera();
        var level = BuildLevel("level5", SelectLevelsEvent.PayState.Free);
        // Replacing the list after BuildLevel leaves it empty, so the press has no colliders to
        // disable and only the scene load is checked.
        level._LevelCollider2d = new Collider2D[0];
        Engine.Frame();
        UICamera.Press(level.gameObject);
        Engine.Run(0.7f);
        Assert.Equal(new[] { "level5" }, Engine.Scenes);
    }
}
