/*
 * Shows a prompt that bobs above its parent and inflates while lit or deflates when unlit. SetLit
 * only stores a flag. FixedUpdate moves a counter from 0 to 5 toward that flag, so the prompt
 * brightens after five lit steps and dims once the counter falls back to 0. SetType chooses which
 * sheet loops after the inflate transition.
 */
using System;
using Retro;
using UnityEngine;

public class ArminPrompt : MonoBehaviour
{
	private void Start()
	{
		this.init = new Vector3(base.transform.position.x, base.transform.position.y, base.transform.position.z);
		this.reader = base.GetComponent<TelnorixAnimator>();
		// The exclaim sheet is the default until SetType picks otherwise.
		this.s_selected = this.s_exclaim;
	}

	private void FixedUpdate()
	{
		if (this.lit)
		{
			this.vis++;
		}
		else
		{
			this.vis--;
		}
		if (this.vis > 5)
		{
			this.vis = 5;
		}
		if (this.vis < 0)
		{
			this.vis = 0;
		}
		// Dim runs only on the step where the counter drops to 0, not on every step it stays
		// there.
		if (this.vis == 0 && this.vis < this.prevVis)
		{
			this.Dim();
		}
		// Brighten is called again on every fixed step while the counter stays at 5.
		if (this.vis == 5)
		{
			this.Brighten();
		}
		this.prevVis = this.vis;
	}

	private void Update()
	{
		// The prompt sits 0.38 above the parent with a 0.01 sine wobble, rounded to two decimals,
		// and z keeps its start value.
		base.transform.position = new Vector3(base.transform.parent.position.x, (float)Math.Round(base.transform.parent.position.y + 0.38f + Mathf.Sin(Time.time * 5f) * 0.01f, 2), this.init.z);
	}

	public void SetLit(bool l)
	{
		this.lit = l;
	}

	public BoxCollider2D GetCollider()
	{
		return base.GetComponent<BoxCollider2D>();
	}

	public Vector3 GetPosition()
	{
		return base.transform.position;
	}

	public void SetType(bool isDoor)
	{
		if (isDoor)
		{
			this.s_selected = this.s_door;
			return;
		}
		this.s_selected = this.s_exclaim;
	}

	public void Brighten()
	{
		this.reader.PlayTransition(this.s_inflate, 30f, this.s_selected, 30f, true, false);
	}

	public void Dim()
	{
		// Skips the call while deflate is already the current sheet, so the deflate animation is
		// not restarted.
		if (this.reader.mySheet != this.s_deflate)
		{
			this.reader.Play(this.s_deflate, 30f, false, true);
		}
	}

	private bool lit;

	private int vis;

	private int prevVis;

	private bool triggerOnCollision;

	private Vector3 init;

	private TelnorixAnimator reader;

	public Sheet s_exclaim;

	public Sheet s_door;

	public Sheet s_selected;

	public Sheet s_inflate;

	public Sheet s_deflate;
}
