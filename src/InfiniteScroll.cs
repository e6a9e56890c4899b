/*
 * Moves a background sprite with the main camera for a parallax effect and wraps it sideways. Each
 * frame the sprite moves by the camera's movement since the last frame, times parallaxFactor. When
 * it is more than one sprite width from the camera, it jumps two widths back.
 */
using UnityEngine;

public class InfiniteScroll : MonoBehaviour {

    public float parallaxFactor;

    Camera focus;
    Vector3 lastFocusPos;
    float spriteWidth;

	void Start () {
        focus = Camera.main;
        spriteWidth = GetComponent<SpriteRenderer>().bounds.size.x;
        lastFocusPos = focus.transform.position;
	}
	
	/// <summary>
	/// A factor of 1 moves the sprite fully with the camera, and 0 leaves it fixed in the world.
	/// Example: the camera moves +2 with a factor of 0.5, so the sprite moves +1.
	/// </summary>
	void Update () {

        // Parallax pan!
        transform.position = new Vector3(transform.position.x - (lastFocusPos.x - focus.transform.position.x) * parallaxFactor, transform.position.y - (lastFocusPos.y - focus.transform.position.y) * parallaxFactor, transform.position.z);

        // Horizontal wrapping
        if(transform.position.x - focus.transform.position.x> spriteWidth) {
            // Example: a width of 4 and a sprite 4.5 to the right of the camera moves it to 3.5 to
            // the left.
            transform.position = new Vector3(transform.position.x - spriteWidth * 2, transform.position.y, transform.position.z);
        }
        if (transform.position.x - focus.transform.position.x < -spriteWidth) {
            transform.position = new Vector3(transform.position.x + spriteWidth * 2, transform.position.y, transform.position.z);
        }

        // The camera position is stored after the move, so the next frame uses only that frame's
        // camera movement.
        lastFocusPos = focus.transform.position;

    }
}
