using UnityEngine;

public class FingerAnimationBehaviour : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A long trail time keeps the finger's trail visible while this state runs; zero on exit
        // clears it.
        animator.GetComponentInChildren<TrailRenderer>().time = 10;
        Debug.Log("Start");
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInChildren<TrailRenderer>().time = 0;
        Debug.Log("End");
    }    
}
