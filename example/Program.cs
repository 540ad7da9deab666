// Plays the engine's part: builds the scene, plays the animator controllers and runs frames of
// 0.02 s, an input line a step: horizontal vertical fire seconds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Sets up a player and a boss on the stub engine, then serves as their frame loop, sharing the
// static Time, Input and GameObject.all with every script. Each frame advances the clock, sends
// FixedUpdate, moves each Rigidbody2D by its velocity, reports new contacts, sends Update and then
// steps both Controllers, so a trigger a script sets during a frame is acted on in that same
// frame. State is printed once per input line.
GameObject particle = new GameObject("AttackParticle");
// Instantiate copies components memberwise, so each spawned copy of this prefab also has a trigger
// collider.
particle.AddComponent<Collider2D>().isTrigger = true;
GameObject claw = new GameObject("Claw"), strike = new GameObject("Strike");
// The prefabs are assets, not in the scene.
GameObject.all.Clear();
Animator player = Scene.Body("Player", 0);
player.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { rect = new Rect { height = 64 } };
player.gameObject.AddComponent<PlayerController>().fireRate = .5f;
Animator boss = Scene.Body("BlackMan", 3);
boss.gameObject.AddComponent<BMController>();

Controller playerStates = new Controller { animator = player };
playerStates.states["Attack"] = new AttackBehaviour { particle = particle };
// A null from matches any state, Attack included, so a new attack trigger re-enters Attack.
playerStates.transitions.Add((null, "attack", "Attack"));
Controller bossStates = new Controller { animator = boss };
bossStates.states["Idle"] = new BMIdle();
bossStates.states["ClawLeft"] = new ClawLeft { clawPrefab = claw, attackPrefab = strike };
bossStates.states["ClawRight"] = new ClawRight { clawPrefab = claw, attackPrefab = strike };
bossStates.states["Dash"] = new Dash();
bossStates.states["TakeHit"] = new TakeHit();
// Transitions are tried in list order, so in Idle clawL beats clawR, dash and takeHit when several
// are set; the others stay set and fire on a later return to Idle.
bossStates.transitions.AddRange(new (string, string, string)[] {
    ("Idle", "clawL", "ClawLeft"), ("Idle", "clawR", "ClawRight"), ("Idle", "dash", "Dash"),
    ("Idle", "takeHit", "TakeHit"), ("ClawLeft", "end", "Idle"), ("ClawRight", "end", "Idle"),
    ("Dash", "end", "Idle"), ("TakeHit", null, "Idle") });

Send("Start");
playerStates.Enter("Idle");
bossStates.Enter("Idle");
// Ordered pairs are kept across frames and input lines; a pair is dropped once apart, so it can
// meet again.
HashSet<(Collider2D, Collider2D)> touching = new();
string line;
while ((line = Console.ReadLine()) != null) {
    float[] step = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    Input.axes["Horizontal"] = step[0];
    Input.axes["Vertical"] = step[1];
    Input.axes["Fire1"] = step[2];
    // Seconds become whole frames: .74 gives 37 and .1 gives 5.
    for (int frame = 0; frame < Math.Round(step[3] / .02f); frame++) {
        Time.time += Time.deltaTime = .02f;
        Send("FixedUpdate");
        // The move comes after FixedUpdate, so a velocity set there counts in this frame: a
        // velocity of 3 is 0.06 a frame, and 37 frames take the player from 0 to 2.22.
        foreach (Rigidbody2D rb in GameObject.all.Select(g => g.GetComponent<Rigidbody2D>()).OfType<Rigidbody2D>()) {
            rb.transform.position += new Vector3(rb.velocity.x * .02f, rb.velocity.y * .02f, 0);
        }
        // Each side of a pair is told once a meeting.
        Collider2D[] colliders = GameObject.all.Select(g => g.GetComponent<Collider2D>()).OfType<Collider2D>().ToArray();
        foreach (Collider2D a in colliders) {
            foreach (Collider2D b in colliders) {
                // If either side is a trigger, both get OnTriggerEnter2D with the bare collider;
                // otherwise each gets a Collision2D wrapping the other.
                bool trigger = a.isTrigger || b.isTrigger;
                if (a == b || Vector2.Distance(a.transform.position, b.transform.position) >= .5f) {
                    touching.Remove((a, b));
                } else if (touching.Add((a, b))) {
                    a.gameObject.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { collider = b });
                }
            }
        }
        Send("Update");
        playerStates.Update();
        bossStates.Update();
    }
    Console.WriteLine($"time {Time.time:F2}");
    foreach (GameObject g in GameObject.all) {
        Console.WriteLine($"  {g.name} at {g.transform.position} turned {g.transform.rotation.eulerAngles}");
    }
    Console.WriteLine($"  player velocity {(Vector3)player.GetComponent<Rigidbody2D>().velocity} rot {player.GetComponent<PlayerController>().rot}"
        + $" up {player.GetBool("up")} down {player.GetBool("down")}\n  boss state {bossStates.state}");
}

// The list is copied first because handlers may spawn objects into it. Reading all also drops
// objects whose Destroy time has come.
static void Send(string message)
{
    foreach (GameObject g in GameObject.all.ToList()) {
        g.SendMessage(message);
    }
}

// An animator controller: a behaviour a state for the whole run, and transitions on a trigger
// (from null: any state; trigger null: after 0.5 s, as TakeHit's animation ends).
class Controller
{
    public Animator animator;
    public Dictionary<string, StateMachineBehaviour> states = new();
    public List<(string from, string trigger, string to)> transitions = new();
    public string state;
    private float entered;

    public void Enter(string to)
    {
        state = to;
        entered = Time.time;
        states.GetValueOrDefault(to)?.OnStateEnter(animator, default, 0);
    }

    public void Update()
    {
        // Takes the first transition in list order whose from is null or the current state and
        // whose trigger is set. A transition with no trigger instead needs 0.5 s since entry:
        // TakeHit entered at 0.80 leaves on the first Update at 1.30 or later.
        var next = transitions.FirstOrDefault(t => (t.from ?? state) == state
            && (t.trigger == null ? Time.time - entered >= .5f : animator.GetBool(t.trigger)));
        // No match gives the default tuple, whose to is null. In a frame that does switch, no
        // OnStateUpdate runs.
        if (next.to == null) {
            states.GetValueOrDefault(state)?.OnStateUpdate(animator, default, 0);
        } else {
            animator.ResetTrigger(next.trigger ?? "");
            Enter(next.to);
        }
    }
}

// The tests build bodies too.
public static class Scene
{
    public static Animator Body(string name, float x)
    {
        GameObject g = new GameObject(name);
        g.transform.position = new Vector3(x, 0, 0);
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<Collider2D>();
        return g.AddComponent<Animator>();
    }
}
