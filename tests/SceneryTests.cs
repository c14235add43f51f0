/*
 * Tests the level scenery: stars, balloons, bubbles, a bird, rain and fireworks, each reacting to
 * a truck that the constructor builds. Visible gives each object the sprite, animator and collider
 * these scripts work with. Each test runs two frames for start-up, then feeds trigger events from
 * truck parts, taps, or sends animation-event messages, and checks counters, sounds, animator
 * states and destruction.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : GameTest
{
    Truck m_Truck;

    public SceneryTests()
    {
        // xUnit creates a new instance for each test, so every test starts with its own truck.
        m_Truck = TruckBuilder.Level();
    }

    static GameObject Visible(string name, GameObject parent = null)
    {
        var go = Obj(name, parent, typeof(SpriteRenderer), typeof(Animator), typeof(BoxCollider2D));
        return go;
    }

    [Fact]
    public void AStarCountsOnceAndShinesOnceSeen()
    {
        var star = Visible("Star").AddComponent<StarEvent>();
        Engine.Frame(2);
        Assert.True(star.GetComponent<Animator>().enabled);
        // A wheel contact does not count the star; the body contact counts it, and the trailer
        // contact after that adds nothing, so the count ends at 1.
        Engine.TriggerEnter(star.gameObject, m_Truck._Wheels[0].GetComponent<Collider2D>());
        Assert.Equal(0, App.MgrData._StarCount);
        Engine.TriggerEnter(star.gameObject, m_Truck._TruckBody.GetComponent<Collider2D>());
        Engine.TriggerEnter(star.gameObject, m_Truck._Trailer.GetComponent<Collider2D>());
        Assert.Equal(1, App.MgrData._StarCount);
        Assert.True(star.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Star_Flashing"));
        Assert.Single(Engine.Sounds, "coin_magic");
        // Unity destroys objects at the end of the frame, so a frame has to pass before the star
        // compares as false.
        star.DestroyStar();
        Engine.Frame();
        Assert.False(star);
    }

    [Fact]
    public void StarsStayStillUntilSeen()
    {
        var star = Visible("Star").AddComponent<StarEvent>();
        // With the sprite hidden, the animator is expected to stay off; after the sprite is shown
        // again, one frame turns it on.
        star.GetComponent<SpriteRenderer>().enabled = false;
        Engine.Frame(2);
        Assert.False(star.GetComponent<Animator>().enabled);
        star.GetComponent<SpriteRenderer>().enabled = true;
        Engine.Frame();
        Assert.True(star.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void ABalloonDriftsAndBurstsWhenTapped()
    {
        var parent = Obj("BalloonPrefab");
        var balloon = Visible("Balloon", parent).AddComponent<BalloonEvent>();
        Engine.Frame(2);
        Assert.True(balloon.GetComponent<Animator>().enabled);
        var tween = balloon.GetComponent<TweenPosition>();
        // The drift tween lasts 5 s and aims at a whole-number x between -2 and 2.
        Assert.Equal(5, tween.duration);
        Assert.InRange(tween.to.x, -2, 2);
        Assert.Equal(tween.to.x, System.MathF.Round(tween.to.x));
        var first = tween.to;
        Engine.Run(4.9f);
        // After 4.9 of the 5 s, the balloon is expected to be within 0.2 units of the tween
        // target.
        Assert.True(Vector3.Distance(first, balloon.transform.localPosition) < 0.2f);
        UICamera.Tap(balloon.gameObject);
        Assert.True(balloon.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Balloon_Destroy"));
        Assert.Contains("ballon_break", Engine.Sounds);
        // The BalloonDestroy message takes the place of the animation event and is expected to
        // remove the whole parent prefab.
        balloon.SendMessage("BalloonDestroy");
        Engine.Frame();
        Assert.False(parent);
    }

    [Fact]
    public void ABubbleBurstsOnceByTapOrTruck()
    {
        var parent = Obj("BubblePrefab");
        var bubble = Visible("Bubble", parent).AddComponent<BubbleEvent>();
        Engine.Frame(2);
        Assert.InRange(bubble.GetComponent<TweenPosition>().to.x, -4, 4);
        Engine.TriggerEnter(bubble.gameObject, m_Truck._Trailer.GetComponent<Collider2D>());
        // After the trailer has burst the bubble, a tap is refused and the pop sound has played
        // only once.
        Assert.False(UICamera.Tap(bubble.gameObject));
        Assert.Single(Engine.Sounds, "popping_bubble");
        Assert.True(bubble.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Bubble_Burst"));
        bubble.DestoryBubble();
        Engine.Frame();
        Assert.False(parent);
    }

    [Fact]
    public void ABirdIdlesWhileSeenAndFliesOffFromTheTyres()
    {
        var bird = Visible("Bird").AddComponent<BirdEvet>();
        bird._trigger = Obj("BirdTrigger", null, typeof(BoxCollider2D));
        bird._target = Obj("Sky").transform;
        bird._target.position = new Vector3(20, 30, 0);
        Engine.Frame(2);
        Assert.True(bird.GetComponent<Animator>().enabled);
        Engine.Run(10);
        Assert.True(bird.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Bird_Idle"));
        // Wheel 0 entering the trigger starts Bird_Fly and disables the trigger collider, so the
        // bird cannot be set off again.
        Engine.TriggerEnter(bird._trigger, m_Truck.Wheel(0));
        Assert.True(bird.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Bird_Fly"));
        Assert.False(bird._trigger.GetComponent<Collider2D>().enabled);
        bird.SendMessage("BirdFly");
        Assert.Contains("wing_flaps", Engine.Sounds);
        // 3.1 s after the BirdFly message, the bird is expected to sit exactly on the target at
        // (20, 30).
        Engine.Run(3.1f);
        Assert.Equal(new Vector3(20, 30, 0), bird.transform.position);
        bird.DestoryBird();
        Engine.Frame();
        Assert.False(bird);
    }

    [Fact]
    public void RainSoundsWhileTheRightTyreIsInside()
    {
        var rain = Add<RainEvent>("Rain");
        rain._RainArea = Obj("RainArea", null, typeof(BoxCollider2D));
        Engine.Frame(2);
        for (int i = 0; i < 3; i++)
        {
            // The right tyre is reported inside three times over 1.5 s, but rain_loop is expected
            // to start only once.
            Engine.TriggerStay(rain._RainArea, m_Truck.Wheel(1));
            Engine.Run(0.5f);
        }
        Assert.True(App.MgrAudio.IsPlaying("rain_loop"));
        Assert.Single(Engine.Sounds, "rain_loop");
        // Only the exit of wheel 1, the right tyre, stops the rain sound; the exit of wheel 0
        // leaves it playing.
        Engine.TriggerExit(rain._RainArea, m_Truck.Wheel(0));
        Assert.True(App.MgrAudio.IsPlaying("rain_loop"));
        Engine.TriggerExit(rain._RainArea, m_Truck.Wheel(1));
        Assert.False(App.MgrAudio.IsPlaying("rain_loop"));
    }

    [Fact]
    public void FireworksFireOnceWithOneOfThreeSounds()
    {
        var fireworks = Obj("Fireworks", null, typeof(BoxCollider2D)).AddComponent<FireworksEvent>();
        fireworks._firework = Enumerable.Range(0, 2).Select(i => Obj("Firework" + i, null, typeof(ParticleSystem))).ToArray();
        foreach (var f in fireworks._firework) f.SetActive(false);
        Engine.Frame(2);
        Engine.TriggerEnter(fireworks.gameObject, m_Truck.Wheel(1));
        Assert.All(fireworks._firework, f => Assert.True(f.activeSelf));
        // Exactly one sound starting with "fireworks_" is expected per trigger.
        Assert.Single(Engine.Sounds, s => s.StartsWith("fireworks_"));
        Assert.False(UICamera.Tap(fireworks.gameObject));
        // About four seconds after firing, every firework object is expected to be destroyed.
        Engine.Run(4.1f);
        Assert.All(fireworks._firework, f => Assert.False(f));
    }
}
