/*
 * Manages a scroll list's back-to-top button. Update fades the button in while the content sits
 * above y −700 and fades it out below that. When the button is visible, GoTop moves the content
 * toward y −740 with inertia off, and inertOnTimer brings back inertia and normal deceleration a
 * few frames later.
 */
using UnityEngine;
using UnityEngine.UI;														// Allows us to use UI.
using UnityEngine.EventSystems;

public class InfoReset : MonoBehaviour {

    public GameObject topBTN;
    public ScrollRect scrollRect;
    public AudioClip buttonPress;

    Vector3 position;
    bool btnOn;
    Image image;
    Color color;

    int inertOnTimer;


    void Awake() {
        // The whole local position is cached, so x and z are kept whenever y is written back.
        position = GetComponent<Transform>().localPosition;
        image = topBTN.GetComponent<Image>();
        color = image.color;
        btnOn = false;
    }

    public void ResetPosition() {
        position.y = -740;
        transform.localPosition = position;
    }

    public void GoTop() {
        if(btnOn) {
            SoundManager.PlaySfx(buttonPress, 1f); 
            scrollRect.decelerationRate = 1.0f;
            scrollRect.inertia = false;
            GoTopScroll();
        }
    }

    public void GoTopScroll() {
        // Each call closes 0.1% of the gap to −740 and recurses until the cached y is no longer
        // above it.
        position.y = Mathf.Lerp(position.y, -740f, 0.001f);
        transform.localPosition = position;

        if(position.y > -740f) {
            GoTopScroll();
        }
        else {
            inertOnTimer = 1;
        }
    }

    void OnEnable() {
        position.y = -740;
        scrollRect.decelerationRate = 1.0f;
        position.y = -740;
        transform.localPosition = position;
        color.a = 0;
        image.color = color;
    }

    void Update() {

        float currentY = GetComponent<RectTransform>().localPosition.y;
        if(currentY > -700f && !btnOn) {
            btnOn = true;
        }
        else if(currentY < -700f && btnOn) {
            btnOn = false;
        }

        if(btnOn) {
            if(color.a < 1f) {
                // Each frame closes 10% of the gap, so alpha goes 0, 0.1, 0.19 and so on.
                color.a = Mathf.Lerp(color.a, 1f, 0.1f);
                image.color = color;
            }
        }
        else {
            if(color.a > 0f) {
                color.a = Mathf.Lerp(color.a, 0f, 0.1f);
                image.color = color;
            }
        }

        if(inertOnTimer > 0) 
        {
            inertOnTimer += 1;
            // GoTopScroll sets the counter to 1; it reaches 4 on the third Update, and then
            // inertia and deceleration 0.135 return.
            if(inertOnTimer > 3) 
            {
                inertOnTimer = 0;
                scrollRect.inertia = true;
                scrollRect.decelerationRate = 0.135f; 
            }
        }
    }

}
