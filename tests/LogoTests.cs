/*
 * Checks that taps on the logo scene are ignored until the Logo object receives TruckAppear.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LogoTests : GameTest
{
    [Fact]
    public void TapAfterTruckAppearsLoadsTitleOnce()
    {
        SceneManager.LoadScene("logo");
        Engine.Frame();
        var logo = GameObject.Find("Logo");
        FingerGestures.Tap(new Vector2(10, 10));
        Engine.Run(1);
        Assert.Equal(new[] { "logo" }, Engine.Scenes);

        // After TruckAppear, two quick taps still add the title scene only once.
        logo.SendMessage("TruckAppear");
        FingerGestures.Tap(new Vector2(10, 10));
        FingerGestures.Tap(new Vector2(10, 10));
        Engine.Run(1);
        Assert.Equal(new[] { "logo", "title" }, Engine.Scenes);
    }
}
