using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Each test starts from a reset engine with the example's scene builders registered and the
/// scripts' static state as at launch, and ends with no script exception logged.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string s_AdUrlRoot = AdView.AdUrlRoot;

    protected GameTest()
    {
        Engine.Reset();
        Scenes.Register();
        InstallationEvent._isInstance = false;
        InstallationEvent._isStartRecognition = false;
        InstallationEvent._Dis = 0;
        IsDrag.IsDraging = false;
        AdView.AdUrlRoot = s_AdUrlRoot;
        AdView.Message = null;
        AdView.RandomList = null;
        AdView._MaxNum = 0;
    }

    public virtual void Dispose()
    {
        Xunit.Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    protected static GameObject Obj(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    protected static T Add<T>(string name, GameObject parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    /// <summary>Sets a serialized field as a scene file would, private ones included.</summary>
    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    protected static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>Types a number into the open parents' gate, as a reader taps its digits.</summary>
    protected static void EnterGate(string number)
    {
        var gate = Object.FindObjectOfType<NumLockView>();
        foreach (char c in number) UICamera.Tap(gate._Digits[c - '0']);
    }

    protected static string WrongNumber(string number) => ((int.Parse(number) + 1) % 1000).ToString("000");

    protected static Collider2D Wheel(string name) => Add<CircleCollider2D>(name);
}
