/*
 * Drives a thrown object's animation and its reaction to a parry. Throw mirrors the sprite to
 * match its facing and plays one of two attack sheets. ApplyFrameProperties applies per-frame
 * force or velocity and can shake the camera. Touching a collider named Parry on layer 13 plays
 * the parry sheet, calls Falconed and HitStop on the object found by name, and calls HitStop on
 * the player.
 */
using Retro;
using UnityEngine;

public class HarrietteQuill : MonoBehaviour
{
    public Sheet s_attack;
    public Sheet s_attack2;
    public Sheet s_parry;
    private TelnorixAnimator reader;
    private Rigidbody2D body;

    private void Start()
    {
        reader = GetComponent<TelnorixAnimator>();
        body = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
    }

    void OnEnable()
    {
    }

    public void Throw(bool facingRight)
    {
        // Fetches the components here too, because Throw can run before Unity calls Start.
        Start();
        if (facingRight)
        {
			transform.localScale= new Vector3(1,1); 
            reader.Play(s_attack,false);
        }
        else
        {
			transform.localScale= new Vector3(-1,1); 
            reader.Play(s_attack2, false);
        }
    }

	public void ApplyFrameProperties(Properties props)
	{
		Vector3 force = new Vector3(props.force.x, props.force.y);
		// Only the flagged axes are driven; the other axis keeps the body's current velocity.
		if(props.x||props.y)
		{
			if(!props.x)
				force.x = body.velocity.x;
			if(!props.y)
				force.y = body.velocity.y;
			if(props.setAbsolute)		
				body.velocity = force;
			else
				body.AddForce(force);
		}
		if(props.message.Equals("CameraShake"))
		{
			Engine.camera.GetComponent<CameraScript>().Shake(0.1f);
		}
	}

	void OnTriggerEnter2D(Collider2D col){
		if(col.transform.gameObject.layer == 13 && col.transform.name.Equals("Parry")){
			reader.Play(s_parry,false);
			GameObject.Find("Harriette").GetComponent<Harriette>().Falconed(col);
			GameObject.Find("Harriette").GetComponent<TelnorixAnimator>().HitStop(0.25f);
			Engine.player.GetComponent<TelnorixAnimator>().HitStop(0.25f);
		}
	}
}
