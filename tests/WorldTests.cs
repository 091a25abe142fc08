/*
 * Tests a loaded level. Each test places objects the way a scene would hold them: tagged trigger
 * boxes, pooled enemies, hazards, platforms and pipes. It then advances time through Host and
 * checks positions, velocities, the life count and the HUD score. WorldTest holds the shared
 * helpers. Every test except the rotation one calls StartLevel first, because the helpers and
 * assertions rely on the level's player, ground and HUD. Life starts at 6 in these tests, so a
 * count of 5 means exactly one hit.
 */
using Holoville.HOTween.Path;
using UnityEngine;
using Xunit;

/// <summary>Level objects added to a loaded level as a scene would hold them.</summary>
public abstract class WorldTest : GameTest
{
    /// <summary>An object tagged and named tag with a trigger box.</summary>
    protected static GameObject Box(string tag, float x, float y, float w = 1, float h = 1)
    {
        // The tag also serves as the object's name, and the final true makes the box a trigger, as
        // the summary above describes.
        GameObject go = Scenes.Obj(tag, x, y, tag);
        Scenes.Box(go, w, h, true);
        return go;
    }

    /// <summary>
    /// Passes only when both x and y are within 0.05 of the target; z is ignored. On failure the
    /// message shows the actual position.
    /// </summary>
    protected static void Near(float x, float y, Component c)
    {
        Vector3 p = c.transform.position;
        Assert.True(Mathf.Abs(p.x - x) < 0.05f && Mathf.Abs(p.y - y) < 0.05f, "at " + p.x + ", " + p.y);
    }

    /// <summary>The small hero put on the hazard dies of it.</summary>
    protected static void Hurts(Component hazard)
    {
        // Uses Scenes.Player rather than a hero passed in, and puts him on the hazard's centre for
        // a single frame. The expected life of 5 is one below the untouched 6.
        Scenes.Player.transform.position = hazard.transform.position;
        Host.Frame();
        Assert.Equal(5, PrefManager.CurrentLife());
    }
}

public class WorldEnemyTests : WorldTest
{
    /// <summary>A pooled enemy on the ground (its box reaching just into it).</summary>
    static KoopaNormal Koopa(float x, float y = 0.24f)
    {
        // The default y of 0.24 sinks the enemy's box slightly into the ground, so it starts
        // grounded instead of falling.
        return PoolUtil.Spawn<KoopaNormal>("KoopaNormal", new Vector3(x, y, 0));
    }

    [Fact]
    public void KoopaWalksLeftTurnsAtTheLedgeAndTheWallAndDiesOfAStomp()
    {
        Player hero = StartLevel();
        // The ground ends at x -8, a short tile after it at -8.4; the pipe at x -4 is the wall.
        Box(Const.BACKGROUND_TAG, -8.2f, -0.5f, 0.4f);
        KoopaNormal koopa = Koopa(-5.5f), far = Koopa(20);
        Movement move = koopa.GetComponent<Movement>();
        // A short run lets the fresh koopa settle and pick its first direction before that
        // direction is checked.
        Run(0.2f);
        Assert.Equal(MoveState.MOVING_LEFT, move.MoveState);
        // The seeds start on the wrong side of the start at -5.5 (0 above it, -10 below it), so
        // the first frame replaces both. The min must land near the ledge (-8.4 to -8.1) and the
        // max near the pipe wall (-5 to -4.5), which shows one full turn each way.
        float min = 0, max = -10;
        for (int i = 0; i < 300; i++) {
            Host.Frame();
            min = Mathf.Min(min, koopa.transform.position.x);
            max = Mathf.Max(max, koopa.transform.position.x);
        }
        Assert.InRange(min, -8.4f, -8.1f);
        Assert.InRange(max, -5f, -4.5f);
        // The koopa spawned at x 20 must not have moved at all, so only the nearby enemy is
        // active.
        Assert.Equal(20f, far.transform.position.x);

        // Drops the hero 0.55 above the koopa, a stomp. Two frames let contact and the bounce
        // resolve. The expected result is a rebound above 5, a disabled enemy collider, 100
        // points, and no life lost.
        hero.transform.position = koopa.transform.position + new Vector3(0, 0.55f, 0);
        Host.Frame();
        Host.Frame();
        Assert.True(hero.Controller.velocity.y > 5);
        Assert.False(koopa.collider2D.enabled);
        Assert.Equal("Score 100", Scenes.Hud.score.text);
        Assert.Equal(6, PrefManager.CurrentLife());
    }

