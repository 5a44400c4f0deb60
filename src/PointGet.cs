/*
 * Shows a floating points popup: Start picks the sprite for value, and Update raises the object
 * 0.05 units each frame until something else removes it. Items sets value right after Instantiate,
 * which is before Start runs, so the sprite matches the points given.
 */
using UnityEngine;

public class PointGet : MonoBehaviour {

    public int value;
    public Sprite spr10;
    public Sprite spr20;
    public Sprite spr30;
    public Sprite spr40;
    public Sprite spr50;
    public Sprite spr60;
    public Sprite spr70;
    public Sprite spr80;
    public Sprite spr90;
    public Sprite spr100;
    public Sprite spr110;
    public Sprite spr120;
    public Sprite spr300;

    void Start()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        // Only the listed multiples of ten and 300 have their own sprite; any other value, such as
        // 15 or 130, falls back to spr10.
        switch(value) {
            case 10:
                renderer.sprite = spr10;
                break;

            case 20:
                renderer.sprite = spr20;
                break;

            case 30:
                renderer.sprite = spr30;
                break;
            
            case 40:
                renderer.sprite = spr40;
                break;
            
            case 50:
                renderer.sprite = spr50;
                break;
            
            case 60:
                renderer.sprite = spr60;
                break;
            
            case 70:
                renderer.sprite = spr70;
                break;
            
            case 80:
                renderer.sprite = spr80;
                break;
            
            case 90:
                renderer.sprite = spr90;
                break;

            case 100:
                renderer.sprite = spr100;
                break;
            
            case 110:
                renderer.sprite = spr110;
                break;
            
            case 120:
                renderer.sprite = spr120;
                break;
            
            case 300:
                renderer.sprite = spr300;
                break;

            default:
                renderer.sprite = spr10;
                break;
        }
    }
    void Update()
    {
        // Movement is per frame, not per second. With Items destroying the popup after 1 s, it
        // rises about 3 units at 60 frames per second.
        transform.position += new Vector3(0, 0.05f, 0);
    }
}
