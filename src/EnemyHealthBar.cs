using UnityEngine;

public class EnemyHealthBar : MonoBehaviour
{
	private SpriteRenderer bar;
	private Life life;
	private float value = 1;
	private int valueChangedTimer;

    // Start is called before the first frame update
    public void Start()
    {
		bar = transform.GetComponent<SpriteRenderer>();
		// The Life component is looked up two levels up, so this bar must sit as a grandchild of
		// the enemy that owns it.
		life = transform.parent.parent.GetComponent<Life>();
		
		valueChangedTimer = -1;
    }

    // Update is called once per frame
    void Update()
    {
    	// The ratio is cast to float so that integer division does not truncate it to 0 or 1. For
    	// example, 30/50 gives 0.6.
    	UpdateHealth(life.health/(float)life.maxHealth);
    	valueChangedTimer--;
    	
    	// The timer counts down once per frame. Once it goes below zero, both the frame and the
    	// fill are hidden until health changes again.
    	if(valueChangedTimer < 0) {
    		transform.parent.GetComponent<SpriteRenderer>().enabled = false;
    		GetComponent<SpriteRenderer>().enabled = false;
    	}
    	if(value <= 0.0f) {
    		transform.parent.GetComponent<SpriteRenderer>().enabled = false;
    		bar.enabled = false;
    	}
    }
    
    public void UpdateHealth(float val) {
    	// Value range is anywhere between 0 and 1
    	if (val != value) {
    		transform.parent.GetComponent<SpriteRenderer>().enabled = true;
    		GetComponent<SpriteRenderer>().enabled = true;
    		
    		// This is 180 frames of visibility after each change, about three seconds at 60 fps.
    		valueChangedTimer = 180;
    	}
    	
    	if (val > 100.0f) {
    		val = 100.0f;
    	} 
    	if (val < 0.0f) {
    		val = 0.0f;
    	}
    	
    	// The displayed value glides toward the real ratio instead of jumping. Because of this,
    	// the val != value check above keeps seeing a difference while the bar is still easing.
    	value = Helpers.EaseDecel(value,val,0.3f); 
    	
    	// Note: The child's position doesn't work unless the hierarchy root has a scale other than (1,1,1)
    	transform.localScale = new Vector3(value,1,1);
    	// The frame copies the root's x scale, so it flips together with the enemy instead of
    	// being mirrored twice.
    	transform.parent.localScale = new Vector3(transform.root.localScale.x,transform.parent.localScale.y,transform.parent.localScale.z);
    }
}