    [Fact]
    public void FireBallKoopaRootAndStarKillItBoundaryPoolsIt()
    {
        Player hero = StartLevel();
        KoopaNormal shot = Koopa(3), rammed = Koopa(5), starred = Koopa(-3), bounded = Koopa(-5);
        // Each koopa gets a short run to settle before the four different killers arrive.
        Run(0.1f);
        FireBall ball = PoolUtil.Spawn<FireBall>("FireBall", shot.transform.position);
        PoolUtil.Spawn<KoopaRoot>("KoopaRoot", rammed.transform.position);
        Box(Const.BOUNDARY_TAG, bounded.transform.position.x, 0);
        // Taking the star before touching the koopa is what turns that contact into a kill instead
        // of a hit.
        Take("StarBonus");
        hero.transform.position = starred.transform.position;
        Host.Frame();
        // Both the fireball and the koopa in the boundary box end up deactivated rather than
        // destroyed.
        Assert.False(ball.gameObject.activeSelf || bounded.gameObject.activeSelf);
        // 300 matches three kills at the 100 a stomp earned in the first test.
        Assert.Equal("Score 300", Scenes.Hud.score.text);
        Assert.Equal(6, PrefManager.CurrentLife());
    }

    [Fact]
    public void ContactFromBelowIsHarmlessOtherContactHurts()
    {
        Player hero = StartLevel();
        KoopaNormal high = Koopa(2, 3), low = Koopa(4);
        Run(0.1f);
        // Airborne, his head on the enemy's bottom probe.
        hero.transform.position = high.transform.position - new Vector3(0, 0.5f, 0);
        Host.Frame();
        Assert.Equal(6, PrefManager.CurrentLife());
        hero.transform.position = low.transform.position + new Vector3(0, 0.1f, 0);
        Host.Frame();
        // A touch from just above the grounded koopa, short of a stomp, costs one life. The
        // enemy's collider stays enabled, so it survives the contact.
        Assert.Equal(5, PrefManager.CurrentLife());
        Assert.True(low.collider2D.enabled);
    }
}

public class WorldMovementTests : WorldTest
{
    [Fact]
    public void EnemyMovesEachWayAndFalls()
    {
        StartLevel();
        // Spawned high at x 20, away from the hero, so the direct movement calls below can be
        // checked on their own.
        var move = PoolUtil.Spawn<Movement>("KoopaNormal", new Vector3(20, 3, 0));
        Rigidbody2D body = move.rigidbody2D;
        tk2dSprite sprite = move.GetComponent<tk2dSprite>();
        move.MoveLeft();
        // Moving left gives velocity -2 with sprite scale 1; moving right gives 2 with scale -1.
        // Facing is shown only by flipping the sprite's x scale.
        Assert.Equal(new Vector2(-2, 0), body.velocity);
        Assert.Equal(1, sprite.scale.x);
        Assert.True(move.HasBackgroud(true, false));
        Assert.False(move.HasBackgroud(false, true));
        move.MoveRight();
        Assert.Equal(new Vector2(2, 0), body.velocity);
        Assert.Equal(-1, sprite.scale.x);
        Assert.True(move.HasBackgroud(false, true));
        move.MoveUp();
        Assert.Equal(new Vector2(0, 4), body.velocity);
        move.MoveDown();
        // MoveDown is compared to 4 decimal places, because -2.4 is not exact in float.
        Assert.Equal(-2.4f, body.velocity.y, 4);
        Assert.False(move.HasBackgroud(true, true));
        move.StopMoving();
        Assert.Equal(Vector2.zero, body.velocity);
        // The death fall disables the collider, so the body passes through the ground. It raises
        // gravityScale to 3 and launches the body up and left at (-3, 6).
        move.FreeFallRotate();
        Assert.False(move.collider2D.enabled);
        Assert.Equal(3, body.gravityScale);
        Assert.Equal(new Vector2(-3, 6), body.velocity);
    }

