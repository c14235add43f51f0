/*
 * Covers the screens before play: the logo's box animation, the title's driving truck, scrolling
 * backgrounds and clouds, the rate prompt with its number gate, safe-area placement of corner
 * buttons, the Escape key and the language popup. Scene tests load a scene through SceneManager
 * and step simulated time. Component tests build objects by hand with Obj and Add and set their
 * fields before the first frame. Engine.Scenes, Engine.Sounds and Engine.OpenedUrls record what
 * the code asked for, so the tests count loads, sounds and opened links.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FrontTests : GameTest
{
    [Fact]
    public void BoxAnimationLoadsTitleOnceAfterItsDelay()
    {
        SceneManager.LoadScene("logo");
        Engine.Frame();
        var logo = GameObject.Find("Logo");
        logo.SendMessage("TruckAppear");
        logo.SendMessage("BoxAni");
        Assert.True(logo.GetComponent<Logo>()._Box.activeSelf);
        // 1.7 s after BoxAni only the logo scene is recorded and box_bomb has played; one more
        // second loads title, and two more add no second load.
        Engine.Run(1.7f);
        Assert.Single(Engine.Scenes);
        Assert.Contains("box_bomb", Engine.Sounds);
        Engine.Run(1);
        Assert.Equal(new[] { "logo", "title" }, Engine.Scenes);
        Engine.Run(2);
        Assert.Equal(2, Engine.Scenes.Count);
    }

    [Fact]
    public void TitleDrivesTheTruckFollowsItAndPlayLoadsAssemblyOnce()
    {
        // With Simplified Chinese the Chinese title shows; the next test has any other language
        // fall back to English.
        Engine.SetLanguage(SystemLanguage.ChineseSimplified);
        SceneManager.LoadScene("title");
        Engine.Frame(2);
        var home = Object.FindObjectOfType<HomePage_TruckMove>();
        Assert.True(home._ChinaTitle.activeSelf);
        Assert.False(home._EnglishTitle.activeSelf);
        Assert.Contains("index_guilty_pleasure_loop", Engine.Sounds);

        float x = home._Wheels[1].transform.position.x;
        // With the body moved to x 7, one second of driving gives the wheel a velocity of 6 and
        // brings the camera to x 8.
        home._TruckBody.transform.position = new Vector3(7, 0, 0);
        Engine.Run(1);
        Assert.Equal(6, home._Wheels[1].GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(home._Wheels[1].transform.position.x > x + 5);
        Assert.Equal(8, Camera.main.transform.position.x, 3);

        // Play accepts one tap and refuses a second a frame later; 1.5 s after the first, assembly
        // is loaded and play_press has played exactly once.
        Assert.True(UICamera.Tap(home._Button));
        Engine.Frame();
        Assert.False(UICamera.Tap(home._Button));
        Engine.Run(1.5f);
        Assert.Equal(new[] { "title", "assembly" }, Engine.Scenes);
        Assert.Single(Engine.Sounds, "play_press");
    }

    [Fact]
    public void TitleShowsEnglishForOtherLanguages()
    {
        SceneManager.LoadScene("title");
        Engine.Frame();
        var home = Object.FindObjectOfType<HomePage_TruckMove>();
        Assert.True(home._EnglishTitle.activeSelf);
        Assert.False(home._ChinaTitle.activeSelf);
    }

    [Fact]
    public void BackgroundsLeapfrogWhenTheRightTyreEntersOne()
    {
        var bg = Add<HomePage_BGMove>("BG");
        bg._BG01 = Obj("BG01", null, typeof(BoxCollider2D));
        bg._BG02 = Obj("BG02", null, typeof(BoxCollider2D));
        bg._Width = 20;
        Engine.Frame();
        // Only the tyre named 轮胎_R moves the backgrounds; each entry pushes the other background
        // one _Width ahead, BG02 to 20 and then BG01 to 40.
        Engine.TriggerEnter(bg._BG01, Wheel("轮胎_L"));
        Assert.Equal(0, bg._BG02.transform.localPosition.x);
        var tyre = Wheel("轮胎_R");
        Engine.TriggerEnter(bg._BG01, tyre);
        Assert.Equal(20, bg._BG02.transform.localPosition.x);
        Engine.TriggerEnter(bg._BG02, tyre);
        Assert.Equal(40, bg._BG01.transform.localPosition.x);
    }

    [Fact]
    public void CloudsDriftWhileVisibleAndWrap()
    {
        var cloud = Add<HomePage_CloudMove>("Cloud");
        cloud.gameObject.AddComponent<SpriteRenderer>();
        // From 4.5 at 1 per second this cloud reaches 4.9 after 0.4 s; passing _EndX 5 wraps it
        // back near _StartX -5 while y stays 2.
        cloud._Speed = 1; cloud._StartX = -5; cloud._EndX = 5;
        cloud.transform.localPosition = new Vector3(4.5f, 2, 0);
        var far = Add<CloudMoveScripts>("Cloud2");
        far.gameObject.AddComponent<SpriteRenderer>();
        // At speed 10 from x 9 this cloud passes _EndPosX 10 and wraps below 5; the third cloud,
        // with no range set, stays at -40.
        far._StartPosX = 0; far._EndPosX = 10; far._Speed = 10;
        far.transform.position = new Vector3(9, 1, 0);
        var stuck = Add<CloudMoveScripts>("Cloud3");
        stuck.gameObject.AddComponent<SpriteRenderer>();
        stuck.transform.position = new Vector3(-40, 0, 0);

        Engine.Run(0.4f);
        Assert.Equal(4.9f, cloud.transform.localPosition.x, 1);
        Engine.Run(0.2f);
        Assert.True(cloud.transform.localPosition.x < -4.8f);
        Assert.Equal(2, cloud.transform.localPosition.y);
        Assert.True(far.transform.position.x < 5);
        Assert.Equal(-40, stuck.transform.position.x);

        // A cloud whose renderer is disabled no longer moves.
        cloud.GetComponent<SpriteRenderer>().enabled = false;
        float x = cloud.transform.localPosition.x;
        Engine.Run(1);
        Assert.Equal(x, cloud.transform.localPosition.x);
    }

    Rate BuildRate()
    {
        Scenes.Camera();
        var rate = new GameObject("Rate");
        // The object stays inactive while its fields are wired, so its start-up sees OK and both
        // Spine objects; OK starts hidden so the test can see whether the prompt chooses to show
        // it.
        rate.SetActive(false);
        var r = rate.AddComponent<Rate>();
        r.OK = Obj("OK", rate, typeof(BoxCollider2D));
        r.OK.SetActive(false);
        r._Chinese = Obj("Chinese", rate, typeof(Spine.Unity.SkeletonAnimation));
        r._English = Obj("English", rate, typeof(Spine.Unity.SkeletonAnimation));
        rate.SetActive(true);
        Engine.Frame();
        return r;
    }

    [Fact]
    public void RateShowsFromTheThirdOpeningAndOpensTheStoreBehindTheGate()
    {
        // Openings are counted in PlayerPrefs, which the resets keep: the first two keep OK
        // hidden, and the third shows it with English chuxian followed by xipaizi.
        BuildRate();
        Engine.Reset(keepPlayerPrefs: true);
        Assert.False(BuildRate().OK.activeSelf);
        Engine.Reset(keepPlayerPrefs: true);
        var rate = BuildRate();
        Assert.True(rate.OK.activeSelf);
        Assert.True(rate._English.activeSelf);
        var track = rate._English.GetComponent<Spine.Unity.SkeletonAnimation>().state.GetCurrent(0);
        Assert.Equal("chuxian", track.Animation.Name);
        Assert.Equal("xipaizi", track.Next.Animation.Name);

        UICamera.Tap(rate.OK);
        Engine.Frame();
        var gate = Object.FindObjectOfType<NumLockView>();
        Assert.NotNull(gate);
        // WrongNumber adds one modulo 1000, so "999" becomes "000"; a wrong code opens no link.
        EnterGate(WrongNumber(gate._Number));
        Engine.Frame();
        Assert.Empty(Engine.OpenedUrls);
        // The right code opens the Google free rate URL, destroys the prompt and the gate, and
        // stores RateInterval as -3.
        EnterGate(gate._Number);
        Engine.Frame();
        Assert.Equal(new[] { App.MgrConfig._RateUrlGoogleFree }, Engine.OpenedUrls);
        Assert.False(rate);
        Assert.Null(Object.FindObjectOfType<NumLockView>());
        Assert.Equal(-3, PlayerPrefs.GetInt("RateInterval"));
    }

    [Theory]
    [InlineData(ExportType.GooglePaid, "https://store.example/rate/google-paid")]
    [InlineData(ExportType.AmazonFree, "https://store.example/rate/amazon-free")]
    [InlineData(ExportType.AmazonPaid, "https://store.example/rate/amazon-paid")]
    [InlineData(ExportType.HuaWeiPaid, "https://store.example/huawei")]
    [InlineData(ExportType.ApplePay, null)]
    public void RateOpensTheStoreOfTheExportType(ExportType type, string url)
    {
        // With RateInterval at 5 this first opening reaches the gate; each export type opens its
        // own store link, and ApplePay opens none but still closes the prompt.
        PlayerPrefs.SetInt("RateInterval", 5);
        App.MgrConfig._ExportType = type;
        Engine.SetLanguage(SystemLanguage.Chinese);
        var rate = BuildRate();
        Assert.True(rate._Chinese.activeSelf);
        UICamera.Tap(rate.OK);
        Engine.Frame();
        EnterGate(Object.FindObjectOfType<NumLockView>()._Number);
        Engine.Frame();
        Assert.Equal(url == null ? new string[0] : new[] { url }, Engine.OpenedUrls);
        Assert.False(rate);
    }

    [Fact]
    public void RateAnimatesAtRandomAndGateClosesWithoutAction()
    {
        PlayerPrefs.SetInt("RateInterval", 5);
        var rate = BuildRate();
        // After 5.5 s one of three random animations plays, with xipaizi queued after it.
        Engine.Run(5.5f);
        var state = rate._English.GetComponent<Spine.Unity.SkeletonAnimation>().state;
        Assert.Contains(state.GetCurrent(0).Animation.Name, new[] { "xipaizizayan", "yaotouhuangnao", "yaotouhuangnaozayan" });
        Assert.Equal("xipaizi", state.GetCurrent(0).Next.Animation.Name);

        UICamera.Tap(rate.OK);
        Engine.Frame();
        // Closing the gate removes it without opening a link, and the prompt stays.
        UICamera.Tap(Object.FindObjectOfType<NumLockView>()._Close);
        Engine.Frame();
        Assert.Null(Object.FindObjectOfType<NumLockView>());
        Assert.True(rate);
    }

    [Fact]
    public void CornerButtonsMoveInsideAnInsetSafeArea()
    {
        // A 1000 by 500 screen with a safe area from x 40, 900 wide and 480 high leaves insets of
        // 40 left, 60 right and 20 at the top, so Ad lands at (40, -20) and AdClose at (-60, -20).
        Engine.SetScreen(1000, 500, new Rect(40, 0, 900, 480));
        var ad = Obj("Ad");
        var close = Obj("Close");
        Detection.DetectionDeviceModel(ad, Detection.DeviceType.Ad);
        Detection.DetectionDeviceModel(close, Detection.DeviceType.AdClose);
        Assert.Equal(new Vector3(40, -20, 0), ad.transform.localPosition);
        Assert.Equal(new Vector3(-60, -20, 0), close.transform.localPosition);
        // On a full screen the Rate type still puts the object at (40, -20).
        Engine.SetScreen(1000, 500);
        Detection.DetectionDeviceModel(ad, Detection.DeviceType.Rate);
        Assert.Equal(new Vector3(40, -20, 0), ad.transform.localPosition);
    }

    [Fact]
    public void EscapeHeldGoesBackToTitleOnceAndQuitsOnceOnAQuitScreen()
    {
        Add<QuitApp>("Back");
        Engine.Frame();
        // Escape stays held for twelve frames across a Back handler and a Quit handler added
        // later; this gives one title load and no quit, so a held key acts once.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame(6);
        var quit = Add<QuitApp>("Quit");
        // Set writes _BackType through reflection.
        Set(quit, "_BackType", QuitApp.BackType.Quit);
        Engine.Frame(6);
        Engine.ReleaseKey(KeyCode.Escape);
        Engine.Run(0.5f);
        Assert.Equal(new[] { "title" }, Engine.Scenes);
        Assert.Equal(0, Engine.QuitCount);

        // A new press with the Quit handler present quits once and adds no scene load.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame(6);
        Assert.Equal(1, Engine.QuitCount);
        Assert.Single(Engine.Scenes);
    }

    [Fact]
    public void LanguagePopupListsKnownLanguagesAndAChoiceSetsIt()
    {
        var selection = Add<LanguageSelection>("Language");
        var popup = selection.GetComponent<UIPopupList>();
        Engine.Frame();
        // The popup lists English and Chinese, selects English by default, and choosing Chinese
        // sets Localization.language.
        Assert.Equal(new[] { "English", "Chinese" }, popup.items);
        Assert.Equal("English", popup.value);
        popup.value = "Chinese";
        Assert.Equal("Chinese", Localization.language);
    }
}
