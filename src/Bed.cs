/*
 * Once this object is left of a point 1.8 world units inside the right screen edge, and the main
 * layer is still scrolling, it stops the scroll and sets the player's ending values.
 */
using UnityEngine;

public class Bed : MonoBehaviour
{
    Vector3 screenEdges;

    float screenRightEdge;

    private PlayerControl player;

    void Start ()
    {
        // Viewport point (1,1) is the top-right screen corner, so its x is the right screen edge
        // in world units.
        screenEdges = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 1));

        screenRightEdge = screenEdges.x;
        player = FindObjectOfType<PlayerControl>();
    }
    
	void FixedUpdate ()
    {
        if (transform.position.x < screenRightEdge - 1.8f)
	    {
            if(GameManager.Game.mainLayer.parallaxSpeed > 0)
	        {
	            GameManager.Game.SetScroll(0f, 0f, 0f);
	            player.continuePos.x = 8;
	            player.returnSpeed = 0.005f;
	            player.endingOn = true;
            }
	    }
	}
}
