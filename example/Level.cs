// Does the host's part in place of a Unity scene: builds the level of ../shared/JOBS.md for whichever scene is loaded.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Static, so the player field and the sceneLoaded subscription outlive every scene; Build makes a
/// whole new set of objects on each load, after the stub's load has removed the old ones.
/// </summary>
public static class Level
{
    public static GameObject player;

    static Level()
    {
        // Runs on the first use of Level, which is Load in the example and the tests, so Build is
        // subscribed before the first scene is asked for.
        SceneManager.sceneLoaded += Build;
    }

    // The scene is built at the start of the next frame.
    public static void Load(int scene) => SceneManager.LoadScene(scene);

    /// <summary>
    /// The renderer and collider are centred on (x, y); a trigger box reports overlaps without
    /// pushing bodies apart. Ground and Platform pass layer 8, the rest keep 0.
    /// </summary>
    static GameObject Box(string name, float x, float y, float width, float height, int layer = 0, bool trigger = false)
    {
        GameObject o = new GameObject(name) { layer = layer };
        o.transform.position = new Vector3(x, y, 0);
        o.AddComponent<SpriteRenderer>();
        BoxCollider2D box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return o;
    }

    /// <summary>
    /// Each sound gets its own object named for it; the stub's Play prints that name after "sound
    /// ", which is what the tests count.
    /// </summary>
    static AudioSource Sound(string name) => new GameObject(name).AddComponent<AudioSource>();

    static SpriteRenderer Label(string name, float alpha)
    {
        SpriteRenderer label = new GameObject(name).AddComponent<SpriteRenderer>();
        label.color = new Color(1, 1, 1, alpha);
        return label;
    }

    static ButtonController Button(string name, float x, AudioSource click)
    {
        // A 1 by 0.2 trigger centred at y 0.1 spans y 0 to 0.2, lying on the ground's top where a
        // standing player overlaps it; up and down are the sprite names the tests check.
        ButtonController button = Box(name, x, 0.1f, 1, 0.2f, 0, true).AddComponent<ButtonController>();
        button.state0 = new Sprite { name = "up" };
        button.state1 = new Sprite { name = "down" };
        button.action = new UnityEvent();
        button.click_sound = click;
        return button;
    }

