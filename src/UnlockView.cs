/*
 * Wires the purchase view's three buttons when it starts: buy and restore go to App.MgrUnlock, and
 * close either returns to the title or destroys the view. Touch gestures stay off from Start until
 * close is pressed.
 */
using UnityEngine;

/// <summary>
/// The purchase view: buy, restore or close. Touch driving is off while it is open. MgrUnlock
/// closes it when a purchase or restore succeeds.
/// </summary>
public class UnlockView : MonoBehaviour
{
    public enum CloseMode
    {
        CloseView,
        ReturnTitle
    }

    /// <summary>
    /// The product the view sells.
    /// </summary>
    public static string GooglePlayID
    {
        // Read through App each time, so it follows the current MgrConfig.
        get { return App.MgrConfig._GooglePlayID; }
    }

    public CloseMode _CloseMode;
    public GameObject _Buy;
    public GameObject _Restore;
    public GameObject _Close;

    void Start()
    {
        App.MgrTool.OpenFingerGestures(false);

        UIEventListener.Get(_Buy).onClick += delegate (GameObject go)
        {
            // Buy always asks for the configured Google Play product, whatever the export type.
            App.MgrUnlock.Unlock(GooglePlayID);
        };

        UIEventListener.Get(_Restore).onClick += delegate (GameObject go)
        {
            // GoogleFree and HuaWeiFree builds have their own restore calls; every other type uses
            // the general Restore.
            switch (App.MgrConfig._ExportType)
            {
                case ExportType.GoogleFree:
                    App.MgrUnlock.GoogleRestore();
                    break;
                case ExportType.HuaWeiFree:
                    App.MgrUnlock.HWCheckRestore();
                    break;
                default:
                    App.MgrUnlock.Restore();
                    break;
            }
        };

        UIEventListener.Get(_Close).onClick += delegate (GameObject go)
        {
            App.MgrTool.OpenFingerGestures(true);
            if (_CloseMode == CloseMode.ReturnTitle)
            {
                // This path neither destroys the view nor calls the cancel handler.
                App.MgrLevel.Load("title", 0, LoadType.LoadingCacheStreamFadeAsync);
                return;
            }
            Destroy(gameObject);
            if (App.MgrUnlock._CancelHandle != null)
            {
                App.MgrUnlock._CancelHandle();
            }
        };
    }
}
