/*
 * Checks the player and boss scripts and the example host with xUnit. The tests work through the
 * stub's static Time, Input, scene list and SendMessage, with no running engine. The constructor
 * resets that shared state before each test, and helpers build bodies, feed one frame of axes and
 * capture console output. Most tests set the clock by hand and call handlers or state callbacks
 * directly; the last one runs the example's entry point on scripted input lines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's time, input and scene are static: this class's tests run one at a time.
public class GameTests
{
    public GameTests()
    {
        Time.time = 0f;
        // A deltaTime of 1 makes per-frame moves equal per-second speeds, which the expected
        // numbers below rely on.
        Time.deltaTime = 1f;
        GameObject.all.Clear();
    }

    static GameObject NewPlayer()
    {
        GameObject p = Scene.Body("Player", 1).gameObject;
        p.AddComponent<PlayerController>().fireRate = .5f;
        p.SendMessage("Start");
        return p;
    }

    static Animator NewBoss()
    {
        Animator a = Scene.Body("BlackMan", 3);
        a.gameObject.AddComponent<BMController>();
        a.gameObject.SendMessage("Start");
        return a;
    }

    static void Frame(GameObject p, float h, float v, float fire)
    {
        Input.axes["Horizontal"] = h;
        Input.axes["Vertical"] = v;
        Input.axes["Fire1"] = fire;
        // Update comes before FixedUpdate here, the reverse of the example's frame order.
        p.SendMessage("Update");
        p.SendMessage("FixedUpdate");
    }

    static string Log(Action act)
    {
        StringWriter w = new();
        Console.SetOut(w);
        act();
        return w.ToString();
    }

    /// <summary>
    /// A full axis gives speed 3; a diagonal gives 1.8 on each axis, which is 0.6 of full speed.
    /// </summary>
    [Theory]
    [InlineData(-1f, 0f, -3f, 0f)]
    [InlineData(1f, -1f, 1.8f, -1.8f)]
    public void PlayerMovesAtSpeedWithDiagonalsScaled(float h, float v, float vx, float vy)
    {
        GameObject p = NewPlayer();
        Frame(p, h, v, 0);
        Assert.Equal(vx, p.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(vy, p.GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    [Fact]
    public void PlayerFacesByInputWithVerticalWinning()
    {
        GameObject p = NewPlayer();
        Animator a = p.GetComponent<Animator>();
        // Select is lazy, so the frames run in order while Assert.Equal enumerates. The input
        // (1,1) expects rot 0 with up, so vertical wins, and (0,0) keeps the last rot, 3.
        var facing = new[] { (1, 1), (1, 0), (-1, -1), (-1, 0), (0, 0) }.Select(i => {
            Frame(p, i.Item1, i.Item2, 0);
            return (p.GetComponent<PlayerController>().rot, a.GetBool("up"), a.GetBool("down"));
        });
        Assert.Equal(new[] { (0, true, false), (1, false, false), (2, false, true), (3, false, false), (3, false, false) }, facing);
    }

    [Fact]
    public void HeldFireAttacksOncePerFireRate()
    {
        GameObject p = NewPlayer();
        Animator a = p.GetComponent<Animator>();
        // Fire is held through 2.2 s, and attacks are expected at 1, 1.6 and 2.2, each at least
        // fireRate 0.5 after the last. None is expected at 1.2 or 1.8, which come 0.2 s after an
        // attack. Resetting first means a true value was set in that frame.
        var attacks = new[] { 1f, 1.2f, 1.6f, 1.8f, 2.2f, 3f }.Select((t, i) => {
            Time.time = t;
            a.ResetTrigger("attack");
            Frame(p, 0, 0, i < 5 ? 1 : 0);
            return a.GetBool("attack");
        });
        Assert.Equal(new[] { true, false, true, false, true, false }, attacks);
    }

    [Theory]
    [InlineData(0, 0f, .5f, 0f)]
    [InlineData(1, .5f, 0f, -90f)]
    [InlineData(2, 0f, -.5f, 180f)]
    [InlineData(3, -.5f, 0f, 90f)]
    [InlineData(4, 0f, 0f, 0f)]
    public void AttackEffectSpawnsTowardTheFacing(int rot, float dx, float dy, float angle)
    {
        // The player stands at (1, 0) with a 64-high sprite. The effect is expected 0.32 above it,
        // half a unit toward the facing; rot 4 gives no offset and no turn.
        GameObject particle = new GameObject("AttackParticle"), p = NewPlayer();
        p.GetComponent<PlayerController>().rot = rot;
        p.AddComponent<SpriteRenderer>().sprite = new Sprite { rect = new Rect { height = 64 } };
        new AttackBehaviour { particle = particle }.OnStateEnter(p.GetComponent<Animator>(), default, 0);
        Transform spawned = GameObject.all.Last().transform;
        Assert.Equal(1 + dx, spawned.position.x, 3);
        Assert.Equal(.32f + dy, spawned.position.y, 3);
        Assert.Equal(Quaternion.Euler(0, 0, angle), spawned.rotation);
    }

    [Theory]
    [InlineData("AttackParticle", false)]
    [InlineData("AttackParticle", true)]
    [InlineData("Claw", false)]
    [InlineData("Claw", true)]
    public void BossTakesHitsFromTheAttackParticleOnly(string other, bool trigger)
    {
        bool hit = other == "AttackParticle";
        Animator boss = NewBoss();
        Collider2D col = Scene.Body(other, 3).GetComponent<Collider2D>();
        string log = Log(() => boss.gameObject.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D",
            trigger ? col : new Collision2D { collider = col }));
        Assert.Equal(hit, log.Contains("Got hit!"));
        Assert.Equal(hit, boss.GetBool("takeHit"));
    }

    [Fact]
    public void BossIdlePicksOneAttackAfterEachCooldownInItsShares()
    {
        Animator a = Scene.Body("BlackMan", 3);
        BMIdle idle = new BMIdle();
        string[] attacks = { "clawR", "clawL", "dash" };
        int[] counts = new int[3];
        idle.OnStateEnter(a, default, 0);
        Log(() => {
            // At 1 s a frame, the 2 s cooldown passes every third frame.
            for (int frame = 0; frame < 3000; frame++) {
                // Time.time stays 0 here and only the deltaTime of 1 advances. Each trigger is
                // reset after counting, so every count is one pick.
                idle.OnStateUpdate(a, default, 0);
                for (int i = 0; i < 3; i++) {
                    counts[i] += a.GetBool(attacks[i]) ? 1 : 0;
                    a.ResetTrigger(attacks[i]);
                }
            }
        });
        // The ranges lie 75 either side of 250, 350 and 400 picks out of 1000.
        Assert.Equal(1000, counts.Sum());
        Assert.InRange(counts[0], 175, 325);
        Assert.InRange(counts[1], 275, 425);
        Assert.InRange(counts[2], 325, 475);
    }

    [Theory]
    [InlineData(true, -.5f)]
    [InlineData(false, .5f)]
    public void ClawStrikesWhereTheBossStoodAndLeaves(bool left, float dx)
    {
        GameObject claw = new GameObject("Claw"), strike = new GameObject("Strike");
        // Clearing keeps the prefabs out of the scene, so Find sees only spawned copies.
        GameObject.all.Clear();
        Animator a = Scene.Body("BlackMan", 3);
        StateMachineBehaviour state = left ? new ClawLeft { clawPrefab = claw, attackPrefab = strike }
            : new ClawRight { clawPrefab = claw, attackPrefab = strike };
        state.OnStateEnter(a, default, 0);
        Assert.Equal(new Vector3(3 + dx, 1, 0), GameObject.Find("Claw").transform.position);
        // Moving the boss to the origin shows that the strike lands where the boss stood on entry,
        // 0.5 below it.
        a.transform.position = new Vector3(0, 0, 0);
        Time.deltaTime = 1.5f;
        state.OnStateUpdate(a, default, 0);
        Assert.Null(GameObject.Find("Strike"));
        state.OnStateUpdate(a, default, 0);
        Assert.Equal(new Vector3(3, -.5f, 0), GameObject.Find("Strike").transform.position);
        // Entered at time 0, the claw is expected to remain at 1.9 s and be gone at 2 s.
        Time.time = 1.9f;
        Assert.NotNull(GameObject.Find("Claw"));
        Time.time = 2f;
        Assert.Null(GameObject.Find("Claw"));
    }

    [Fact]
    public void DashMovesTheBossAtMostOneUnitTowardThePlayer()
    {
        Scene.Body("Player", 0);
        Animator a = NewBoss();
        Dash dash = new Dash();
        dash.OnStateEnter(a, default, 0);
        Time.deltaTime = 5f;
        // With deltaTime 5, the first update is expected not to move the boss and the second to
        // move it exactly 1 toward the player at 0.
        dash.OnStateUpdate(a, default, 0);
        Assert.Equal(3f, a.transform.position.x);
        dash.OnStateUpdate(a, default, 0);
        Assert.Equal(2f, a.transform.position.x);
    }

    [Fact]
    public void ClawsAndDashEndOnEveryEntry()
    {
        Scene.Body("Player", 0);
        Animator a = NewBoss();
        // A deltaTime of 9 lets each behaviour finish in one update; the second entry checks that
        // a state ends again after it is re-entered.
        Time.deltaTime = 9f;
        GameObject c = new GameObject("Claw");
        foreach (StateMachineBehaviour state in new StateMachineBehaviour[] {
            new ClawLeft { clawPrefab = c, attackPrefab = c }, new ClawRight { clawPrefab = c, attackPrefab = c }, new Dash() }) {
            for (int entry = 0; entry < 2; entry++) {
                a.ResetTrigger("end");
                state.OnStateEnter(a, default, 0);
                state.OnStateUpdate(a, default, 0);
                Assert.True(a.GetBool("end"));
            }
        }
    }

    [Fact]
    public void DeathRemovesTheBodyAfterPointFourSeconds()
    {
        Animator a = Scene.Body("BlackMan", 3);
        Time.time = 1f;
        new DeadBeahaviour().OnStateEnter(a, default, 0);
        Time.time = 1.39f;
        Assert.Same(a.gameObject, GameObject.Find("BlackMan"));
        Time.time = 1.41f;
        Assert.Null(GameObject.Find("BlackMan"));
    }

    [Theory]
    [InlineData("BlackMan", "BlackMan")]
    [InlineData("Claw", "")]
    public void PlayerLogsBumpingIntoTheBoss(string other, string log)
    {
        GameObject p = NewPlayer();
        Collider2D col = Scene.Body(other, 0).GetComponent<Collider2D>();
        // Only bumping into BlackMan should print its name; Trim drops the line ending.
        Assert.Equal(log, Log(() => p.SendMessage("OnCollisionEnter2D", new Collision2D { collider = col })).Trim());
    }

    [Fact]
    public void ExamplePlaysTheFightFromInputLines()
    {
        // The input is 0.74 s moving right, then 0.1 s firing, which makes 37 and then 5 frames of
        // 0.02 s.
        Console.SetIn(new StringReader("1 0 0 .74\n0 0 1 .1\n"));
        string log = Log(() => typeof(Scene).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
        // The hit is expected just before the 0.84 s time line, so it lands during the firing
        // frames, and the last boss state printed is TakeHit.
        Assert.Contains("Got hit!\ntime 0.84\n  Player at (2.22,", log);
        Assert.EndsWith("TakeHit\n", log);
    }
}
