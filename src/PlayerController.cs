/*
 * Update reads raw input and mirrors vertical input into the up and down bools. It rate-limits the
 * attack trigger and stores the facing that AttackBehaviour reads. FixedUpdate turns the stored
 * input into velocity.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 3f; // movement speed
    public float fireRate; // fire speed
    private Rigidbody2D rb;
    private Animator animator;
    private float limit = 0.6f; // limits diagonal movement
    private enum Rot { UP, RIGHT, DOWN, LEFT };
    private float horiz;
    private float vert;
    private float attack; // attacking
    private float nextFire; // fire cooldown
    public int rot = (int)Rot.UP;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        horiz = Input.GetAxisRaw("Horizontal");
        vert = Input.GetAxisRaw("Vertical");
        attack = Input.GetAxisRaw("Fire1");
        if (vert > 0) {
            animator.SetBool("up", true);
            animator.SetBool("down", false);
        } else if (vert < 0) {
            animator.SetBool("up", false);
            animator.SetBool("down", true);
        } else {
            animator.SetBool("up", false);
            animator.SetBool("down", false);
        }
        if (attack != 0 && Time.time > nextFire) {
            // nextFire is the earliest time the next attack is allowed. With fireRate 0.5 at time
            // 3, no attack fires until after 3.5.
            nextFire = Time.time + fireRate;
            animator.SetTrigger("attack");
        }
        // Vertical input wins over horizontal, and with no input the last facing is kept.
        if (vert > 0) {
            rot = (int)Rot.UP;
        } else if (vert < 0) {
            rot = (int)Rot.DOWN;
        } else if (horiz > 0) {
            rot = (int)Rot.RIGHT;
        } else if (horiz < 0) {
            rot = (int)Rot.LEFT;
        }
    }

    void FixedUpdate() {
        float x = horiz, y = vert;
        // Scaling both axes by 0.6 on diagonals gives a speed of about 0.85 of full speed instead
        // of 1.41.
        if (horiz != 0 && vert != 0) {
            x *= limit;
            y *= limit;
        }
        rb.velocity = new Vector2(x * speed, y * speed);
    }

    void OnCollisionEnter2D(Collision2D col) {
        if (col.collider.name == "BlackMan") {
            Debug.Log(col.collider.name);
        }
    }
}
