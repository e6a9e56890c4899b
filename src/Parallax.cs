/*
 * Each frame places the object at its spawn origin plus a scaled share of the focus position and
 * snaps the result with Helpers.PixelPerfect. Focus starts as the first Camera found and falls
 * back to Engine.armin's transform when it is null.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
	private Transform focus;
	private Vector3 lastFocusPos;
	public SpriteRenderer sprite;

	public float xFactor;
	public float yFactor;

	public bool alignAtSpawnPosition;
	private Vector3 origin;
	void Start()
	{
		focus = FindObjectOfType<Camera>().transform;
		origin = transform.position;
		lastFocusPos = transform.position;
	}

	void Update()
	{
		//====================================================================
		//REASSIGN FOCUS EVERY FRAME
		if (focus == null)
		{
			focus = Engine.armin.transform;
		}

		if (sprite == null)
		{
			sprite = GetComponent<SpriteRenderer>();
		}

		//====================================================================
		float xPos = transform.position.x;
		float yPos = transform.position.y;

		if (alignAtSpawnPosition)
		{
			// Focus offsets are measured from the origin: with xFactor 0.5, focus 4 units right of
			// origin puts the object 2 units right of origin.
			xPos = origin.x + ((focus.position.x - origin.x) * xFactor);
			yPos = origin.y + ((focus.position.y - origin.y) * yFactor);
			transform.position = new Vector3(xPos, yPos, transform.position.z);
			transform.position = Helpers.PixelPerfect(transform.position);
		}
		else
		{
			// Here focus is measured from world zero and moves the object the opposite way: focus
			// x 4 with factor 0.5 gives origin.x - 2.
			xPos = origin.x - (focus.position.x * xFactor);
			yPos = origin.y - (focus.position.y * yFactor);
			transform.position = Helpers.PixelPerfect(new Vector3(xPos, yPos, transform.position.z));
		}

	}
}
