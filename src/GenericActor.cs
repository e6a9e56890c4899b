/*
 * Drives a physics actor that plays its animator's current sheet at Start and damps horizontal
 * velocity every frame. ApplyFrameProperties turns per-frame property data into a push or a set
 * velocity, mirrored when the actor faces left.
 */
using Retro;
using UnityEngine;

public class GenericActor : MonoBehaviour
{
	private void Start()
	{
		this.rigidBody = base.transform.GetComponent<Rigidbody2D>();
		this.reader = base.transform.GetComponent<TelnorixAnimator>();
		this.reader.Play(this.reader.GetSheet());
	}

	private void Update()
	{
		// Above 0.05, x velocity is multiplied by 0.7 each frame, for example 1 → 0.7 → 0.49. At
		// or below 0.05 it snaps to 0, and y is never damped.
		if (Mathf.Abs(this.rigidBody.velocity.x) > 0.05)
		{
			this.rigidBody.velocity = new Vector2(this.rigidBody.velocity.x * 0.7f, this.rigidBody.velocity.y);
			return;
		}
		this.rigidBody.velocity = new Vector2(0f, this.rigidBody.velocity.y);
	}

	public void ApplyFrameProperties(Properties props)
	{
		Vector3 force = new Vector3(props.force.x, props.force.y);
		if (this.rigidBody != null)
		{
			// Force data is authored for facing right, so its x is mirrored when the actor faces
			// left.
			if (!this.facingRight)
			{
				force.x = -force.x;
			}
			// Only axes flagged in props take effect. An unflagged axis keeps its velocity in
			// absolute mode, or gets no force otherwise.
			if (props.x || props.y)
			{
				if (!props.x)
				{
					force.x = (props.setAbsolute ? this.rigidBody.velocity.x : 0f);
				}
				if (!props.y)
				{
					force.y = (props.setAbsolute ? this.rigidBody.velocity.y : 0f);
				}
				if (props.setAbsolute)
				{
					this.rigidBody.velocity = force;
					return;
				}
				this.rigidBody.AddForce(force);
			}
		}
	}

	private Rigidbody2D rigidBody;

	public bool facingRight;

	private TelnorixAnimator reader;
}