    [Fact]
    public void PathIsRunBackAndForthAtSpeedUntilStopped()
    {
        StartLevel();
        Movement move = null;
        // The flyer is built inside Host.Build, and the path run starts only afterwards, outside
        // it.
        Host.Build(() => {
            var go = new GameObject("Flyer");
            go.AddComponent<tk2dSprite>();
            // The legs are 2 right and 2 up, total length 4. At speed 2 the flyer reaches (22, 2)
            // after 1 s and (22, 4) after 2 s. A further 1.5 s carries it 3 units back: 2 down to
            // (22, 2), then 1 left to (21, 2).
            go.AddComponent<HOPath>().Points = new[] { new Vector3(20, 2, 0), new Vector3(22, 2, 0), new Vector3(22, 4, 0) };
            move = go.AddComponent<Movement>();
            move.moveByPath = true;
        });
        move.StartMovingByPath();
        // Speed 2 along a path 4 long.
        Host.Frame(1);
        Near(22, 2, move);
        Host.Frame(1);
        Near(22, 4, move);
        Host.Frame(1.5f);
        Near(21, 2, move);
        // After StopMoving a full second passes with no change, so stopping freezes the flyer
        // mid-path.
        move.StopMoving();
        Host.Frame(1);
        Near(21, 2, move);
    }
}

public class WorldHazardTests : WorldTest
{
    [Fact]
    public void SpikeRisesSinksAndHurts()
    {
        StartLevel();
        // Starting at y 0.2, the spike should be up at 0.56 after 1.5 s and back at 0.2 after 2 s
        // more.
        var spike = Box(Const.SPIKE_TAG, 2, 0.2f).AddComponent<Spike>();
        Run(1.5f);
        Near(2, 0.56f, spike);
        Run(2);
        Near(2, 0.2f, spike);
        Hurts(spike);
    }

    [Fact]
    public void PipeTrapGoesToItsEndAndBackAndHurts()
    {
        StartLevel();
        var trap = Box("PipeTrap", 3, -1).AddComponent<PipeTrap>();
        // The trap travels from (3, -1) to (3, 0.5): 1.5 units at speed 1.5, so 1 s. The 1.1 s run
        // arrives with a little margin. It is back at -1 after another 1.5 s even though repeat is
        // false.
        trap.fromPos = trap.transform.position;
        trap.toPos = new Vector3(3, 0.5f, 0);
        trap.speed = 1.5f;
        trap.repeat = false;
        Run(1.1f);
        Near(3, 0.5f, trap);
        Run(1.5f);
        Near(3, -1, trap);
        Hurts(trap);
    }

    [Fact]
    public void WheelIsKinematicUntilActiveAndHurts()
    {
        Player hero = StartLevel();
        // A kinematic body holds the wheel in place. It must stay kinematic while the hero is at
        // his start, then lose that once he moves to x 6.
        GameObject wheel = Box(Const.WHEEL_TAG, 10, 3);
        Rigidbody2D body = wheel.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        Wheel wheelScript = wheel.AddComponent<Wheel>();
        Run(0.6f);
        Assert.True(body.isKinematic);
        hero.transform.position = new Vector3(6, 0.34f, 0);
        Run(0.6f);
        Assert.False(body.isKinematic);
        Hurts(wheelScript);
    }

