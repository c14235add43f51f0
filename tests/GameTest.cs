using System;
using UnityEngine;

/// <summary>
/// Each test starts from a reset engine with the game's scene builders registered, and ends with
/// no script exception logged.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        Xunit.Assert.Empty(Engine.Errors);
    }
}
