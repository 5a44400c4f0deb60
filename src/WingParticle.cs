/*
 * When the animator leaves the state this behaviour is attached to, spawns the player's wing
 * particles and plays the bbok clip.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WingParticle : StateMachineBehaviour
{
    public AudioClip bbok;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameManager.Game.Player.WingParticles();
        SoundManager.PlaySfx(bbok, 1);
    }
}
