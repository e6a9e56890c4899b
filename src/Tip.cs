/*
 * Shows a bobbing tip sprite that fades in while a collider is inside its trigger and fades out
 * after that collider leaves. It starts hidden and transparent.
 */
using System;
using UnityEngine;

public class Tip : MonoBehaviour
{
	//====================================================================
	//DIRTY
	private Vector3 init;
	private SpriteRenderer sprite;
	private bool vis;
	//====================================================================
	private void Start()
	{
		sprite = GetComponent<SpriteRenderer>();
		sprite.enabled = false;
		vis = false;
		sprite.color = new Color(1, 1, 1, 0);

		init = new Vector3(transform.position.x, transform.position.y, transform.position.z);
	}

	private void Update()
	{
		// World position bobs 0.01 around its starting height, rounded to hundredths.
		transform.position = new Vector3(init.x, (float)System.Math.Round(init.y + (Mathf.Sin(Time.time * 6) * 0.01f), 2), init.z);

		//====================================================================
		//animate
		if (sprite.color.a > 0 && !vis)
		{
			// The fade changes alpha by 0.12 each frame, so its speed depends on frame rate. From
			// 0, nine frames reach 1.08, and the fade-in stops at any value of 1 or more.
			sprite.color = new Color(1, 1, 1, sprite.color.a - 0.12f);
		}
		else if (sprite.color.a < 1 && vis)
		{
			sprite.color = new Color(1, 1, 1, sprite.color.a + 0.12f);
		}

		// The renderer is turned off only while alpha is exactly 0.
		if (sprite.color.a == 0)
		{
			sprite.enabled = false;
		}
		else
		{
			sprite.enabled = true;
		}

	}

	//====================================================================
	//EVENTS
	private void OnTriggerEnter2D()
	{
		// The parameterless handler fires for any collider entering, not only Armin.
		vis = true;
	}

	private void OnTriggerStay2D()
	{
	}

	private void OnTriggerExit2D()
	{
		vis = false;
	}
}
