/*
 * Plays the game's rules through the example's scenes with xUnit. Load asks for a scene and runs
 * the frame that builds and starts it. Press and Hold feed keys through Engine.Press and run the
 * frames in which they go down and come up, and Run advances whole frames of 0.02 s. The tests
 * then read back the scripts' fields, texts, tags and log lines. The engine, the time scale and
 * the prefabs made once in the static constructor are shared by every test, so each test begins
 * with Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in is one engine for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/JOBS.md, then the rules that they rest on, each played through the
/// example's scenes: keys fed to Input, frames run, and what the scripts set read back.
/// </summary>
public class GameTests
{
    /// <summary>
    /// This runs once per process, before any test loads a scene, since the builders read the
    /// prefabs it makes.
    /// </summary>
    static GameTests() => Scenes.Register();

    static void Load(string scene)
    {
        // A pause left by an earlier test would otherwise carry over, because Frame scales Step by
        // this value and at 0 skips FixedUpdate and physics.
        Time.timeScale = 1;
        // This keeps checks such as "sound: play heal" to this test's own lines.
        Engine.log.Clear();
        SceneManager.LoadScene(scene);
        // LoadScene only sets Engine.pending. This frame loads the scene, wakes and starts it, and
        // runs its first Update, so each test begins 0.02 s in.
        Engine.Frame();
    }

    static void Run(float seconds)
    {
        // Only whole frames run: 1 s is 50 frames, 0.1 s is 5, and 3.1 s rounds to 155.
        for (int i = 0; i < Math.Round(seconds / Engine.Step); i++) Engine.Frame();
    }

    /// <summary>Holds the keys for the seconds given, then runs the frame in which they are released.</summary>
    static void Hold(float seconds, params string[] keys)
    {
        foreach (var key in keys) Engine.Press(key, true);
        // A zero hold still gives the keys one frame, the frame in which GetKeyDown is true.
        Run(Math.Max(seconds, Engine.Step));
        foreach (var key in keys) Engine.Press(key, false);
        // The release frame is the one in which GetKeyUp is true, so Hold(0.5f) runs 25 frames
        // with the keys down and then one without them.
        Engine.Frame();
    }

    /// <summary>
    /// A press takes two frames, 0.04 s: one with the keys down and one with them up.
    /// </summary>
    static void Press(params string[] keys) => Hold(0, keys);

    static string Scene => SceneManager.GetActiveScene().name;
    static GameObject Vampire => GameManager.gm.vampire;
    static Health Health => Vampire.GetComponent<Health>();
    static Instantiation Room => GameManager.gm.room.GetComponent<Instantiation>();
    /// <summary>
    /// This also finds hidden objects, and First throws when no object has the name.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);
    /// <summary>
    /// Only active objects are returned, in the order they were made; a destroyed object drops out
    /// at the end of its frame.
    /// </summary>
    static List<GameObject> Tagged(string tag) => Engine.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToList();
    static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.1f, expected + 0.1f);

    /// <summary>Holds every creature still, so that only those a test places meet the vampire.</summary>
    static void Still()
    {
        // Only creatures already in the scene stop. Prefabs are not in Engine.Objects, so any
        // creature spawned later still moves.
        foreach (var m in Engine.Objects.Select(o => o.GetComponent<Movement>()).Where(m => m != null)) m.speed = 0;
    }

    /// <summary>Aims right and puts the first creature with the tag three units ahead of the vampire.</summary>
    static GameObject Ahead(string tag)
    {
        Press("right");
        var target = Tagged(tag)[0];
        // At 6 units a second, a projectile covers these 3 units in about 0.5 s, well inside the
        // Run(1) that follows.
        target.transform.position = Vampire.transform.position + new Vector3(3, 0, 0);
        return target;
    }

    [Fact]
    public void IntroOpensTheTutorialOrTheControlsAndQuits()
    {
        Load("Intro");
        Press("left shift");
        Assert.Equal("Controls", Scene);
        Load("Intro");
        Press("space");
        Assert.Equal("Tutorial", Scene);
        Load("Intro");
        Press("q");
        // Frame never reads Engine.quit, so it is cleared here for the tests that follow.
        Assert.True(Engine.quit);
        Engine.quit = false;
    }

    [Fact]
    public void ControlsReturnToTheIntro()
    {
        Load("Controls");
        Run(1);
        Assert.Equal("Controls", Scene);
        Press("space");
        Assert.Equal("Intro", Scene);
    }

    [Fact]
    public void EachReleaseOfSpaceRunsTheNextTutorialStepIntoTheMainLevel()
    {
        Load("Tutorial");
        var t = GameManagerTutorial.gm;
        Assert.False(t.vampire.activeSelf);
        Press("space");
        Assert.True(t.vampire.activeSelf);
        Assert.Equal(Color.yellow, t.vampire.GetComponent<SpriteRenderer>().color);
        Assert.Equal("Health: 10", t.healthText.text);
        Press("space");
        Press("space");
        Assert.True(t.hybrid.activeSelf && t.hybridText.activeSelf);
        Press("space");
        Assert.True(t.human.activeSelf && t.humanText.activeSelf);
        Press("space");
        Assert.True(t.hunter.activeSelf);
        Assert.False(t.hybrid.activeSelf || t.human.activeSelf);
        Assert.Equal("Risk: 5/5", t.riskText.text);
        var hunterAt = t.hunter.transform.position;
        // The shown hunter is expected to neither move nor fire during these four seconds.
        Run(4);
        Assert.Equal(hunterAt, t.hunter.transform.position);
        Assert.DoesNotContain(Engine.Objects, o => o.name.StartsWith("Hunter_Bullet"));
        Press("space");
        Assert.Equal("Risk: 0/5", t.riskText.text);
        Assert.False(t.hunter.activeSelf);
        var start = t.vampire.transform.position;
        Hold(0.5f, "right");
        Assert.True(t.vampire.transform.position.x > start.x + 1);
        // The seventh press stops movement; the eighth gives back movement and attack and shows
        // both creatures.
        Press("space");
        Assert.False(t.vampire.GetComponent<PlayerMovement>().canMove);
        Press("space");
        Assert.True(t.vampire.GetComponent<Attack>().canAttack && t.vampire.GetComponent<PlayerMovement>().canMove);
        Assert.True(t.vampire.GetComponent<Health>().enabled && t.hybrid.activeSelf && t.human.activeSelf);
        // The ninth and tenth presses end the tutorial. The extra frame is needed because a load
        // only takes effect at the start of the next frame.
        Press("space");
        Press("space");
        Engine.Frame();
        Assert.Equal("Main", Scene);

        Load("Tutorial");
        Press("o");
        Assert.Equal("Main", Scene);
        Load("Tutorial");
        Press("q");
        Assert.Equal("Intro", Scene);
    }

    [Fact]
    public void TheTutorialKeepsHealthAndABloodTrackOnTheHumanRaisesTheRiskAndTeleports()
    {
        Load("Tutorial");
        var t = GameManagerTutorial.gm;
        // Eight presses reach the step where the vampire can move and attack again.
        for (int step = 0; step <= 7; step++) Press("space");
        Still();
        // The hybrid is sent far away because its touch costs a point.
        t.hybrid.transform.position = new Vector3(-10, 10, 0);
        Press("right");
        var target = t.vampire.transform.position + new Vector3(3, 0, 0);
        t.human.transform.position = target;
        Press("z");
        Run(1);
        Assert.True(t.human == null);
        Assert.Equal("Risk: 1/5", t.riskText.text);
        Near(target.x, t.vampire.transform.position.x);
        Run(6);
        // Health stays 20 despite the throw's cost and six seconds past the 5 s at which the
        // level's drain takes its first point.
        Assert.Equal(20, t.vampire.GetComponent<Health>().currentHealth);
    }

    [Fact]
    public void ArrowsMoveTheVampireAtFourUnitsASecondAndTheCameraFollows()
    {
        Load("Main");
        // Children follow their parent's activity, so hiding the room also hides every creature in
        // it.
        GameManager.gm.room.SetActive(false);
        var start = Vampire.transform.position;
        Hold(1, "right");
        Near(start.x + 4, Vampire.transform.position.x);
        Assert.Equal(start.y, Vampire.transform.position.y);
        // Diagonal movement is normalised: 4 / √2 ≈ 2.83 on each axis, and the aim becomes (-0.71,
        // 0.71).
        Hold(1, "up", "left");
        Near(start.x + 4 - 2.83f, Vampire.transform.position.x);
        Near(start.y + 2.83f, Vampire.transform.position.y);
        Near(-0.71f, Vampire.GetComponent<PlayerMovement>().getShootingDir().x);
        Near(0.71f, Vampire.GetComponent<PlayerMovement>().getShootingDir().y);
        Run(0.1f);
        var camera = Tagged("MainCamera")[0].transform.position;
        Assert.Equal((Vampire.transform.position.x, Vampire.transform.position.y, -10f), (camera.x, camera.y, camera.z));
    }

    [Fact]
    public void ZAndXThrowAheadAtSixUnitsASecondCostingHealthWithOneCooldown()
    {
        Load("Main");
        GameManager.gm.room.SetActive(false);
        Press("right");
        int health = Health.currentHealth;
        // Z and X in the same frame make one track and no bat. An X 0.04 s later is still refused,
        // so one cooldown serves both throws.
        Press("z", "x");
        Press("x");
        var track = Assert.Single(Tagged("BloodBullet"));
        Assert.Empty(Tagged("Bat"));
        Assert.Equal(health - 1, Health.currentHealth);
        var from = track.transform.position;
        // 0.5 s at 6 units a second is 3 units.
        Run(0.5f);
        Near(from.x + 3, track.transform.position.x);
        Assert.Equal(from.y, track.transform.position.y);
        Press("x");
        Assert.Single(Tagged("Bat"));
        Assert.Equal(health - 2, Health.currentHealth);
        // By now the track is about 2.1 s old and gone, while the bat, about 1.5 s old, remains.
        Run(1.5f);
        Assert.True(track == null);
        Assert.Single(Tagged("Bat"));
    }

    [Fact]
    public void AProjectileEatsAVillagerOrAHybridAndTheBloodTrackTeleports()
    {
        Load("Main");
        Still();
        var villager = Ahead("Human");
        var at = villager.transform.position;
        Press("z");
        Run(1);
        Assert.True(villager == null);
        Assert.Equal((at.x, at.y), (Vampire.transform.position.x, Vampire.transform.position.y));
        // 20, minus 1 for the throw, plus 5 for the villager. The test stays near 2.2 s of level
        // time, before the drain's first loss at 5 s.
        Assert.Equal(20 - 1 + 5, Health.currentHealth);
        Assert.Equal("Health: 24", GameManager.gm.healthText.text);
        Assert.Contains("sound: play heal", Engine.log);
        Assert.Equal("Risk: 1/5", GameManager.gm.riskText.text);

        var hybrid = Ahead("Hybrid");
        var stay = Vampire.transform.position;
        Press("x");
        Run(1);
        Assert.True(hybrid == null);
        Assert.Equal(stay, Vampire.transform.position);
        Assert.Equal(24 - 1 + 5, Health.currentHealth);
        Assert.Equal("Risk: 1/5", GameManager.gm.riskText.text);
    }

    [Fact]
    public void HealthDrainsFasterAsTheLevelGoesOnAndEachLossFlashesRed()
    {
        Load("Main");
        GameManager.gm.room.SetActive(false);
        Health.currentHealth = 1000;
        var losses = new List<(float at, int amount)>();
        // Each frame that lowers health records when the loss happened and how big it was; the
        // sprite must be red in that same frame.
        for (int last = 1000; Time.timeSinceLevelLoad < 105; last = Health.currentHealth)
        {
            Engine.Frame();
            if (Health.currentHealth == last) continue;
            losses.Add((Time.timeSinceLevelLoad, last - Health.currentHealth));
            Assert.Equal(Color.red, Vampire.GetComponent<SpriteRenderer>().color);
        }
        Assert.InRange(losses[0].at, 5, 5.1);
        // For each stage, the gap after the first loss past from is checked. For example, after 20
        // s it is one point every 4 s, and after 101 s two points every 0.5 s; the extra 0.05
        // allows up to two late frames.
        foreach (var (from, every, amount) in new[] { (20f, 4f, 1), (50f, 3f, 1), (65f, 2f, 2), (85f, 1f, 2), (101f, 0.5f, 2) })
        {
            int i = losses.FindIndex(l => l.at > from);
            Assert.InRange(losses[i + 1].at - losses[i].at, every, every + 0.05f);
            Assert.Equal(amount, losses[i + 1].amount);
        }
    }

    [Fact]
    public void TheVillageStartsAwayFromTheVampireGrowsOnTimersUpToFifteenAndCreaturesWanderThenLeave()
    {
        Load("Main");
        Health.currentHealth = 1000;
        var creatures = Tagged("Human").Concat(Tagged("Hybrid")).ToList();
        Assert.Equal(new[] { "Human", "Human", "Hybrid" }, creatures.Select(c => c.tag));
        Assert.All(creatures, c => Assert.True(Math.Abs(c.transform.position.y) > 5 && (c.transform.position.x < -5 || c.transform.position.x > 7)));
        // By 3.1 s one villager has been added, and by 4.1 s one hybrid.
        Run(3.1f);
        Assert.Equal(3, Tagged("Human").Count);
        Run(1);
        Assert.Equal(2, Tagged("Hybrid").Count);
        var vel = creatures[0].GetComponent<Movement>().vel;
        // Each velocity component is -1, 0 or 1, and the two are never both zero.
        Assert.True(vel.x is -1 or 0 or 1 && vel.y is -1 or 0 or 1 && (vel.x != 0 || vel.y != 0));
        Run(16);
        Assert.True(creatures[0] == null);

        // With a 0.1 s villager timer, the room is expected to hold exactly 15 children after 3 s.
        Room.instanHumanTime = 0.1f;
        Run(3);
        Assert.Equal(15, GameManager.gm.room.transform.childCount);
    }

    [Fact]
    public void CreaturesTurnBackAtTheRoomsEdgeAndAHybridsTouchCostsOneHealth()
    {
        Load("Main");
        Still();
        var villager = Tagged("Human")[0].GetComponent<Movement>();
        // Still() set its speed to 0, so only the velocity changes: one frame at 14.5 is enough to
        // turn it inward.
        villager.transform.position = new Vector3(14.5f, 0, 0);
        Engine.Frame();
        Assert.Equal((-1f, 0f), (villager.vel.x, villager.vel.y));
        villager.transform.position = new Vector3(0, -14.5f, 0);
        Engine.Frame();
        Assert.Equal((0f, 1f), (villager.vel.x, villager.vel.y));

        int health = Health.currentHealth;
        // A gap of 0.5 is under 1 on every axis. OnTriggerEnter fires only when a pair starts to
        // overlap, so a second of contact costs one point, not one per frame.
        Tagged("Hybrid")[0].transform.position = Vampire.transform.position + new Vector3(0.5f, 0, 0);
        Run(1);
        Assert.Equal(health - 1, Health.currentHealth);
        Assert.Equal("Health: " + (health - 1), GameManager.gm.healthText.text);
    }

    [Fact]
    public void TheFifthVillagerKilledBringsAHunterThatChasesFiresARingAndLeaves()
    {
        Load("Main");
        Health.currentHealth = 1000;
        Still();
        // With risk at 4, the next villager eaten is the fifth.
        Room.risk = 4;
        Ahead("Human");
        Press("z");
        // This waits up to 100 frames, 2 s, for the track to land and the hunter to arrive.
        for (int i = 0; i < 100 && Tagged("Hunter").Count == 0; i++) Engine.Frame();
        var hunter = Assert.Single(Tagged("Hunter"));
        Assert.Equal("Risk: 5/5", GameManager.gm.riskText.text);
        // The text still shows 5/5 while the counter has already returned to 0.
        Assert.Equal(0, Room.getRisk());
        Assert.InRange(Math.Abs(hunter.transform.position.x - Vampire.transform.position.x), 2, 5);
        Assert.InRange(Math.Abs(hunter.transform.position.y - Vampire.transform.position.y), 1, 3);
        // The hunter covers 1 unit in 0.2 s, so it moves at 5 units a second.
        Run(1.2f);
        var from = hunter.transform.position;
        Run(0.2f);
        Near(1, Distance(from, hunter.transform.position));
        Run(1.7f);
        var ring = Engine.Objects.Where(o => o.name.StartsWith("Hunter_Bullet_")).ToList();
        Assert.Equal(Enumerable.Range(0, 12).Select(i => "Hunter_Bullet_" + i), ring.Select(b => b.name));
        var ringAt = ring.Select(b => b.transform.position).ToList();
        Run(0.2f);
        Assert.All(ring.Zip(ringAt), b => Near(1, Distance(b.First.transform.position, b.Second)));
        Assert.Equal("Risk: 0/5", GameManager.gm.riskText.text);
        // Two seconds later the hunter and its whole ring are destroyed, so each compares equal to
        // null.
        Run(2);
        Assert.True(hunter == null);
        Assert.All(ring, b => Assert.True(b == null));
    }

    [Fact]
    public void AHuntersBulletsCostFiveEachItsTouchOneAndProjectilesPassThroughIt()
    {
        Load("Main");
        Still();
        Room.risk = 5;
        Engine.Frame();
        var hunter = Tagged("Hunter")[0];
        // With speed 0 the hunter stays where it is put, 0.5 from the vampire.
        hunter.GetComponent<HunterMovement>().hunterSpeed = 0;
        Health.currentHealth = 1000;
        hunter.transform.position = Vampire.transform.position + new Vector3(0.5f, 0, 0);
        Run(0.1f);
        Assert.Equal(999, Health.currentHealth);
        Press("right");
        Press("z");
        Run(0.2f);
        Assert.True(hunter != null && Tagged("BloodBullet").Count == 1);
        Run(3);
        // Health is 999, minus 1 for the throw and 12 × 5 for every bullet of the ring hitting.
        Assert.Equal(999 - 1 - 12 * 5, Health.currentHealth);
    }

    [Fact]
    public void FromNinetySecondsHuntersComeOnATimerThatQuickens()
    {
        Load("Main");
        Health.currentHealth = 100000;
        var seen = new HashSet<GameObject>();
        var arrivals = new List<float>();
        var hybridEvery = new Dictionary<int, float>();
        for (int frame = 1; Time.timeSinceLevelLoad < 160; frame++)
        {
            Engine.Frame();
            foreach (var h in Tagged("Hunter"))
                if (seen.Add(h)) arrivals.Add(Time.timeSinceLevelLoad);
            // At 50 frames a second, frame 500 is second 10.
            if (frame % 50 == 0) hybridEvery[frame / 50] = Room.instanHybridTime;
        }
        Assert.Equal(new[] { 4f, 5f, 6f, 8f, 10f }, new[] { 10, 20, 35, 50, 65 }.Select(s => hybridEvery[s]));
        Assert.InRange(arrivals[0], 90, 90.1);
        // The gap after the first arrival past each time is checked: 10 s past 89 s, 6 s past 121
        // s, 4 s past 151 s.
        foreach (var (from, every) in new[] { (89f, 10f), (121f, 6f), (151f, 4f) })
        {
            int i = arrivals.FindIndex(a => a > from);
            Near(every, arrivals[i + 1] - arrivals[i]);
        }
    }

    [Fact]
    public void TheClockShowsWholeSecondsAndStopsAtGameOver()
    {
        Load("Main");
        // 3.5 s plus the 0.02 s load frame shows as 3, with the fraction dropped.
        Run(3.5f);
        Assert.Equal("Time: 3s", Find("TimeText").GetComponent<UnityEngine.UI.Text>().text);
        Health.changeHealth(-100);
        Run(2);
        Assert.Equal("Time: 3s", Find("TimeText").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void PFreezesMovementDrainAndSpawningUntilPressedAgain()
    {
        Load("Main");
        Run(1);
        Press("p");
        var creatures = Tagged("Human").Concat(Tagged("Hybrid")).ToList();
        var where = creatures.Select(c => c.transform.position).ToList();
        var vampireAt = Vampire.transform.position;
        int health = Health.currentHealth, count = GameManager.gm.room.transform.childCount;
        // While paused, 11 s cover both the drain's first loss and the spawn timers, yet nothing
        // may change.
        Hold(1, "right");
        Run(10);
        Assert.Equal(where, creatures.Select(c => c.transform.position));
        Assert.Equal(vampireAt, Vampire.transform.position);
        Assert.Equal((health, count), (Health.currentHealth, GameManager.gm.room.transform.childCount));
        Press("p");
        Run(6);
        Assert.NotEqual(health, Health.currentHealth);
        Assert.NotEqual(count, GameManager.gm.room.transform.childCount);
        Press("p");
        Press("q");
        Assert.Equal(("Intro", 1f), (Scene, Time.timeScale));
    }

    [Fact]
    public void OneTogglesInvincibility()
    {
        Load("Main");
        GameManager.gm.room.SetActive(false);
        // Six seconds pass both the throw and the drain's 5 s without health dropping.
        Press("1");
        Press("right");
        Press("z");
        Run(6);
        Assert.Equal(20, Health.currentHealth);
        Press("1");
        Press("x");
        Assert.Equal(19, Health.currentHealth);
    }

    [Fact]
    public void MusicPlaysFromTheStartAndMPausesAndResumesIt()
    {
        Load("Main");
        var music = Find("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Press("m");
        Assert.False(music.isPlaying);
        Press("m");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void AtNoHealthTheGameIsOverUntilSpaceReplaysAndQLeaves()
    {
        Load("Main");
        Run(0.5f);
        var creatures = Tagged("Human").Concat(Tagged("Hybrid")).ToList();
        // 1 - 5 leaves the field at -4 while the text reads 0.
        Health.currentHealth = 1;
        Health.changeHealth(-5);
        Assert.Contains("sound: play die", Engine.log);
        Assert.Equal("Health: 0", GameManager.gm.healthText.text);
        Assert.True(Find("GameOverText").activeSelf && Find("ReplayText").activeSelf);
        Assert.All(creatures, c => Assert.False(c.activeInHierarchy));
        var at = Vampire.transform.position;
        // After game over, arrows, throws and six more seconds must change nothing.
        Hold(1, "right");
        Press("z");
        Run(6);
        Assert.Equal(at, Vampire.transform.position);
        Assert.Empty(Tagged("BloodBullet"));
        Assert.Equal(-4, Health.currentHealth);
        Press("space");
        Assert.Equal("Main", Scene);
        Assert.Equal((20, "Health: 20"), (Health.currentHealth, GameManager.gm.healthText.text));
        Press("q");
        Assert.Equal("Intro", Scene);
    }
}
