/*
 * Spends one stored trampoline: if none is out, it shows the trampoline, lowers the PointManager
 * count and hides this slot.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour
{
	public GameObject trampoline;
	public AudioClip btnPress;

	public void ActivateTrampoline()
	{
		if(!trampoline.activeSelf)
		{
			SoundManager.PlaySfx(btnPress);
			trampoline.SetActive(true);
			--PointManager.Point.MyTrampoline;
			gameObject.SetActive(false);
		}
	}
}
