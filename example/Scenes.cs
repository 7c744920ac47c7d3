// The host's part of the game: the four scenes and the prefabs, made in code with only the objects,
// tags and field values that the scripts read. The art is a placeholder: one character a sprite.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register has to run once before the first LoadScene, because the scene builders read the prefab
/// fields it fills; Program.Main and the tests' static constructor both call it first.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are made while no scene is loading, so the GameObject constructor leaves them out of
    /// Engine.objects. They get no frames, are not drawn and survive every Load, and only the
    /// copies made by Instantiate join the running scene.
    /// </summary>
    static GameObject bloodTrack, bat, villager, hybrid, bulletRing, hunter;

    /// <summary>Makes the prefabs (objects in no scene) and registers the scenes by name.</summary>
    public static void Register()
    {
        // Both projectiles carry the same BloodBullet script and all three clips; only the name,
        // tag and sprite set them apart, and the tests find each one by its tag.
        bloodTrack = Projectile("BloodTrack", "BloodBullet", '*');
        bat = Projectile("Bat", "Bat", 'w');
        villager = Creature("Villager", "Human", 'h');
        hybrid = Creature("Hybrid", "Hybrid", 'y');
        // The parent has no body of its own. Its twelve children sit at local zero, and Copy keeps
        // their names, so a fired ring holds Hunter_Bullet_0 to Hunter_Bullet_11 in that order.
        bulletRing = new GameObject("HunterBullets");
        for (int i = 0; i < 12; i++)
        {
            var bullet = Body("Hunter_Bullet_" + i, "Untagged", 'o');
            bullet.AddComponent<HunterBullet>();
            bullet.transform.parent = bulletRing.transform;
        }
        // This must come after the ring, since Hunter() stores the current bulletRing field in
        // HunterAttack.
        hunter = Hunter();
        // Each builder runs inside Engine.Load with Engine.loading set, so everything it makes
        // joins the scene. Awake and Start come only after the builder returns, so the fields set
        // here are in place before any script reads them.
        Engine.Register("Intro", () =>
            Label("IntroText", "VAMPIRE IN THE VILLAGE  -  SPACE: TUTORIAL   SHIFT: CONTROLS   Q: QUIT").gameObject.AddComponent<IntroControl>());
        Engine.Register("Controls", () =>
            Label("ControlsText", "ARROWS: MOVE AND AIM   Z: BLOOD TRACK   X: BAT   P: PAUSE   M: MUSIC   1: INVINCIBLE\n" +
                "SPACE: BACK").gameObject.AddComponent<ControlReturn>());
        Engine.Register("Main", Level);
        Engine.Register("Tutorial", Tutorial);
    }

    static void Level()
    {
        var vampire = Vampire(false);
        var room = Room(false);
        var health = Label("HealthText", "");
        var risk = Label("RiskText", "Risk: 0/5");
        Label("TimeText", "").gameObject.AddComponent<TimeCount>();
        var gameOver = Label("GameOverText", "GAME OVER").gameObject;
        var replay = Label("ReplayText", "PRESS SPACE TO REPLAY").gameObject;
        // Hidden at start, these texts are not drawn. Find in the tests still reaches them by
        // name.
        gameOver.SetActive(false);
        replay.SetActive(false);

        var music = new GameObject("Music");
        music.AddComponent<AudioSource>().clip = new AudioClip("music");
        music.AddComponent<AudioBackground>().musicClip = music.GetComponent<AudioSource>().clip;

        var manager = new GameObject("GameManager");
        manager.AddComponent<AudioSource>();
        var gm = manager.AddComponent<GameManager>();
        gm.die = new AudioClip("die");
        gm.vampire = vampire;
        gm.room = room;
        gm.healthText = health;
        gm.riskText = risk;
        gm.gameOverText = gameOver;
        gm.replayText = replay;
    }

    static void Tutorial()
    {
        var vampire = Vampire(true);
        vampire.SetActive(false);
        var room = Room(true);
        // Made while loading, this villager is a scene object, unlike the prefab of the same name.
        // As a child of the room, it dies whenever the room is killed.
        var human = Creature("Villager", "Human", 'h');
        human.transform.position = new Vector3(4, 2, 0);
        human.transform.parent = room.transform;
        var shownHybrid = Creature("Hybrid", "Hybrid", 'y');
        shownHybrid.transform.position = new Vector3(-4, 2, 0);
        var shownHunter = Hunter();
        shownHunter.transform.position = new Vector3(3, -3, 0);
        var hybridText = Label("HybridText", "y: HYBRID GREY VAMPIRE").gameObject;
        var humanText = Label("HumanText", "h: HUMAN VILLAGER").gameObject;
        // Hiding them while loading holds back Wake's Awake and Frame's Start until
        // SetActive(true) shows them.
        foreach (var shown in new[] { human, shownHybrid, shownHunter, hybridText, humanText }) shown.SetActive(false);

        var gm = new GameObject("GameManagerTutorial").AddComponent<GameManagerTutorial>();
        gm.vampire = vampire;
        gm.hybrid = shownHybrid;
        gm.human = human;
        gm.hunter = shownHunter;
        gm.room = room;
        gm.hybridText = hybridText;
        gm.humanText = humanText;
        gm.tutorialText = Label("TutorialText", "PRESS SPACE");
        gm.healthText = Label("HealthText", "");
        gm.riskText = Label("RiskText", "Risk: 0/5");
    }

    /// <summary>The vampire and the camera that follows it.</summary>
    static GameObject Vampire(bool tutorial)
    {
        var vampire = Body("Vampire", "Player", 'V');
        vampire.AddComponent<AudioSource>();
        vampire.AddComponent<PlayerMovement>();
        var attack = vampire.AddComponent<Attack>();
        attack.bloodBulletPrefab = bloodTrack;
        attack.batPrefab = bat;
        var health = vampire.AddComponent<Health>();
        health.restoreHealthSound = new AudioClip("heal");
        health.tutorial = tutorial;

        // The MainCamera tag lets Program.Draw centre its view here. The tests expect z to stay
        // -10 while x and y follow the vampire.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<CameraFollow>().target = vampire;
        return vampire;
    }

    /// <summary>
    /// The tests count this object's children as the village, up to 15.
    /// </summary>
    static GameObject Room(bool tutorial)
    {
        var room = new GameObject("Room");
        var spawner = room.AddComponent<Instantiation>();
        spawner.humanPrefab = villager;
        spawner.hybridPrefab = hybrid;
        spawner.hunterPrefab = hunter;
        spawner.tutorial = tutorial;
        return room;
    }

    /// <summary>
    /// When called from Register, this makes the prefab; when called from Tutorial, it makes a
    /// scene object. Which one depends only on Engine.loading when the GameObject is constructed.
    /// </summary>
    static GameObject Hunter()
    {
        var h = Body("Hunter", "Hunter", 'H');
        h.AddComponent<HunterMovement>();
        h.AddComponent<HunterAttack>().bulletPrefab = bulletRing;
        return h;
    }

    static GameObject Projectile(string name, string tag, char sprite)
    {
        var p = Body(name, tag, sprite);
        p.AddComponent<AudioSource>();
        var bullet = p.AddComponent<BloodBullet>();
        bullet.bloodSound = new AudioClip("blood track");
        bullet.batSound = new AudioClip("bat");
        bullet.teleport = new AudioClip("teleport");
        return p;
    }

    static GameObject Creature(string name, string tag, char sprite)
    {
        var c = Body(name, tag, sprite);
        c.AddComponent<Movement>();
        return c;
    }

    /// <summary>
    /// Every body gets a sprite, a Rigidbody that Engine.Physics moves by its velocity each step,
    /// and a unit BoxCollider. Two bodies touch when they are less than 1 apart on every axis, e.g.
    /// 0.5 on x.
    /// </summary>
    static GameObject Body(string name, string tag, char sprite)
    {
        var o = new GameObject(name) { tag = tag };
        o.AddComponent<SpriteRenderer>().sprite = sprite;
        o.AddComponent<Rigidbody>();
        o.AddComponent<BoxCollider>();
        return o;
    }

    static Text Label(string name, string text)
    {
        var t = new GameObject(name).AddComponent<Text>();
        t.text = text;
        return t;
    }
}
