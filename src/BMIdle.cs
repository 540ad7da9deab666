/*
 * Idles for a cooldown and then picks one of three attacks at random by setting an animator
 * trigger.
 */
using UnityEngine;

public class BMIdle : StateMachineBehaviour
{
    public float cooldown = 2f;
    private float ready;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ready = 0f;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ready += Time.deltaTime;
        if (ready > cooldown) {
            float rand = Random.Range(0f, 1f);
            // The thresholds split the roll into about 25% clawR, 35% clawL and 40% dash.
            if (rand < .25) {
                Debug.Log("clawR attack");
                animator.SetTrigger("clawR");
            } else if (rand < .6) {
                Debug.Log("clawL attack");
                animator.SetTrigger("clawL");
            } else if (rand < 1) {
                Debug.Log("dash");
                animator.SetTrigger("dash");
            }
            // The timer resets after each pick, so the next pick waits another full cooldown.
            ready = 0f;
        }
    }
}