    [Fact]
    public void WheelBallIsKnockedBackOnceThenLostAtTheBoundary()
    {
        StartLevel();
        GameObject ball = Box("WheelBall", 5, 1, 0.5f, 0.5f);
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        ball.AddComponent<WheelBall>();
        // A wide boundary strip at y -6 catches the ball wherever its knock-back sends it.
        Box(Const.BOUNDARY_TAG, 5, -6, 40, 1);
        Run(1.5f);
        // After 1.5 s the ball's body is no longer held: it moves left at exactly -4 and has
        // dropped below y -1.
        Assert.Equal(-4, body.velocity.x);
        Assert.True(ball.transform.position.y < -1);
        Run(1);
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that the boundary destroyed the ball.
        Assert.True(ball == null);
    }

    [Fact]
    public void PendulumRopeFollowsTheBallAfterPhysics()
    {
        StartLevel();
        var go = new GameObject("Pendulum");
        go.transform.position = new Vector3(8, 4, 0);
        var pendulum = go.AddComponent<Pendulum>();
        pendulum.hingleJoint = go.AddComponent<HingeJoint2D>();
        pendulum.line = go.AddComponent<LineRenderer>();
        var ball = new GameObject("Ball");
        ball.transform.position = new Vector3(9, 2, 0);
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        // With gravity off and velocity (6, 0), the ball moves from (9, 2) to (12, 2) in the 0.5 s
        // frame. The rope's end must match that moved position within the same frame.
        body.velocity = new Vector2(6, 0);
        pendulum.ball = ball.transform;
        Host.Frame(0.5f);
        // Both rope points sit at z -1, with the anchor at the pendulum's own position (8, 4).
        Assert.Equal(new Vector3(8, 4, -1), pendulum.line.positions[0]);
        Assert.Equal(new Vector3(12, 2, -1), pendulum.line.positions[1]);
    }

    static ShooterAI Shooter(float x)
    {
        // Only the left shot point is set, matching the leftward shots the tests expect.
        var shooter = new GameObject("Shooter").AddComponent<ShooterAI>();
        shooter.transform.position = new Vector3(x, 0.5f, 0);
        shooter.shotLeftPos = new GameObject("ShotLeft").transform;
        shooter.shotLeftPos.position = new Vector3(x - 1, 0.5f, 0);
        return shooter;
    }

    [Fact]
    public void ShooterShootsLeftUntilTheHeroPassesAndShotsGoAfter3s()
    {
        Player hero = StartLevel();
        Shooter(5);
        Run(0.3f);
        ShotItem shot = Scenes.Find<ShotItem>();
        // The hero starts left of the shooter at x 5, and its shot flies left at 4.
        Assert.Equal(new Vector2(-4, 0), shot.rigidbody2D.velocity);
        hero.transform.position = new Vector3(7, 0.34f, 0);
        Run(3.1f);
        // With the hero past the shooter at x 7, the earlier shot is inactive 3.1 s later.
        Assert.False(shot.gameObject.activeSelf);
        hero.transform.position = new Vector3(0, 0.34f, 0);
        Run(3.2f);
        // With the hero sent back left, no ShotItem is found after another 3.2 s.
        Assert.Empty(Scenes.All<ShotItem>());
    }

    [Fact]
    public void ShotKillsTheHero()
    {
        StartLevel();
        // The shooter at x 3 is close enough to the hero's start for a shot to reach him within 1
        // s.
        Shooter(3);
        Run(1);
        Assert.Equal(5, PrefManager.CurrentLife());
    }

    [Fact]
    public void RotatingItemTurnsBySpeedDegreesASecondAtAnyFrameRate()
    {
        var item = new GameObject("Saw").AddComponent<RotatingItem>();
        item.speed = 45;
        // 30 frames of 1/30 s make one second, or 45 degrees. The z angle reads 315 because
        // eulerAngles wraps the -45 turn. Another second in 60 smaller frames adds the same 45,
        // giving 270, so the turn depends on time rather than frame count.
        for (int i = 0; i < 30; i++) Host.Frame(1 / 30f);
        Assert.Equal(315, item.transform.eulerAngles.z, 1);
        for (int i = 0; i < 60; i++) Host.Frame(1 / 60f);
        Assert.Equal(270, item.transform.eulerAngles.z, 1);
    }
}

