using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Item drops on Ground. Activates on touch.
/// </summary>
public class Quill : MonoBehaviour
{
	private Rigidbody2D body;
	private bool done;

	public Insignia.Item item;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		body = GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// Initialise the specified p and v.
	/// </summary>
	/// <param name="p">P.</param>
	/// <param name="v">V.</param>
	public void Initialise(Vector3 p, Vector3 v)
	{
		gameObject.SetActive(true);
		// Start is called by hand because Initialise can run on an inactive object before Unity
		// has called Start, leaving body unset.
		Start();
		body.simulated = true;
		done = false;

		transform.position = p;
		body.velocity = v;

		Engine.SFXSource1.PlayOneShot(item.bounceSound, 0.4f);
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// Done this instance.
	/// </summary>
	private IEnumerator Done()
	{
		Get();
		// Lifts the quill slightly while it shows as collected during the delay below.
		transform.position += Vector3.up * 0.2f;
		Engine.AddItem(new Insignia.ItemData(item));
		yield return new WaitForSeconds(0.75f);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// </summary>
	/// <param name="col">Col.</param>
	private void OnTriggerEnter2D(Collider2D col)
	{
		// done stops a second overlap from adding the item twice before the object is hidden.
		if (!done && Engine.IsArmin(col))
		{
			body.simulated = false;
			done = true;

			StartCoroutine(Done());
		}
	}

	/// <summary>
	/// Raises the trigger exit2 d event.
	/// </summary>
	/// <param name="col">Col.</param>
	private void OnTriggerExit2D(Collider2D col)
	{
		Engine.SFXSource1.PlayOneShot(item.bounceSound, 0.4f);
	}

	public void ApplyFrameProperties(Retro.Properties props)
	{
		// Fields whose flag is off keep the current velocity, so a frame can change one axis
		// alone.
		Vector3 force_ = new Vector3(props.force.x, props.force.y);

		if (props.x || props.y)
		{
			if (!props.x)
			{
				force_.x = body.velocity.x;
			}
			if (!props.y)
			{
				force_.y = body.velocity.y;
			}
			if (props.setAbsolute)
			{
				body.velocity = force_;
			}
			else
			{
				body.AddForce(force_);
			}
		}

		// Animation frames can send "Get" to play the pickup sound in time with the animation.
		if (props.message.Equals("Get"))
		{
			Get();
		}
	}

	public void Get()
	{
		Engine.SFXSource1.PlayOneShot(item.pickupSound, 0.4f);
	}

}
