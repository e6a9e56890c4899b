/*
 * Draws the health and energy bars for the object named "Armin" and shakes the whole HUD. Start
 * caches the bar transforms, sizes each bar frame and places its cap from the maximum values, and
 * builds two eased animations per stat: a fast 0.3 s foreground fill and a slower 1.0 s background
 * trail. Each Update compares the current values with last frame's and, on a change, restarts both
 * animations from the old value to the new one. It then steps them and scales each fill as a
 * fraction of its bar's width. Shake retargets the two shake animations that Update writes into
 * the local position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HUD : MonoBehaviour {

	public GameObject HUDBase; 

	// Health
	public GameObject health_bar_object; 
	public GameObject health_value_object; 
	public GameObject health_value_bg_object; 
	public GameObject health_cap_object;
	private Transform health_bar;
	private Transform health_value;
	private Transform health_value_bg;
	private Transform health_cap;

	// Energy
	public GameObject energy_bar_object;
	public GameObject energy_value_object;
	public GameObject energy_value_bg_object;
	public GameObject energy_cap_object;
	private Transform energy_bar;
	private Transform energy_value;
	private Transform energy_value_bg;
	private Transform energy_cap;

	private Life life;
	private float originX;
	private SimpleAnimation health;
	private SimpleAnimation health_bg;
	/// <summary>
	/// Starts at 0, so the first Update sees any nonzero health as a change and animates from 0.
	/// </summary>
	private float prevHealth;
	private SimpleAnimation energy;
	private SimpleAnimation energy_bg;
	private float prevEnergy;

	/// <summary>
	/// Each point of maximum becomes half a unit of bar x-scale: maxHealth 100 gives a scale of 50.
	/// </summary>
	private float pixelsPerPoint = 0.5f;

	private SimpleAnimation shakeX;
	private SimpleAnimation shakeY;
	private Vector2 startPosition;

	// Use this for initialization
	public void Start () {
		life = GameObject.Find("Armin").GetComponent<Life>();

		health_bar = health_bar_object.transform;
		health_value = health_value_object.transform;
		health_value_bg = health_value_bg_object.transform;
		health_cap = health_cap_object.transform;

		energy_bar = energy_bar_object.transform;
		energy_value = energy_value_object.transform;
		energy_value_bg = energy_value_bg_object.transform;
		energy_cap = energy_cap_object.transform;
		// Both caps are placed from the health bar's x, so the two bars share a left edge.
		originX = health_bar_object.transform.position.x;

		// With maxHealth 100 and a cap sprite at 100 pixels per unit, the cap sits (100 × 0.5) /
		// 100 = 0.5 units right of the origin.
		health_cap.position = new Vector2(originX + (life.maxHealth * pixelsPerPoint) / health_cap.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit,health_cap.position.y);
		health_bar.localScale = new Vector2(life.maxHealth * pixelsPerPoint,1);

		energy_cap.position = new Vector2(originX + (life.maxEnergy * pixelsPerPoint) / energy_cap.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit,energy_cap.position.y);
		energy_bar.localScale = new Vector2(life.maxEnergy * pixelsPerPoint,1);

		health = new SimpleAnimation(life.maxHealth,life.maxHealth,0.3f, SimpleAnimation.AnimationFunction.EaseOut,false,true);
		health_bg = new SimpleAnimation(life.maxHealth,life.maxHealth,1.0f, SimpleAnimation.AnimationFunction.EaseInOut,false,true);

		energy = new SimpleAnimation(life.maxEnergy,life.maxEnergy,0.3f, SimpleAnimation.AnimationFunction.EaseOut,false,true);
		energy_bg = new SimpleAnimation(life.maxEnergy,life.maxEnergy,1.0f, SimpleAnimation.AnimationFunction.EaseInOut,false,true);

		startPosition = new Vector2(this.transform.localPosition.x,this.transform.localPosition.y);
		shakeX = new SimpleAnimation(startPosition.x,0.03f,0.2f,SimpleAnimation.AnimationFunction.Shake);
		shakeY = new SimpleAnimation(startPosition.y,0.03f,0.2f,SimpleAnimation.AnimationFunction.Shake);
	}
	
	// Update is called once per frame
	void Update () {

		// The background animation runs at the same time but over 1.0 s, so it trails behind the
		// foreground fill.
		if (life.health != prevHealth){
			health.Animate(prevHealth, life.health, true);
			health_bg.Animate(prevHealth, life.health, true);
		}

		if (life.energy != prevEnergy){
			energy.Animate(prevEnergy, life.energy, true);
			energy_bg.Animate(prevEnergy, life.energy, true);
		}

		prevEnergy = life.energy;
		prevHealth = life.health;

		health.Update ();
		health_bg.Update ();
		energy.Update ();
		energy_bg.Update ();

		// Health 60 of 100 on a bar scaled to 50 gives a fill scale of 30.
		health_value.localScale = new Vector2((health.value/life.maxHealth)*health_bar.localScale.x,1);
		energy_value.localScale = new Vector2((energy.value/life.maxEnergy)*energy_bar.localScale.x,1);

		health_value_bg.localScale = new Vector2((health_bg.value/life.maxHealth)*health_bar.localScale.x,1);
		energy_value_bg.localScale = new Vector2((energy_bg.value/life.maxEnergy)*energy_bar.localScale.x,1);

		shakeX.Update ();
		shakeY.Update ();
		// The two-argument Vector3 has z = 0, so the HUD's local z is reset to 0 every frame.
		transform.localPosition = new Vector3(shakeX.value,shakeY.value);
	}

	public void Shake(float duration, float intensityInPixels){
		// Pixels to units at 100 pixels per unit, as CameraScript.Shake converts them.
		shakeX.duration = duration;
		shakeY.duration = duration;
		// An intensity of 5 becomes an amplitude of 0.05 around the resting position.
		shakeX.Animate(startPosition.x, intensityInPixels * 0.01f, true);
		shakeY.Animate(startPosition.y, intensityInPixels * 0.01f, true);
	}
}
