/*
 * Each frame sets the sprite's alpha to modAlpha / 255, so modAlpha 127.5 gives half transparency.
 */
using UnityEngine;

/// <summary>
/// For happening Background
/// </summary>

public class BGFade : MonoBehaviour {
	[Range(0.0f,255.0f)]
	public float modAlpha = 0.0f;

	void Update ()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		Color color = sr.color;
		color.a = modAlpha / 255.0f;
		sr.color = color;
	}
}
