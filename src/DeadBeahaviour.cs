using UnityEngine;

// Destroys the enemy body after the death animation
public class DeadBeahaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The 0.4-second delay lets the death animation play before the object is removed.
        Destroy(animator.gameObject, 0.4f);
    }
}
