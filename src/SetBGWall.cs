/*
 * FadeOut or FadeIn captures the renderer's current color and sets Fade. Update then steps the
 * alpha by fadeOffset each frame, destroying the object at 0 or stopping at 1. With fadeOffset
 * 0.02, a full fade takes 50 frames.
 */
using UnityEngine;

/// <summary>
/// Smooth effect setting
/// 
/// </summary>

public class SetBGWall : MonoBehaviour {

	public Sprite BGBlue;
	public Sprite BGPuple;
	public Sprite BGGreen;
	public int Fade;
	public float fadeOffset;
	private SpriteRenderer spriteRenderer;
	private Color c;

	public void FadeOut () {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
		c = spriteRenderer.color;
		Fade = 1;
	}
	public void FadeIn()
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
		c = spriteRenderer.color;
		Fade = 2;
	}
	void Update () {
		if (Fade == 1) {
			c.a -= fadeOffset;
			spriteRenderer.color = c;

			if (c.a <= 0) {
				Destroy (gameObject);
			}
		}
		if (Fade == 2) {
			c.a += fadeOffset;
			spriteRenderer.color = c;

			if (c.a >= 1) {
				Fade = 0;
			}
		}
	}
}
