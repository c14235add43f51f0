/*
 * Checks the purchase lock across export types: LockState shows a lock and dims its sprite on
 * locked builds, MS_Load offers an UnlockView after three seconds, and MgrUnlock answers
 * CheckUnlock and payment callbacks. Each test sets App.MgrConfig._ExportType and
 * App.MgrData._Unlock before building objects, so the first frame already reads them. Free store
 * builds and ApplePay stay locked until bought, while paid store builds are never locked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LockTests : GameTest
{
    LockState BuildLock()
    {
        // The SpriteRenderer is there because a locked part is expected to have its colour dimmed
        // to a red value of 0.5.
        var part = Obj("Part", null, typeof(SpriteRenderer));
        var state = part.AddComponent<LockState>();
        state._Lock = Obj("Lock", part);
        // The lock starts inactive, so its later activeSelf reflects only what LockState decided.
        state._Lock.SetActive(false);
        return state;
    }

    [Theory]
    [InlineData(ExportType.GoogleFree, false, true)]
    [InlineData(ExportType.AmazonFree, false, true)]
    [InlineData(ExportType.HuaWeiFree, false, true)]
    [InlineData(ExportType.ApplePay, false, true)]
    [InlineData(ExportType.GoogleFree, true, false)]
    [InlineData(ExportType.GooglePaid, false, false)]
    [InlineData(ExportType.AmazonPaid, false, false)]
    [InlineData(ExportType.HuaWeiPaid, false, false)]
    public void FreeBuildsShowLocksUntilBoughtPaidBuildsNever(ExportType type, bool bought, bool locked)
    {
        App.MgrConfig._ExportType = type;
        App.MgrData._Unlock = bought;
        var state = BuildLock();
        Engine.Frame();
        Assert.Equal(locked, state._Lock.activeSelf);
        Assert.Equal(locked ? 0.5f : 1f, state.GetComponent<SpriteRenderer>().color.r);
    }

    [Theory]
    [InlineData(ExportType.GoogleFree, false, true)]
    [InlineData(ExportType.ApplePay, false, true)]
    [InlineData(ExportType.GoogleFree, true, false)]
    [InlineData(ExportType.GooglePaid, false, false)]
    public void LoadSceneOffersTheUnlockViewAfterThreeSeconds(ExportType type, bool bought, bool offered)
    {
        App.MgrConfig._ExportType = type;
        App.MgrData._Unlock = bought;
        Add<MS_Load>("MgrScene");
        // Waiting 2.9 s and then 0.2 s more brackets the three-second mark: no view before it, and
        // a view after it only when offered.
        Engine.Run(2.9f);
        Assert.Null(Object.FindObjectOfType<UnlockView>());
        Engine.Run(0.2f);
        Assert.Equal(offered, Object.FindObjectOfType<UnlockView>() != null);
    }

    [Fact]
    public void UnpaidBillingKeepsTheLockAndClosingReturnsToTheTitle()
    {
        Add<MS_Load>("MgrScene");
        var state = BuildLock();
        Engine.Run(3.1f);
        var view = Object.FindObjectOfType<UnlockView>();
        Assert.Equal(UnlockView.CloseMode.ReturnTitle, view._CloseMode);
        // Buy and Restore are tapped, but no purchase completes, so the flag stays false, the lock
        // stays shown and the view stays open.
        UICamera.Tap(view._Buy);
        UICamera.Tap(view._Restore);
        Engine.Run(3.1f);
        Assert.False(App.MgrData._Unlock);
        Assert.True(state._Lock.activeSelf);
        Assert.True(view);

        UICamera.Tap(view._Close);
        Engine.Run(0.5f);
        Assert.Equal(new[] { "title" }, Engine.Scenes);
        // Closing in ReturnTitle mode loads the title scene, and finger gestures are expected to
        // be enabled again.
        Assert.True(FingerGestures.Instance.enabled);
    }

    [Fact]
    public void RestoreUnlocksAfterAReinstallAndSceneLoadsKeepItUnlocked()
    {
        Engine.RegisterScene("level", () =>
        {
            Add<MgrScene>("MgrScene");
            BuildLock();
        });
        SceneManager.LoadScene("level");
        Engine.Frame(2);
        // Simulates a completed Google purchase of the configured product ID, which sets the
        // unlock flag.
        Prime31.GoogleIAB.CompletePurchaseForTest(App.MgrConfig._GooglePlayID);
        Assert.True(App.MgrData._Unlock);
        // Deleting the Unlock PlayerPrefs key stands for a reinstall; after the reload, the lock
        // is expected to be shown again.
        PlayerPrefs.DeleteKey("Unlock");
        SceneManager.LoadScene("level");
        Engine.Frame(2);
        var state = Object.FindObjectOfType<LockState>();
        Assert.True(state._Lock.activeSelf);

        App.MgrPrefab.CreateUnlockView(null, UnlockView.CloseMode.CloseView, null);
        Engine.Frame();
        // A Restore tap in CloseView mode is expected to unlock, hide the lock, close the view and
        // log Restore_Successful.
        UICamera.Tap(Object.FindObjectOfType<UnlockView>()._Restore);
        Engine.Frame();
        Assert.True(App.MgrData._Unlock);
        Assert.False(state._Lock.activeSelf);
        Assert.Null(Object.FindObjectOfType<UnlockView>());
        Assert.Contains("[analytics] Restore_Successful", Engine.Logs);

        // A further scene load has to keep the restored unlock.
        SceneManager.LoadScene("level");
        Engine.Frame(2);
        Assert.False(Object.FindObjectOfType<LockState>()._Lock.activeSelf);
    }

    [Fact]
    public void OtherStoresUnlockThroughTheirPaymentAnswer()
    {
        App.MgrConfig._ExportType = ExportType.AmazonFree;
        Add<MgrScene>("MgrScene");
        var state = BuildLock();
        Engine.Frame();
        string paid = null;
        App.MgrPrefab.CreateUnlockView(id => paid = id, UnlockView.CloseMode.CloseView, null);
        // A "false" answer leaves the callback unfired, while "true" passes that same string to
        // the callback and unlocks.
        App.MgrUnlock.PaySuccess("false");
        Assert.Null(paid);
        App.MgrUnlock.PaySuccess("true");
        Assert.Equal("true", paid);
        Assert.True(App.MgrData._Unlock);
        Assert.False(state._Lock.activeSelf);
    }

    [Theory]
    [InlineData(ExportType.GoogleFree, false, false)]
    [InlineData(ExportType.GoogleFree, true, true)]
    [InlineData(ExportType.AmazonFree, true, false)]
    [InlineData(ExportType.GooglePaid, false, true)]
    public void CheckUnlockAnswersByExportType(ExportType type, bool bought, bool unlocked)
    {
        App.MgrConfig._ExportType = type;
        App.MgrData._Unlock = bought;
        Assert.Equal(unlocked, App.MgrUnlock.CheckUnlock());
    }

    [Fact]
    public void CheckUnlockWithHandlersOpensTheViewOnlyWhenLocked()
    {
        bool cancelled = false;
        // With the game still locked, CheckUnlock returns false, opens the view in CloseView mode,
        // and the cancel handler runs when Close is tapped.
        Assert.False(App.MgrUnlock.CheckUnlock(null, () => cancelled = true));
        var view = Object.FindObjectOfType<UnlockView>();
        Assert.Equal(UnlockView.CloseMode.CloseView, view._CloseMode);
        Engine.Frame();
        UICamera.Tap(view._Close);
        Assert.True(cancelled);
        App.MgrData._Unlock = true;
        // Once unlocked, CheckUnlock returns true right away.
        Assert.True(App.MgrUnlock.CheckUnlock(null));
    }

    [Fact]
    public void CarUnlocksAreKeptPerKind()
    {
        var cars = new CarUnLock();
        // The indexer keeps one flag per index: setting index 2 leaves index 3 false, and clearing
        // 2 turns it back to false.
        cars[2] = true;
        Assert.True(cars[2]);
        Assert.False(cars[3]);
        cars[2] = false;
        Assert.False(cars[2]);
    }
}
