/*
 * Spawns an attack particle when this animator state is entered. It reads the player's facing from
 * PlayerController.rot and places the particle half a unit that way, starting from a point raised
 * above the character by the sprite height.
 */
using UnityEngine;

public class AttackBehaviour : StateMachineBehaviour
{
    private float range = .5f;
    public GameObject particle;
    private GameObject particle_;
    private enum Rot { UP, RIGHT, DOWN, LEFT };

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerController playerController = animator.GetComponent<PlayerController>();
        Transform characterpos = animator.GetComponent<Transform>();
        // The sprite rect height is in pixels, so dividing by 200 turns it into a lift: a 64-pixel
        // sprite gives 0.32.
        float spriteOffset = animator.GetComponent<SpriteRenderer>().sprite.rect.height/200;
        Vector3 pos = new Vector3(0f, spriteOffset, 0f);
        Quaternion rotation = Quaternion.identity;
        // If rot matches no case, only the vertical lift is kept and the rotation stays identity.
        if (playerController.rot == (int)Rot.UP) {
            pos += new Vector3(0, range, 0);
            rotation = Quaternion.Euler(0, 0, 0);
        } else if (playerController.rot == (int)Rot.RIGHT) {
            pos += new Vector3(range, 0, 0);
            rotation = Quaternion.Euler(0, 0, -90);
        } else if (playerController.rot == (int)Rot.DOWN) {
            pos += new Vector3(0, -range, 0);
            rotation = Quaternion.Euler(0, 0, 180);
        } else if (playerController.rot == (int)Rot.LEFT) {
            pos += new Vector3(-range, 0, 0);
            rotation = Quaternion.Euler(0, 0, 90);
        }
        // The character's world position is added last, so the offsets above stay relative to it.
        pos += characterpos.position;
        particle_ = Instantiate(particle, pos, rotation);
    }
}
