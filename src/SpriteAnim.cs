/*
 * Cycles the SpriteRenderer through sprites at fps frames per second and loops back to the first
 * sprite.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteAnim : MonoBehaviour
{
    //빠를수록 숫자를 높이세요
    public float fps = 15.0f;
    public Sprite[] sprites;
    private float timer = 0.0f;
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        timer += Time.deltaTime * fps;
        // Example: at fps 15, after 1 s the timer is 15, which gives index 15 % Length. The
        // sprites array must hold at least one sprite, or the modulo throws.
        int index = Mathf.FloorToInt(timer) % sprites.Length;
        spriteRenderer.sprite = sprites[index];
    }

}