public class WorldPlatformTests : WorldTest
{
    [Fact]
    public void SpringLaunchesAHeroNotBelowIt()
    {
        Player hero = StartLevel();
        // Two 1.2-tall springs: one beside the hero's start, one far off at x 10.
        GameObject low = Box("Spring", 0.3f, 1.2f, 1, 1.2f), high = Box("Spring", 10, 1.2f, 1, 1.2f);
        var lowAnimator = low.AddComponent<tk2dSpriteAnimator>();
        var highAnimator = high.AddComponent<tk2dSpriteAnimator>();
        low.AddComponent<Spring>().force = high.AddComponent<Spring>().force = new Vector2(0, 2);
        Host.Frame();
        // The hero's start does not trigger the nearby spring, so it has no clip yet.
        Assert.Null(lowAnimator.CurrentClip);

        hero.transform.position = new Vector3(10, 2, 0);
        Host.Frame();
        Host.Frame();
        Assert.Equal("spring", highAnimator.CurrentClip.name);
        Assert.True(hero.Controller.velocity.y > 5);

        // Low but beside the spring, across x 0.
        hero.transform.position = new Vector3(-0.3f, 0.34f, 0);
        Host.Frame();
        // The ?. keeps a still-null clip from throwing, so the failure reports a mismatch instead.
        Assert.Equal("spring", lowAnimator.CurrentClip?.name);
    }

    static LippingPlatform Platform(bool horizontal, float toX, float toY)
    {
        // A 3-wide trigger box at (0, 0.2) whose start position is its own spawn point. Speed 2 is
        // shared by the platform tests.
        var platform = Box("Platform", 0, 0.2f, 3, 0.5f).AddComponent<LippingPlatform>();
        platform.fromPos = platform.transform.position;
        platform.toPos = new Vector3(toX, toY, 0);
        platform.speed = 2;
        platform.isHoritiontal = horizontal;
        return platform;
    }

    [Fact]
    public void HorizontalPlatformCarriesItsRider()
    {
        Player hero = StartLevel();
        Platform(true, 6, 0.2f);
        Run(1);
        // Riding the platform toward x 6 for 1 s moves the hero past x 1.5.
        Assert.True(hero.transform.position.x > 1.5f);
        hero.transform.position = new Vector3(12, 0.34f, 0);
        Run(0.5f);
        // Once the hero stands far away at x 12, his horizontal velocity stays near zero, so the
        // platform no longer carries him.
        Assert.True(Mathf.Abs(hero.Controller.velocity.x) < 0.1f);
    }

    [Fact]
    public void VerticalPlatformSetsGravityOnlyForTheHero()
    {
        Player hero = StartLevel();
        Platform(false, 0, -1);
        Run(0.1f);
        float descending = hero.gravity;
        // Riding the descending platform gives the hero gravity -100.
        Assert.Equal(-100f, descending);
        var koopa = PoolUtil.Spawn<KoopaNormal>("KoopaNormal", new Vector3(1.2f, 0.2f, 0));
        Host.Frame();
        // A koopa touches the platform and is then moved away. The hero's gravity must stay at
        // -100 afterward, since a non-hero leaving must not change it.
        koopa.transform.position = new Vector3(5, 5, 0);
        Host.Frame();
        Assert.Equal(descending, hero.gravity);
        hero.transform.position = new Vector3(3, 0.34f, 0);
        Host.Frame();
        // Stepping off at x 3 sets the hero's gravity to -40.
        Assert.Equal(-40f, hero.gravity);
    }

