/*
 * Animator state behaviour that lifts the player up-left by half a unit the first time its state
 * is entered above y = -4, then bobs the player vertically on every update of the state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PayerFloating : StateMachineBehaviour
{
    GameObject player;
    private Vector3 floatPosition;
    /// <summary>
    /// Set once and never cleared, so the lift happens at most once per instance, and bobbing only
    /// runs after it.
    /// </summary>
    bool adjustPosition = false;
    void Awake()
    {
        player = GameObject.Find("Player");
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(adjustPosition == false)
        {
            if (player.transform.position.y > -4.0f)
            {
                player.transform.position += new Vector3(-0.5f, 0.5f, 0f);
                adjustPosition = true;
            }
        }
    }

    // OnStateUpdate is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here.
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (adjustPosition == true)
        {
            // Only y is ever set on floatPosition, so x and z stay zero; each frame adds a
            // sine-shaped step of at most 0.005.
            var up = Mathf.Sin(Time.time * 5) * 0.005f;
            floatPosition.y = up;
            player.transform.position += floatPosition;
        }
    }
}