    static void Build(Scene scene)
    {
        // The layout is the same whatever scene was asked for; only its index is printed, and
        // tests count these lines to see reloads.
        Console.WriteLine("scene " + scene.buildIndex + " loaded");
        AudioSource music = Sound("music");
        AudioSource click = Sound("click");
        AudioSource save = Sound("save");
        // One material is shared by the teleport and the interface, so both write the same _Shade
        // value.
        Material shade = new Material();
        // Centre x 20 and width 60 give ground from x -10 to 50, with its top at y 0; past x 50
        // the player falls.
        Box("Ground", 20, -0.5f, 60, 1, 8);

        // A 1 by 1 box at y 0 sinks 0.5 into the ground, so the first physics step pushes it up
        // along that shallower axis to rest at y 0.5, the height the tests place it at.
        player = Box("Player", 0, 0, 1, 1);
        player.tag = "Player";
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        PlayerController p = player.AddComponent<PlayerController>();
        p.move_speed = 5;
        p.jump_speed = 10;
        // The tests expect gravityScale 4 at rest, 2 just after a jump with W still held, and 3
        // when falling.
        p.grav = new float[] { 2, 3, 4 };
        p.jumps_count = 2;
        p.jump_sound = Sound("jump");
        p.trick_sound = Sound("trick");
        p.kill_sound = Sound("kill");
        p.land_sound = Sound("land");
        p.death_sound = Sound("death");
        TeleportController teleport = player.AddComponent<TeleportController>();
        teleport.player_mat = new Material();
        teleport.shade_mat = shade;
        teleport.teleport_sound = Sound("teleport");

        GameObject rig = new GameObject("Camera rig");
        CameraController follow = rig.AddComponent<CameraController>();
        follow.point = player.transform;
        follow.factor = 0.1f;
        GameObject view = new GameObject("Main Camera") { tag = "MainCamera" };
        view.transform.parent = rig.transform;
        view.AddComponent<Camera>();
        p.shake_controller = view.AddComponent<CameraShakeController>();
        p.shake_controller.k = 0.3f;
        p.shake_controller.STEPS = 4;
        p.shake_controller.friction = 0.4f;

        // A 2 by 0.5 box at y 0.25 spans y 0 to 0.5 on the ground; target lies 3.75 straight above
        // start.
        PlatformController platform = Box("Platform", -6, 0.25f, 2, 0.5f, 8).AddComponent<PlatformController>();
        platform.start = new Vector2(-6, 0.25f);
        platform.target = new Vector2(-6, 4);
        platform.speed = 1;

        for (int i = 0; i < 2; i++)
        {
            CheckpointController checkpoint = Box("Checkpoint " + i, 5 + 25 * i, 0.5f, 1, 1, 0, true).AddComponent<CheckpointController>();
            checkpoint.number = i;
            checkpoint.save_sound = save;
        }

        GameObject screen = new GameObject("Display");
        screen.transform.position = new Vector3(8, 3, 0);
        DisplayController display = screen.AddComponent<DisplayController>();
        display.states = new[] { new Sprite { name = "0" }, new Sprite { name = "1" }, new Sprite { name = "2" } };
        screen.AddComponent<SpriteRenderer>().sprite = display.states[0];
        Button("Next", 8, click).action.AddListener(display.changeState);
        PasswordController lock_ = new GameObject("Lock").AddComponent<PasswordController>();
        lock_.displays = new[] { display };
        // The lock opens when the display shows state 2, which is two presses of Next from the
        // first state.
        lock_.password = new[] { 2 };
        lock_.action_ = new UnityEvent();
        lock_.action_.AddListener(() => teleport.teleport(2));
        Button("Enter", 10, click).action.AddListener(lock_.action);

        // Dust is a template left in the scene; the tests find its copies as Dust(Clone).
        GameObject dust = new GameObject("Dust");
        GameObject path = new GameObject("Enemy 1 path");
        path.transform.position = new Vector3(20, 0.5f, 0);
        GameObject enemy = Box("Enemy 1", 20, 0.5f, 1, 1);
        // Parenting keeps the world position, so the enemy's local x starts at 0; the patrol test
        // reads local x.
        enemy.transform.parent = path.transform;
        EnemyMovementController patrol = enemy.AddComponent<EnemyMovementController>();
        patrol.start = -2;
        patrol.target = 2;
        patrol.speed = 0.5f;
        EnemyType1Hitbox hitbox = enemy.AddComponent<EnemyType1Hitbox>();
        hitbox.lives = 1;
        hitbox.death_dust = dust;
        EnemyAppearEffect appear = enemy.AddComponent<EnemyAppearEffect>();
        appear.appear_dist = 4;
        appear.player = player.transform;
        // Box added one renderer, which GetComponent returns; the one added next is the second
        // look.
        appear.state0 = enemy.GetComponent<SpriteRenderer>();
        appear.state1 = enemy.AddComponent<SpriteRenderer>();
        Box("Enemy 2", 26, 0.5f, 1, 1).AddComponent<EnemyType2Hitbox>().death_dust = dust;

        InterfaceController ui = new GameObject("Interface").AddComponent<InterfaceController>();
        ui.labels = new[] { Label("GameOver", 1), Label("PressAnyKey", 0), Label("Paused", 0) };
        ui.shade = shade;
        ui.pause_shade = 0.5f;
        ui.background_music = music;
        ui.bhs = new MonoBehaviour[] { p, patrol, appear, platform };
        ui.rbs = new[] { body };
        p.int_controller = ui;
        teleport.int_controlller = ui;

        ButtonController detonator = Button("Detonator", 40, click);
        // The explosion shares the detonator's object; Explosion starts inactive, and the test
        // expects it active once the player stands on the button at x 40.
        ExplosionEffect explosion = detonator.gameObject.AddComponent<ExplosionEffect>();
        explosion.explosion = new GameObject("Explosion");
        explosion.explosion.SetActive(false);
        explosion.music_source = music;
        explosion.music = new AudioClip { name = "ending" };
        explosion.rb = body;
        explosion.int_controlller = ui;
        detonator.action.AddListener(explosion.startExploding);
    }
}
