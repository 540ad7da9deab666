/*
 * Fires the animator's takeHit trigger when an object named "AttackParticle" touches this one, and
 * gives Dash a target position.
 */
using UnityEngine;

public class BMController : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator animator;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    void OnCollisionEnter2D(Collision2D col) {
        if (col.collider.name == "AttackParticle") {
            Debug.Log("Got hit!");
            animator.SetTrigger("takeHit");
        }
    }

    /// <summary>
    /// The trigger callback handles hits where either collider is a trigger, which the collision
    /// callback does not get.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        if (col.name == "AttackParticle") {
            Debug.Log("Got hit!");
            animator.SetTrigger("takeHit");
        }
    }

    public Vector2 GetDashVector() {
        Vector2 self = transform.position;
        Vector2 player = GameObject.Find("Player").transform.position;
        // MoveTowards caps the step at 1 unit, so a player closer than that gives the player's own
        // position.
        return Vector2.MoveTowards(self, player, 1f);
    }
}
