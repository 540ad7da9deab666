/*
 * An animator state behaviour with no callbacks, so it adds no behaviour.
 */
using UnityEngine;

public class TakeHit : StateMachineBehaviour
{

}
