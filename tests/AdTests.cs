using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
    /// <summary>
    /// Writes only two.jpg and three.jpg, the pictures of the two apps the list test expects to
    /// see; the returned file URI ends in a slash, as a folder root.
    /// </summary>
    static string PictureFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "truck-ad-test");
        Directory.CreateDirectory(Path.Combine(dir, "Texture"));
        // A JPEG header: APP0, then a baseline frame of 64 x 128 pixels.
        var jpeg = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16 }.Concat(new byte[14])
            .Concat(new byte[] { 0xFF, 0xC0, 0, 17, 8, 0, 64, 0, 128, 3 }).Concat(new byte[12]).ToArray();
        foreach (var name in new[] { "two", "three" }) File.WriteAllBytes(Path.Combine(dir, "Texture", name + ".jpg"), jpeg);
        return new System.Uri(dir + "/").AbsoluteUri;
    }

    /// <summary>
    /// Every app is random and names its store pages after itself; BigAdTexHeightEn 300 is the item
    /// height the layout assertions count with.
    /// </summary>
    static AdItemMessage Item(int id, string name) => new AdItemMessage
    {
        AppID = id, Name = name, RandomAd = true, BigAdTexNameEn = name, TitleButtonTexNameEn = name + "_button", BigAdTexHeightEn = 300,
        GoogleAdd = "https://store.example/app/" + name, AmazonAdd = "https://store.example/amazon/" + name,
    };

    /// <summary>
    /// GoogleMaxNum 2 caps the random pick; the background colour has zero alpha, which the list
    /// test expects the view to raise to full.
    /// </summary>
    static AdMessage Message(int type, params int[] googleList) => new AdMessage
    {
        Type = type, GoogleList = googleList.ToList(), GoogleMaxNum = 2, BGColor = new Color32(10, 20, 30, 0),
        ADItemMessages = new List<AdItemMessage> { Item(1, "self"), Item(2, "two"), Item(3, "three"), Item(4, "four") },
    };

    /// <summary>
    /// The item template gets a texture, a collider and an AdItem with its empty and loading
    /// markers, and the view is expected to copy it into _MoveView once for each app.
    /// </summary>
    static GameObject AdViewPrefab()
    {
        var view = Engine.Prefab("AdView");
        view.AddComponent<UIPanel>();
        view.AddComponent<FixAdView>();
        var ad = view.AddComponent<AdView>();
        ad._BG = Obj("BG", view).AddComponent<UITexture>();
        ad._Close = Obj("Close", view, typeof(BoxCollider2D));
        ad._MoveView = Obj("MoveView", view, typeof(UIScrollView));
        ad._AdSpace = Engine.Prefab("Space");
        var item = Engine.Prefab("AdItem");
        item.AddComponent<UITexture>();
        item.AddComponent<BoxCollider2D>();
        var adItem = item.AddComponent<AdItem>();
        adItem._Empty = Obj("Empty", item).AddComponent<UISprite>();
        adItem._Loading = Obj("Loading", item);
        ad._AdItem = item;
        return view;
    }

    /// <summary>
    /// Registering the view prefab under "Ad/A" is what lets a tap on the button find a view to
    /// open; the button's tween starts disabled.
    /// </summary>
    static AdButton BuildAdButton()
    {
        Scenes.Camera();
        var go = Obj("AdButton");
        var button = go.AddComponent<AdButton>();
        button._Button = Obj("Button", go, typeof(BoxCollider2D), typeof(UITexture));
        button._Ad = Obj("Ad", go);
        button._Tween = button._Button.AddComponent<TweenPosition>();
        button._Tween.enabled = false;
        Engine.RegisterResource("Ad/A", AdViewPrefab());
        return button;
    }

    [Theory]
    [InlineData(NetworkReachability.NotReachable)]
    [InlineData(NetworkReachability.ReachableViaLocalAreaNetwork)]
    public void OfflineOrWithoutAnAdMessageTheAdButtonRemovesItself(NetworkReachability reachability)
    {
        // Both cases end with the button and its child destroyed; the second has a network but no
        // AdView.Message set in this test, so it still has nothing to show.
        Engine.SetReachability(reachability);
        var button = BuildAdButton();
        Engine.Run(0.5f);
        // Unity's bool conversion of a destroyed object is false, so these asserts check
        // destruction, not null.
        Assert.False(button);
        Assert.False(button._Button);
    }

    /// <summary>Messages that leave no other app to show, or set no maximum for the random ads.</summary>
    [Theory]
    [InlineData(0, true, 2, 0)]
    [InlineData(1, false, 2, 0)]
    [InlineData(1, true, 0, 3)]
    public void TheAdViewOpensForMessagesWithNoOtherAppOrNoMaximum(int type, bool othersRandom, int maxNum, int shown)
    {
        // Case by case: type 0 lists only GoogleList {1}, which is this app, so 0 items; type 1
        // with the others not random has nothing to pick, so 0; type 1 with GoogleMaxNum 0 shows
        // all three random others.
        AdView.Message = Message(type, 1);
        AdView.Message.GoogleMaxNum = maxNum;
        // Skip(1) leaves the "self" app as it was built.
        foreach (var item in AdView.Message.ADItemMessages.Skip(1)) item.RandomAd = othersRandom;
        var button = BuildAdButton();
        Engine.Run(0.5f);
        UICamera.Tap(button._Button);
        Engine.Run(0.5f);
        Assert.Equal(shown, Object.FindObjectOfType<AdView>()._MoveView.GetComponentsInChildren<AdItem>().Length);
    }

    [Fact]
    public void AdViewListsOtherAppsLoadsTheirPicturesAndOpensTheStoreBehindTheGate()
    {
        Engine.SetScreen(1000, 500);
        AdView.Message = Message(0, 1, 2, 3);
        var button = BuildAdButton();
        Engine.Run(0.5f);
        // Before any tap the button is expected to request the button picture of "two", the first
        // listed app after this one.
        Assert.Contains(Engine.Logs, l => l.EndsWith("Texture/two_button.png"));

        // The picture root is set only after the button's own load, so only the view's items read
        // from the temporary folder.
        AdView.AdUrlRoot = PictureFolder();
        UICamera.Tap(button._Button);
        Engine.Run(0.5f);
        var view = Object.FindObjectOfType<AdView>();
        Assert.Contains("[analytics] Open_AD", Engine.Logs);
        Assert.Equal(new Rect(0, -0.5f * 512 - 30, 2000, 512 - 60), view.GetComponent<UIPanel>().clipRect);
        Assert.Equal(255, (int)(view._BG.color.a * 255));
        var items = view._MoveView.GetComponentsInChildren<AdItem>();
        Assert.Equal(new[] { "two", "three" }, items.Select(i => Get<AdItemMessage>(i, "m_Message").Name));
        Assert.Equal(5, view._MoveView.transform.childCount);
        // Items stack downward, and each centre is a 20 gap plus half its 300 height below the
        // previous item's bottom: -20 - 150 = -170, then -20 - 300 - 20 - 150 = -490.
        Assert.Equal(-20 - 150, items[0].transform.localPosition.y);
        Assert.Equal(-20 - 300 - 20 - 150, items[1].transform.localPosition.y);
        var tex = items[0].GetComponent<UITexture>();
        // The texture takes its size from the loaded picture, the collider is expected to match
        // its width, and the loading marker is gone once the picture is in.
        Assert.Equal((128, 64), (tex.width, tex.height));
        Assert.Equal(new Vector2(128, 64).x, items[0].GetComponent<BoxCollider2D>().size.x);
        Assert.False(items[0]._Loading);

        // Tapping an item opens a number gate; the store link opens only after EnterGate types its
        // number, and the click is logged with the app's name.
        UICamera.Tap(items[1].gameObject);
        Engine.Frame();
        EnterGate(Object.FindObjectOfType<NumLockView>()._Number);
        Assert.Equal(new[] { "https://store.example/app/three" }, Engine.OpenedUrls);
        Assert.Contains("[analytics] Click_three", Engine.Logs);

        UICamera.Tap(view._Close);
        Engine.Frame();
        Assert.False(view);
    }

    [Fact]
    public void AdViewWithOneOtherAppCentresIt()
    {
        // With the AmazonFree export the view reads AmazonList, so GoogleList stays empty; the
        // single item is expected to be centred with scrolling turned off.
        App.MgrConfig._ExportType = ExportType.AmazonFree;
        AdView.Message = Message(0);
        AdView.Message.AmazonList = new List<int> { 4 };
        AdView.AdUrlRoot = PictureFolder();
        Scenes.Camera();
        var view = Object.Instantiate(AdViewPrefab()).GetComponent<AdView>();
        Engine.Frame(2);
        Assert.Equal(UIAnchor.Side.Center, view._MoveView.GetComponent<UIAnchor>().side);
        Assert.False(view._MoveView.GetComponent<UIScrollView>().enabled);
        var item = view._MoveView.GetComponentInChildren<AdItem>();
        Assert.Equal("four", Get<AdItemMessage>(item, "m_Message").Name);
    }

    [Fact]
    public void RandomAdsLeaveOutThisAppAndKeepTheMaximum()
    {
        AdView.Message = Message(1);
        BuildAdButton();
        Engine.Run(0.5f);
        // Type 1 draws GoogleMaxNum (2) distinct apps from the random ones, never AppID 1.
        Assert.Equal(2, AdView.RandomList.Count);
        Assert.DoesNotContain(1, AdView.RandomList);
        Assert.Equal(2, AdView.RandomList.Distinct().Count());
    }
}
