/*
 * Each frame switches this platform's GameObject between layer 11 and layer 23 from Armin's
 * position and movement, and for slopes shifts the renderers' sorting orders in front of or behind
 * him. Start records every renderer's original sorting order plus the lowest and highest, the
 * baseline that Sort offsets from. Update stores the absolute x and y distance to the player in
 * dist, which LateUpdate reuses. LateUpdate puts groundAbove on layer 23 when Armin holds down
 * with his feet over this collider near its centre.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A platform with multiple renderers.
/// Fom the back: RoomFloor, RoomPlatform, RoomWalls
/// From the front: RoomWalls_Front, RoomPlatform_Front, 
/// </summary>
public class Platform : MonoBehaviour
{
	public GameObject groundAbove;

	public bool slope;
	public bool fallThrough;

	private Collider2D myCol;
	private ArminBehaviour armin;
	private Vector2 dist;

	//==============================
	//ordering on sprite sorting
	//==============================

	//List of sprite renderers IN ORDER from lowest layer to highest layer
	public List<SpriteRenderer> renderers;

	//List of layers and sorting order inside the layer. Will match with renderers.
	private List<string> layers;
	private List<int> sortingOrders;

	//behind when armin is below
	public bool behindWhenArminBelow;
	public bool behindWhenArminAbove;

	private int lowestOrder;
	private int highestOrder;

	/// <summary>
	/// These values match Sort's switch cases -1, 0 and 1; any other value leaves the orders
	/// unchanged.
	/// </summary>
	private int EQUAL = 0;
	private int BEHIND = -1;
	private int INFRONT = 1;

	private void Start()
	{
		armin = Engine.player.GetComponent<ArminBehaviour>();

		if (armin == null)
		{
			armin = GameObject.Find("Armin").GetComponent<ArminBehaviour>();
		}

		layers = new List<string>();
		sortingOrders = new List<int>();

		myCol = GetComponent<Collider2D>();

		// With no renderers, lowestOrder and highestOrder stay 0 and Sort's loops do nothing.
		if (renderers.Count > 0)
		{
			lowestOrder = renderers[0].sortingOrder;
			highestOrder = renderers[0].sortingOrder;

			for (int i = 0; i < renderers.Count; i++)
			{
				layers.Add(renderers[i].sortingLayerName);
				sortingOrders.Add(renderers[i].sortingOrder);

				if (renderers[i].sortingOrder > highestOrder)
				{
					highestOrder = renderers[i].sortingOrder;
				}
				if (renderers[i].sortingOrder < lowestOrder)
				{
					lowestOrder = renderers[i].sortingOrder;
				}
			}
		}
	}

	private void Update()
	{
		dist = Engine.player.transform.position - transform.position;

		if (dist.x < 0)
		{
			dist.x *= -1;
		}
		if (dist.y < 0)
		{
			dist.y *= -1;
		}


		// The collider is fetched again every frame; without one, the layer is never changed here.
		myCol = GetComponent<Collider2D>();

		if (myCol != null)
		{
			if (slope)
			{
				if (armin.transform.position.x > myCol.bounds.min.x && armin.transform.position.x < myCol.bounds.max.x)
				{
					// Armin counts as not blocking when he is grounded and holding up, airborne
					// and farther off horizontally than vertically, or moving away from the
					// platform while above it.
					if (armin.IsGrounded() && armin.GetVerticalMovement().Equals(Helpers.V_Input.Up)
					   || (!armin.IsGrounded() && dist.x > dist.y)
					   || (IsArminMovingAway() && armin.transform.position.y > transform.position.y))
					{
						//ARMIN IS NOT BLOCKING THE PLATFORM
						if (dist.x > dist.y)
						{
							gameObject.layer = 11;
							Sort(EQUAL);
						}
					}
					else
					{
						//ARMIN IS BLOCKING THE PLATFORM
						if (gameObject.layer != 11)
						{
							if (armin.transform.position.y > transform.position.y)
							{
								Sort(behindWhenArminAbove ? BEHIND : INFRONT);
							}
							else
							{
								Sort(behindWhenArminBelow ? BEHIND : INFRONT);
							}
						}
					}
				}
				else
				{
					// Outside the slope's horizontal span the platform takes layer 23 and sorts
					// only by whether Armin is above or below its pivot.
					gameObject.layer = 23;

					if (armin.transform.position.y > transform.position.y)
					{
						Sort(behindWhenArminAbove ? BEHIND : INFRONT);
					}
					else
					{
						Sort(behindWhenArminBelow ? BEHIND : INFRONT);
					}

				}
			}
			else
			{
				// A flat platform takes layer 11 when Armin's feet are above its top edge, except
				// while he is jumping on a fall-through platform.
				if (armin.GetFeet().y > myCol.bounds.max.y && (!armin.IsJumping() || !fallThrough))
				{
					gameObject.layer = 11;
				}
				else
				{
					gameObject.layer = 23;
				}
			}

			// This runs after both branches, so a jump on a fall-through platform forces layer 23
			// on slopes as well.
			if (armin.IsJumping() && fallThrough)
			{
				gameObject.layer = 23;
			}
		}
	}

	private void Sort(int order)
	{
		switch (order)
		{
			case -1:
				for (int i = 0; i < renderers.Count; i++)
				{
					// With original orders 2 and 5, BEHIND gives 2-5-2 = -5 and 5-5-2 = -2, and
					// INFRONT gives 2+2+2 = 6 and 5+2+2 = 9.
					renderers[i].sortingOrder = sortingOrders[i] - Mathf.Abs(highestOrder) - 2;
				}
				break;
			case 0:
				for (int i = 0; i < renderers.Count; i++)
				{
					renderers[i].sortingOrder = sortingOrders[i];
				}
				break;
			case 1:
				for (int i = 0; i < renderers.Count; i++)
				{
					renderers[i].sortingOrder = sortingOrders[i] + Mathf.Abs(lowestOrder) + 2;
				}
				break;
		}
	}

	private void LateUpdate()
	{
		if (groundAbove != null)
		{
			// dist comes from this frame's Update, so the 0.48 horizontal limit uses the same
			// distance the layer logic used.
			if (armin.GetVerticalMovement().Equals(Helpers.V_Input.Down) && IsInBoundsAndAbove(armin.GetFeet()) && dist.x < 0.48f)
			{
				groundAbove.layer = 23;
			}
		}
	}

	private bool IsInBoundsAndAbove(Vector2 v)
	{
		// The 0.1 allowance treats feet resting just below the top edge as still above it.
		return ((v.x > myCol.bounds.min.x && v.x < myCol.bounds.max.x) && v.y > myCol.bounds.max.y - 0.1f);
	}

	public bool IsArminMovingAway()
	{
		return ((armin.GetHorizontalMovement().Equals(Helpers.H_Input.Left) && armin.transform.position.x < transform.position.x) ||
			   (armin.GetHorizontalMovement().Equals(Helpers.H_Input.Right) && armin.transform.position.x > transform.position.x));
	}
}
