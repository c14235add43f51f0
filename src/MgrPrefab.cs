using System;
using UnityEngine;

/// <summary>
/// Makes sprites and the game's pop-up views. The views are built here from plain objects: a root
/// with its own UI camera and a button object for each choice.
/// </summary>
public class MgrPrefab
{
    public void CreateSprite(string name, Action<Sprite> callback, PrefabFrom from)
    {
        callback(App.MgrResource.Load(name, ResourceRoot.SpriteRoot) as Sprite);
    }

    /// <summary>
    /// Opens the purchase view; success and cancel are handed to App.MgrUnlock, which calls them.
    /// </summary>
    public UnlockView CreateUnlockView(Action<string> success, UnlockView.CloseMode closeMode, Action cancel)
    {
        App.MgrUnlock._SuccessfulHandle = success;
        App.MgrUnlock._CancelHandle = cancel;
        UnlockView view = new GameObject("UnlockView", typeof(UICamera)).AddComponent<UnlockView>();
        view._CloseMode = closeMode;
        view._Buy = CreateButton(view.gameObject, "Buy");
        view._Restore = CreateButton(view.gameObject, "Restore");
        view._Close = CreateButton(view.gameObject, "Close");
        return view;
    }

    /// <summary>
    /// Opens the parents' number gate; action runs once the shown number is entered.
    /// </summary>
    public NumLockView CreateNumLockView(Action action)
    {
        NumLockView view = new GameObject("NumLockView", typeof(UICamera)).AddComponent<NumLockView>();
        view._Action = action;
        view._Number = string.Empty;
        for (int i = 0; i < 3; i++)
        {
            view._Number += UnityEngine.Random.Range(0, 10);
        }
        view._Digits = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            view._Digits[i] = CreateButton(view.gameObject, i.ToString());
        }
        view._Close = CreateButton(view.gameObject, "Close");
        return view;
    }

    GameObject CreateButton(GameObject parent, string name)
    {
        GameObject button = new GameObject(name);
        button.transform.SetParent(parent.transform, false);
        button.AddComponent<BoxCollider2D>();
        return button;
    }
}
