/*
 * Xunit tests that drive the game through the same Scenes builders and Engine frame loop as the
 * example program, setting Input, positions and the game's fields between frames. Every test
 * begins by loading a level, since Engine.Load destroys whatever the previous test left in the
 * static world. Durations are simulated: Engine.Run(t) runs round(t × 60) frames of 1/60 s while
 * the time scale is 1.
 */
using UnityEngine;
using Xunit;

// The engine is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Registers the builders so that the load works whichever test runs first. The frame
    /// afterwards runs the new scene's Awake and Start.
    /// </summary>
    static void Load(int level)
    {
        Scenes.Register();
        Engine.Load(level);
        Engine.Frame();
    }

    // A started game with its zombies out of the way until a test places one.
    static game Game()
    {
        Load(1);
        // Objects created during the first frame's Start calls, such as instantiated copies, are
        // only started on this second frame.
        Engine.Frame();
        foreach (var zombie in Zombies())
            zombie.transform.position = new Vector3(0, 0, -450);
        return Camera.main.GetComponent<game>();
    }

    static GameObject[] Zombies() => GameObject.FindGameObjectsWithTag("zombie1");

    static void Click()
    {
        Input.mouseButtonDown = 0;
        Engine.Frame();
    }

    static void Tap()
    {
        Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
        Engine.Frame();
    }

    static void StepOnto(GameObject pickup)
    {
        // The camera and the pickup then overlap, so the next frame's physics sends OnTriggerEnter
        // to both.
        Scenes.player.position = Camera.main.transform.position = pickup.transform.position;
        Engine.Frame();
    }

    [Fact]
    public void TheTitleGoesToTheGameOnAClickOnly()
    {
        Load(0);
        Tap();
        Assert.Equal(0, Application.loadedLevel);
        Click();
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void AGameStarts()
    {
        var g = Game();
        Assert.Equal(20, Zombies().Length);
        Assert.True(g.levelq.active);
        Assert.Equal("Wave 1", g.levelq.text);
        Assert.Equal("100", g.lifet.text);
        Assert.Equal("15", g.amo.text);
        Assert.True(g.gunt.active);
        var pickup = Assert.Single(GameObject.FindGameObjectsWithTag("ammo"));
        Assert.Contains(new[] { g.spawnam1, g.spawnam2, g.spawnam3, g.spawnam4, g.spawnam5 },
            point => point.position.Equals(pickup.transform.position));
        Engine.Run(3.1f);
        Assert.False(g.levelq.active);
    }

    [Fact]
    public void ThreeShotsKillAZombie()
    {
        var g = Game();
        var zombie = Zombies()[0].transform.GetComponent<zombielife>();
        zombie.transform.position = new Vector3(0, 0, 20);
        g.shootr();
        Assert.Equal(14, g.ammo);
        var bullet = GameObject.FindWithTag("bullet").transform;
        Engine.Frame();
        Assert.Equal(20, bullet.rigidbody.velocity.z, 3);
        Engine.Run(1);
        Assert.Equal(100, zombie.health);
        Engine.Run(0.5f);
        // One hit takes 35 health, from 100 to 65, so three hits exceed 100.
        Assert.Equal(65, zombie.health);
        Assert.Equal("65", zombie.textMesh.text);
        g.shootr();
        g.shootr();
        Engine.Run(2.2f);
        Assert.False(zombie);
        Assert.Equal(1, g.numz);

        g.ammo = 0;
        var bullets = GameObject.FindGameObjectsWithTag("bullet").Length;
        g.shootr();
        Assert.Equal(bullets, GameObject.FindGameObjectsWithTag("bullet").Length);

        g.ammo = 9;
        for (var i = 0; i < 8; i++)
            g.shootr();
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("bullet").Length);
        // After 6 s every earlier bullet is past its 5 s timeout, so the bullet found is the new
        // shot's and still has its Rigidbody.
        Engine.Run(6);
        g.shootr();
        Assert.True(GameObject.FindWithTag("bullet").transform.rigidbody);
    }

    [Fact]
    public void AZombieWalksToThePlayerAndCostsTenLifeOnce()
    {
        var g = Game();
        var zombie = Zombies()[0].transform;
        zombie.position = new Vector3(0, 0, 5);
        Engine.Run(0.5f);
        // Going from z 5 to z 3 in 0.5 s is 4 units a second.
        Assert.Equal(3, zombie.position.z, 3);
        Assert.Equal(100, g.life);
        Engine.Run(2);
        Assert.Equal(0, zombie.position.z);
        Engine.Run(2);
        // Staying in contact for 2 more seconds still costs only 10; the stub's physics sends
        // OnTriggerEnter only when a pair starts touching.
        Assert.Equal(90, g.life);
    }

    [Fact]
    public void ThePickupAddsAmmoAndLifeUpTo100AndIsReplaced()
    {
        var g = Game();
        g.life = 80;
        var pickup = GameObject.FindWithTag("ammo");
        StepOnto(pickup);
        // 15 ammo plus the pickup gives 20 to 29. Life 80 rises by 5 to 85, and from 98 it stops
        // at 100.
        Assert.InRange(g.ammo, 20, 29);
        Assert.Equal(85, g.life);
        Assert.False(pickup);
        var next = Assert.Single(GameObject.FindGameObjectsWithTag("ammo"));

        g.life = 98;
        StepOnto(next);
        Assert.Equal(100, g.life);
    }

    [Fact]
    public void Wave2ComesOnceWave1IsDead()
    {
        var g = Game();
        g.life = 50;
        foreach (var zombie in Zombies())
            zombie.transform.GetComponent<zombielife>().health = 0;
        Engine.Run(1);
        Assert.Equal("Wave 2", g.levelq.text);
        Assert.Equal(21, Zombies().Length);
        Assert.Equal(100, g.life);
    }

    [Fact]
    public void LowLifeShowsTheRedMeterAndDeathWaitsForATouch()
    {
        var g = Game();
        g.life = 40;
        Engine.Frame();
        Assert.True(g.redmeter.active);
        g.life = 0;
        Engine.Frame();
        // A time scale of 0 makes the stub's deltaTime 0, so time stops while the death screen
        // shows.
        Assert.Equal(0, Time.timeScale);
        Assert.True(g.dead.active);
        Assert.True(g.textdead.active);
        // A click is ignored while dead; only a touch leaves, loading the title. After a click
        // there and one more frame, the time scale is back to 1.
        Click();
        Assert.Equal(1, Application.loadedLevel);
        Tap();
        Assert.Equal(0, Application.loadedLevel);
        Click();
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SmoothLookAtTurnsTheCameraToTheAim()
    {
        Game();
        var camera = Camera.main.transform;
        Scenes.aim.position = new Vector3(10, 0, 0);
        Engine.Run(1);
        Assert.Equal(1, camera.forward.x, 2);
        camera.GetComponent<SmoothLookAt>().smooth = false;
        Scenes.aim.position = new Vector3(0, 0, -10);
        Engine.Frame();
        Assert.Equal(-1, camera.forward.z, 3);

        var frozen = new GameObject("Frozen");
        frozen.AddComponent<SmoothLookAt>();
        var rigidbody = frozen.AddComponent<Rigidbody>();
        Engine.Frame();
        Assert.True(rigidbody.freezeRotation);
    }

    [Fact]
    public void SmoothFollowSettlesBehindAndAboveItsTarget()
    {
        Load(0);
        var target = new GameObject("Target").transform;
        target.rotation = Quaternion.Euler(0, 90, 0);
        var follow = new GameObject("Follower").AddComponent<SmoothFollow>();
        follow.target = target;
        Engine.Run(4);
        var camera = follow.transform;
        Assert.Equal(-10, camera.position.x, 2);
        Assert.Equal(5, camera.position.y, 1);
        Assert.Equal(0, camera.position.z, 2);
        // Looking from (-10, 5, 0) towards the target at the origin: (10, -5) / √125 ≈ (0.894,
        // -0.447).
        Assert.Equal(0.894f, camera.forward.x, 2);
        Assert.Equal(-0.447f, camera.forward.y, 2);

        follow.target = null;
        camera.position = new Vector3(1, 2, 3);
        Engine.Frame();
        Assert.Equal(new Vector3(1, 2, 3), camera.position);
    }

    [Fact]
    public void TimedObjectDestructorTakesItsChildrenUnlessDetached()
    {
        Load(0);
        foreach (var detach in new[] { false, true })
        {
            var timed = new GameObject("Timed").AddComponent<TimedObjectDestructor>();
            timed.detachChildren = detach;
            var child = new GameObject("Child").transform;
            child.parent = timed.transform;
            Engine.Run(0.9f);
            Assert.True(timed);
            Engine.Run(0.2f);
            Assert.False(timed);
            // The attached child goes with its parent's Destroy, which follows Transform.parent;
            // the detached one survives.
            Assert.Equal(detach, (bool)child);
        }
    }
}
