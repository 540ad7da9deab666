/*
 * Mirrors the left claw attack, but spawns the claw above and to the right.
 */
using UnityEngine;

public class ClawRight : StateMachineBehaviour
{
    public GameObject clawPrefab;
    public GameObject attackPrefab;
    public float cooldown = 2f;
    private GameObject claw;
    private GameObject attack;
    private Vector3 pos;
    private bool end;
    private float ready;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ready = 0f;
        end = false;
        pos = animator.GetComponent<Transform>().position;
        claw = Instantiate(clawPrefab, pos + new Vector3(.5f, 1, 0), Quaternion.identity);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ready += Time.deltaTime;
        // The end flag limits the spawn to once per entry, even if updates keep coming after the
        // trigger. ready is reset only in OnStateEnter.
        if (ready > cooldown && !end) {
            attack = Instantiate(attackPrefab, pos + new Vector3(0, -.5f, 0), Quaternion.identity);
            Destroy(claw, 2f);
            end = true;
            animator.SetTrigger("end");
        }
    }
}