    [Fact]
    public void RisingPlatformKeepsItsRider()
    {
        Player hero = StartLevel();
        LippingPlatform platform = Platform(false, 0, 3);
        platform.speed = 1;
        // Adds a solid, non-trigger box so the hero can stand on the rising platform.
        Scenes.Box(platform.gameObject, 3, 0.4f, false);
        hero.transform.position = new Vector3(0, 0.74f, 0);
        Run(2);
        // At speed 1 the platform rises 2 in 2 s. The hero, starting at 0.74, should be at about
        // 2.74, checked to 1 decimal.
        Assert.Equal(2.74f, hero.transform.position.y, 1);
    }
}

public class WorldPipeTests : WorldTest
{
    [Fact]
    public void PipesLeadToTheBonusMapAndBack()
    {
        Player hero = StartLevel();
        var map = Scenes.Find<MapManager>();
        var follow = Scenes.Find<CameraFollow>();
        // Puts the hero on the pipe at x -4, then holds the down arrow for a second to enter it.
        hero.transform.position = new Vector3(-4, 1.6f, 0);
        Run(0.3f);
        Host.Press(KeyCode.DownArrow);
        Run(1);
        Host.Release(KeyCode.DownArrow);
        Assert.False(map.background.activeSelf);
        // In the bonus map, the camera limits come from MapManager's own fields and the background
        // clears to black.
        Assert.Equal(map.cameraMinXAndY, follow.minXAndY);
        Assert.Equal(map.cameraMaxXAndY, follow.maxXAndY);
        Assert.Equal(Color.black, follow.GetComponent<Camera>().backgroundColor);
        Run(2);
        Near(40, -19.66f, hero);
        Assert.True(hero.enabled);

        GameObject side = Box(Const.ENTRYPIPE_TAG, 45, -19.4f, 1.1f, 1.3f);
        // A second, solid collider slightly smaller than the trigger box makes the side pipe
        // something the hero can walk against.
        side.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.2f);
        side.AddComponent<EntryPipe>().entry = IEntry.Horiziontal;
        Host.Press(KeyCode.RightArrow);
        // Walking right into the side pipe is bounded at 300 frames, stopping early once the main
        // background reappears.
        for (int i = 0; i < 300 && !map.background.activeSelf; i++) Host.Frame();
        Assert.True(map.background.activeSelf);
        // Back on the main map, the camera limits are (0, 2) to (24, 6) and the hero is back at
        // the pipe at x -4.
        Assert.Equal(new Vector2(0, 2), follow.minXAndY);
        Assert.Equal(new Vector2(24, 6), follow.maxXAndY);
        Near(-4, 0.6f, hero);
    }
}

public class WorldPoolTests : WorldTest
{
    /// <summary>
    /// Counts ResetAll calls, so spawning from the pool can be seen to reset the instance each
    /// time.
    /// </summary>
    public class Counter : PoolObject
    {
        public int resets;
        public override void ResetAll() { resets++; }
    }

    [Fact]
    public void PrefabsAreRegisteredOnceAndPooledInstancesComeBackReset()
    {
        StartLevel();
        Transform coin = PrefabManager.Prefabs["Coin"];
        var counter = Host.NewAsset("Counter").AddComponent<Counter>();
        // A second PrefabManager registers a new asset under the existing "Coin" key along with
        // Counter. Assert.Same shows the first Coin registration is kept.
        Host.Build(() => new GameObject("PrefabManager").AddComponent<PrefabManager>().prefabReferences =
            new[] { Host.NewAsset("Coin").transform, counter.transform });
        Assert.Same(coin, PrefabManager.Prefabs["Coin"]);

        // Spawning calls ResetAll once. Despawning only deactivates, so the next spawn returns the
        // same instance, reset again and moved to the new position.
        var first = PoolUtil.Spawn<Counter>("Counter", Vector3.zero);
        Assert.Equal(1, first.resets);
        PoolUtil.Despawn(first.transform);
        Assert.False(first.gameObject.activeSelf);
        var again = PoolUtil.Spawn<Counter>("Counter", new Vector3(3, 4, 0));
        Assert.Same(first, again);
        Assert.Equal(2, again.resets);
        Assert.Equal(new Vector3(3, 4, 0), again.transform.position);
    }
}
