/*
 * Each test plays a stretch of the example level through Engine.Frame, from a scene the
 * constructor asks for and then builds with one frame, since the stub builds a scene only inside
 * the next Frame. Results are read from object state and from captured console lines, because the
 * stub's AudioSource prints "sound" with the object's name and Build prints the loaded scene.
 * Dispose removes every object and resets the static checkpoint, time scale and gravity a test can
 * change. All engine state is static, hence tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's jobs (../shared/JOBS.md), each played in the level that example/ builds, from a freshly loaded scene.
public class JobTests : IDisposable
{
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Read through Level each time, so after a reload inside a test these give the new player.
    /// </summary>
    static GameObject player => Level.player;
    static Rigidbody2D body => player.GetComponent<Rigidbody2D>();

    public JobTests()
    {
        Console.SetOut(output);
        Level.Load(0);
        Engine.Frame();
    }

    public void Dispose()
    {
        foreach (GameObject o in Engine.objects)
            UnityEngine.Object.Destroy(o);
        Engine.Frame();
        CheckpointController.last = 0;
        CheckpointController.pos = new Vector2();
        Time.timeScale = 1;
        Physics2D.gravity = new Vector2(0, -9.81f);
    }

    /// <summary>
    /// Each frame is 0.02 s of game time, so 50 frames make one second.
    /// </summary>
    static void Hold(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(keys);
    }

    static void Place(float x, float y) => player.transform.position = new Vector3(x, y, 0);

    static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

    static T Get<T>(string name) => Find(name).GetComponent<T>();

    int Count(string line) => output.ToString().Split('\n').Count(l => l == line);

    /// <summary>
    /// Stops after 300 frames, six game seconds, so a line that never comes fails the next
    /// assertion instead of hanging.
    /// </summary>
    void Until(string line, int times = 1, params KeyCode[] keys)
    {
        for (int i = 0; i < 300 && Count(line) < times; i++)
            Engine.Frame(keys);
    }

    [Fact]
    public void Walk()
    {
        player.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        // Five units a second for 50 frames gives x 5; 20 frames to the left then take off 2,
        // giving 3.
        Hold(50, KeyCode.D);
        Assert.Equal(5, player.transform.position.x, 2);
        Assert.Equal(1, player.transform.up.y, 3);
        Hold(20, KeyCode.LeftArrow);
        Assert.Equal(3, player.transform.position.x, 2);
    }

    [Fact]
    public void JumpTwiceButNotThrice()
    {
        Assert.Equal(4, body.gravityScale);
        // GetKeyDown needs the key absent in the frame before, so W held a second frame is no new
        // press; of the three presses below, two jump.
        Hold(1, KeyCode.W);
        Assert.Equal(10, body.velocity.y);
        Assert.Equal(0.7f, player.transform.localScale.x, 2);
        Hold(1, KeyCode.W);
        Assert.Equal(2, body.gravityScale);
        Hold(1);
        Hold(1, KeyCode.W);
        Hold(1);
        Hold(1, KeyCode.W);
        Assert.Equal(2, Count("sound jump"));
        Hold(30);
        Assert.True(body.velocity.y < 0);
        Assert.Equal(3, body.gravityScale);
    }

    [Fact]
    public void LandGivesTheJumpsBack()
    {
        Hold(1, KeyCode.W);
        Until("sound land");
        // Expects landing to squash the player and give the jumps back: two more presses make
        // three jump sounds in all.
        Assert.Equal(0.7f, player.transform.localScale.y, 2);
        Hold(1, KeyCode.W);
        Hold(1);
        Hold(1, KeyCode.W);
        Assert.Equal(3, Count("sound jump"));
    }

    [Fact]
    public void TrickOncePerFlight()
    {
        Place(0, 10);
        player.GetComponent<PlayerController>().head = true;
        body.angularVelocity = 360;
        Hold(35);
        Assert.Equal(1, Count("sound trick"));
    }

    [Fact]
    public void DeathByFallingThenRestartAtTheCheckpoint()
    {
        Hold(60, KeyCode.D);
        // Walking 60 frames passes checkpoint 0 at x 5; x 52 is past the ground's end at 50, so
        // the player falls.
        Place(52, 0.5f);
        Until("sound death");
        Assert.True(player.transform.position.y < -50);
        Assert.False(player.GetComponent<BoxCollider2D>().enabled);
        Assert.False(Get<CameraController>("Camera rig").enabled);
        Hold(100);
        Assert.Equal(6, Get<Transform>("GameOver").localPosition.y, 2);
        Assert.Equal(1, Get<SpriteRenderer>("PressAnyKey").color.a);
        Hold(1, KeyCode.Space);
        // LoadScene takes effect only at the start of the next Frame, hence the extra frame before
        // counting the second load.
        Hold(1);
        Assert.Equal(2, Count("scene 0 loaded"));
        Assert.Equal(new Vector3(5, 0.5f, 0), player.transform.position);
    }

    [Fact]
    public void PauseAndResumeButNotOnceDead()
    {
        InterfaceController ui = Get<InterfaceController>("Interface");
        Hold(1, KeyCode.Escape);
        Hold(20, KeyCode.D);
        // With timeScale 0 the stub skips FixedUpdate and physics, so held D leaves x at 0; 10
        // frames after resuming give x 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, player.transform.position.x);
        Assert.Equal(0.5f, ui.shade.GetFloat("_Shade"), 2);
        Assert.Equal(1, Get<SpriteRenderer>("Paused").color.a, 2);
        Hold(1, KeyCode.Escape);
        Hold(10, KeyCode.D);
        Assert.Equal(1, player.transform.position.x, 2);
        player.GetComponent<PlayerController>().die();
        Hold(1, KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CameraStartsAboveTheCheckpointAndEases()
    {
        // Set before Load so the new Build's camera starts from it; 2.3 is 1.8 above the
        // checkpoint's y.
        CheckpointController.pos = new Vector2(30, 0.5f);
        Level.Load(0);
        Hold(1);
        Vector3 rig = Get<Transform>("Camera rig").position;
        Assert.Equal(30, rig.x, 2);
        Assert.Equal(2.3f, rig.y, 2);
    }

    [Fact]
    public void CameraShakeSpringsBack()
    {
        Transform view = Get<Transform>("Main Camera");
        view.localPosition = new Vector3(0, -0.4f, 0);
        Hold(1);
        Assert.True(view.localPosition.y > -0.4f);
        Hold(100);
        Assert.Equal(0, view.localPosition.magnitude, 2);
    }

    [Fact]
    public void CheckpointsSaveButAnEarlierOneDoesNotOverwrite()
    {
        // Checkpoint 1 first, then checkpoint 0: the earlier one still plays its save sound but
        // leaves pos at x 30; both show red after a reload.
        Place(30, 0.5f);
        Hold(2);
        Place(5, 0.5f);
        Hold(2);
        Assert.Equal(new Vector2(30, 0.5f), CheckpointController.pos);
        Assert.Equal(2, CheckpointController.last);
        Assert.Equal(Color.red, Get<SpriteRenderer>("Checkpoint 0").color);
        Assert.Equal(2, Count("sound save"));
        Level.Load(0);
        Hold(1);
        Assert.Equal(Color.red, Get<SpriteRenderer>("Checkpoint 0").color);
        Assert.Equal(Color.red, Get<SpriteRenderer>("Checkpoint 1").color);
    }

    [Fact]
    public void ButtonPressesOnceAndIsReadyAfterItsCooldown()
    {
        SpriteRenderer button = Get<SpriteRenderer>("Next");
        // At x 8 the player overlaps Next, which spans x 7.5 to 8.5; at x 6.5 the player's box
        // ends at x 7, clear of it.
        Place(8, 0.5f);
        Hold(5);
        Assert.Equal(1, Count("sound click"));
        Assert.Equal(1, Get<DisplayController>("Display").state);
        Assert.Equal("down", button.sprite.name);
        Place(6.5f, 0.5f);
        Hold(20);
        Assert.Equal("down", button.sprite.name);
        Hold(10);
        Assert.Equal("up", button.sprite.name);
        Place(8, 0.5f);
        Hold(1);
        Assert.Equal(2, Count("sound click"));
    }

    [Fact]
    public void DisplayShowsTheNextSpriteRound()
    {
        ButtonController next = Get<ButtonController>("Next");
        SpriteRenderer screen = Get<SpriteRenderer>("Display");
        next.action.Invoke();
        Assert.Equal("1", screen.sprite.name);
        next.action.Invoke();
        next.action.Invoke();
        Assert.Equal("0", screen.sprite.name);
    }

    [Fact]
    public void LockOpensOnceAndOnlyOnItsPassword()
    {
        ButtonController enter = Get<ButtonController>("Enter");
        int opened = 0;
        Get<PasswordController>("Lock").action_.AddListener(() => opened++);
        enter.action.Invoke();
        Assert.Equal(0, opened);
        Get<ButtonController>("Next").action.Invoke();
        Get<ButtonController>("Next").action.Invoke();
        // Two Next presses bring the display to 2, the password; of the two Enter presses that
        // follow, only one opens the lock.
        enter.action.Invoke();
        enter.action.Invoke();
        Assert.Equal(1, opened);
    }

    [Fact]
    public void PlatformCarriesThePlayerAndComesBack()
    {
        Transform platform = Get<Transform>("Platform");
        Place(-6, 1.2f);
        Hold(20);
        Assert.Equal(platform, player.transform.parent);
        // 0.75 is half the platform's 0.5 height plus half the player's 1, so the player rests on
        // the platform's top.
        Assert.Equal(platform.position.y + 0.75f, player.transform.position.y, 2);
        Hold(1, KeyCode.W);
        // 11 here, where a jump from the ground gives 10; the platform's speed is 1.
        Assert.Equal(11, body.velocity.y, 2);
        Hold(405);
        Assert.Equal(1.27f, platform.position.y, 2);
    }

    [Fact]
    public void EnemyPatrolsThereAndBack()
    {
        Hold(649);
        // At 0.5 units a second, 649 frames cover about 6.49 units, which fits out 2 to local 2,
        // back 4 to -2, then about 0.5 again, ending near -1.5.
        Assert.Equal(-1.5f, Get<Transform>("Enemy 1").localPosition.x, 1);
    }

    [Fact]
    public void EnemyAppearsNearThePlayer()
    {
        EnemyAppearEffect appear = Get<EnemyAppearEffect>("Enemy 1");
        EnemyMovementController move = Get<EnemyMovementController>("Enemy 1");
        // The enemy at x 20 is 3 units away, inside the appear_dist of 4; at x 0 it is 20 away.
        Place(17, 0.5f);
        Hold(1);
        Assert.True(appear.state1.enabled && !appear.state0.enabled);
        Assert.Equal(0, move.speed);
        Assert.Equal(0.4f, appear.transform.localScale.x, 2);
        Place(0, 0.5f);
        Hold(1);
        Assert.True(appear.state0.enabled && !appear.state1.enabled);
        Assert.Equal(0.5f, move.speed);
    }

    [Fact]
    public void EnemyStompedBouncesAndGoesAfterMoreThanItsLives()
    {
        Transform enemy = Get<Transform>("Enemy 1");
        // Dropped onto Enemy 1, which has 1 life: the first stomp bounces at 10 and leaves it, the
        // second bounces at 20 and removes it.
        Place(20, 3);
        Until("sound kill");
        Assert.Equal(10, body.velocity.y);
        Assert.Equal(-0.4f, Get<Transform>("Main Camera").localPosition.y);
        Assert.NotNull(Find("Enemy 1"));
        Until("sound kill", 2);
        Assert.Equal(20, body.velocity.y);
        Assert.Null(Find("Enemy 1"));
        Assert.Equal(enemy.position, Find("Dust(Clone)").transform.position);
    }

    [Fact]
    public void EnemyKillsFromTheSide()
    {
        Place(18, 0.5f);
        Until("sound death", 1, KeyCode.D);
        Assert.Equal(10, body.velocity.y);
        Assert.Equal(0, Count("sound kill"));
    }

    [Fact]
    public void EnemyType2GoesAtAnyTouch()
    {
        GameObject crate = new GameObject("Crate");
        // The crate's bottom meets Enemy 2's top at y 1 with gap 0, which counts as touching, yet
        // only the player's touch removes it; at x 25 the two 1-wide boxes touch side by side.
        crate.transform.position = new Vector3(26, 1.5f, 0);
        crate.AddComponent<BoxCollider2D>();
        crate.AddComponent<Rigidbody2D>();
        Hold(1);
        Assert.NotNull(Find("Enemy 2"));
        Place(25, 0.5f);
        Hold(1);
        Assert.Null(Find("Enemy 2"));
        Assert.Equal(1, Count("sound kill"));
        Assert.Equal(new Vector3(26, 0.5f, 0), Find("Dust(Clone)").transform.position);
        Assert.Equal(-0.2f, Get<Transform>("Main Camera").localPosition.y);
    }

    [Fact]
    public void ExplosionEndsTheLevel()
    {
        InterfaceController ui = Get<InterfaceController>("Interface");
        AudioSource music = Get<AudioSource>("music");
        Place(40, 0.5f);
        Hold(1);
        Assert.True(Find("Explosion").activeSelf);
        Assert.Equal(1, Count("sound music ending"));
        Assert.Equal(new Vector2(-1, -0.4f), body.velocity);
        Assert.Equal(new Vector2(), Physics2D.gravity);
        Assert.False(ui.enabled);
        Hold(75);
        Assert.Equal(0.25f, ui.shade.GetFloat("_Shade"), 2);
        Hold(80);
        Assert.Equal(1, Count("scene 4 loaded"));
        // The stub's load removes every object not kept, so music surviving the scene 4 load means
        // it was kept.
        Assert.True(music);
    }

    [Fact]
    public void TeleportFadesOutLoadsTheSceneAndFadesIn()
    {
        TeleportController teleport = player.GetComponent<TeleportController>();
        // Set to 1 so the test can see the load put it back to 0.
        CheckpointController.last = 1;
        teleport.teleport(2);
        Hold(50);
        Assert.Equal(1, teleport.player_mat.GetFloat("_Cutoff"), 1);
        Assert.Equal(0.5f, teleport.shade_mat.GetFloat("_Shade"), 1);
        Hold(55);
        Assert.Equal(1, Count("scene 2 loaded"));
        Assert.Equal(0, CheckpointController.last);
        Assert.Equal(2, Count("sound teleport"));
        // The load rebuilds the player, so the new player's material is read; it starts at 1 and
        // reaches 0 after 50 frames.
        Material fade = player.GetComponent<TeleportController>().player_mat;
        Assert.Equal(1, fade.GetFloat("_Cutoff"), 1);
        Hold(50);
        Assert.Equal(0, fade.GetFloat("_Cutoff"));
    }
}
