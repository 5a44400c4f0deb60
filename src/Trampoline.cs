using UnityEngine;

public class Trampoline : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
		// Spent on use, so ItemSlot can put it out again.
		if(other.CompareTag("Player"))
		{
			GameManager.Game.Player.JumpOnTram();
			gameObject.SetActive(false);
		}
	}
}
