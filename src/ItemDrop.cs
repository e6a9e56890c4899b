using System;
using UnityEngine;

/// <summary>
/// Item drops on Ground. Activates on touch.
/// </summary>
public class ItemDrop : MonoBehaviour
{
	private Rigidbody2D body;
	private bool done;

	public Insignia.Item item;
	private Sprite sprite;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		body = GetComponent<Rigidbody2D>();
		// itemName has to be a key in itemSpriteLookup or Start throws.
		sprite = Engine.itemSpriteLookup[item.itemName];
		GetComponentInChildren<SpriteRenderer>().sprite = sprite;
	}

	/// <summary>
	/// Initialise the specified p and v.
	/// </summary>
	/// <param name="p">P.</param>
	/// <param name="v">V.</param>
	public void Initialise(Vector3 p, Vector3 v)
	{
		gameObject.SetActive(true);
		// Start is called by hand so body and sprite are set when the drop is reused from an
		// inactive object.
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
	private void Done()
	{
		Get();
		Insignia.ItemData data = new Insignia.ItemData(item);
		Engine.armin.GetItem(item.sprite);

		// The data is built before hiding, so the item is added even though the object is already
		// inactive.
		gameObject.SetActive(false);
		Engine.AddItem(data);
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// </summary>
	/// <param name="col">Col.</param>
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (!done && Engine.IsArmin(col))
		{
			body.simulated = false;
			done = true;

			Done();
		}
	}

	private void OnTriggerStay2D(Collider2D col)
	{
		// Stay handles a drop that spawns already touching the player, when Enter may have been
		// missed.
		if (!done && Engine.IsArmin(col))
		{
			body.simulated = false;
			done = true;

			Done();
		}
	}


	/// <summary>
	/// Raises the collision exit2 d event.
	/// </summary>
	/// <param name="collision">Collision.</param>
	private void OnCollisionExit2D(Collision2D collision)
	{
		// Plays the bounce sound each time the drop leaves a surface.
		Engine.SFXSource1.PlayOneShot(item.bounceSound, 0.4f);
	}

	public void ApplyFrameProperties(Retro.Properties props)
	{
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

		// Animation frames can send "Get" to play the pickup sound.
		if(props.message.Equals("Get"))
		{
			Get();
		}
	}


	public void Get()
	{
		Engine.SFXSource1.PlayOneShot(item.pickupSound, 0.4f);
	}

}
