/*
 * Until the destroyScarecrow quest flag is set, FixedUpdate starts the FallenArrows animation and,
 * 0.3 seconds later through ArrowStrike, this object's fall sheet. This happens when the
 * whole-second fixed time reaches 1 and at every later whole second divisible by 5. oldTime holds
 * the previous whole second, so each trigger fires once per second rather than on every physics
 * step. A hit from the Parry weapon box plays the parry sheet, explodes the Scarecrow and briefly
 * freezes this animator and the player's.
 */
using UnityEngine;

public class OutsideArrow : MonoBehaviour
{
	public Retro.Sheet s_fall;
	public Retro.Sheet s_parry;

	private TelnorixAnimator reader;
	private Rigidbody2D body;

	public TelnorixAnimator FallenArrows;

	public QuestFlag destroyScarecrow;

	private float oldTime;

	private void Start()
	{
		reader = GetComponent<TelnorixAnimator>();
		body = GetComponent<Rigidbody2D>();
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
		if (!GameSystem.data.CheckQuestFlag(destroyScarecrow))
		{
			// At startup oldTime is 0, so second 0 does not fire even though 0 % 5 is 0.
			if ((int)Time.fixedTime == 1 && oldTime != (int)Time.fixedTime)
			{
				FallenArrows.Play(FallenArrows.mySheet, 15);
				StartCoroutine(ArrowStrike());
			}
			if ((int)Time.fixedTime % 5 == 0 && oldTime != (int)Time.fixedTime)
			{
				FallenArrows.Play(FallenArrows.mySheet, 15);
				StartCoroutine(ArrowStrike());
			}
		}

		oldTime = (int)Time.fixedTime;
	}

	private System.Collections.IEnumerator ArrowStrike()
	{
		yield return new WaitForSeconds(0.3f);
		reader.Play(s_fall, 15);
	}

	/// <summary>
	/// Called when [enable].
	/// </summary>
	private void OnEnable()
	{
	}

	/// <summary>
	/// Applies the frame changes.
	/// </summary>
	/// <param name="props">Properties.</param>
	public void ApplyFrameProperties(Retro.Properties props)
	{
		Vector3 force_ = new Vector3(props.force.x, props.force.y);

		// Axes that are not flagged keep their current velocity, so only the flagged axes are set
		// or pushed.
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

		if (props.message.Equals("CameraShake"))
		{
			// The shake only happens while the player is within 3.5 units of the point (3, 0).
			if (Vector2.Distance(new Vector2(3, 0), Engine.player.transform.position) < 3.5f)
			{
				Engine.camera.GetComponent<CameraScript>().Shake(0.1f);
			}
		}
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// </summary>
	/// <param name="col">Col.</param>
	private void OnTriggerEnter2D(Collider2D col)
	{
		//Layer 13 is for Weapon Usage
		if (col.transform.gameObject.layer == 13)
		{
			if (col.transform.name.Equals("Parry"))
			{
				reader.Play(s_parry);

				GameObject.Find("Scarecrow").GetComponent<Scarecrow>().Explode();

				reader.HitStop(0.25f);
				Engine.player.GetComponent<TelnorixAnimator>().HitStop(0.25f);
			}
		}
	}
}
