/*
 * Waits out a cooldown in the dash state, then moves the boss's rigidbody once to the point
 * GetDashVector returns and sets "end".
 */
using UnityEngine;

public class Dash : StateMachineBehaviour
{
    public float cooldown = 5f;
    private BMController ctrl;
    private Rigidbody2D rb;
    private bool end;
    private float ready;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ready = 0f;
        end = false;
        // The components are fetched again on every entry from the animator's own object.
        ctrl = animator.GetComponent<BMController>();
        rb = animator.GetComponent<Rigidbody2D>();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ready += Time.deltaTime;
        if (ready > cooldown && !end) {
            rb.MovePosition(ctrl.GetDashVector());
            end = true;
            animator.SetTrigger("end");
        }
    }
}
