/*
 * Swaps the sprite on the object named CapeWear while an animator state runs: it shows the shoot
 * sprite when the state this behaviour sits on is entered, and the run sprite when that state is
 * left.
 */
using UnityEngine;

public class CapeControl : StateMachineBehaviour
{
	public Sprite run;
	public Sprite shoot;
	GameObject capeWear;
	SpriteRenderer capeRenderer;
	
	void Awake()
	{
		capeWear = GameObject.Find("CapeWear");
		capeRenderer = capeWear.GetComponent<SpriteRenderer>();
	}
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		capeRenderer.sprite = shoot;
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		capeRenderer.sprite = run;
	}
}
