using UnityEngine;

public class DustFall : MonoBehaviour
{
	TelnorixAnimator reader;

    // Start is called before the first frame update
    void Start()
    {
    	reader = GetComponent<TelnorixAnimator>();
    }
    
    void OnEnable() {
    	reader = GetComponent<TelnorixAnimator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Once the fall sheet stops, the object hides itself until Fall is called again.
        if(!reader.IsPlaying()) {
           gameObject.SetActive(false);
        }
    }
    
    public void Fall() {
    	// Only x is randomised, within ±2.5 world units. The height stays where the object already
    	// sits.
    	transform.position = new Vector3(Random.Range(-2.5f,2.5f),transform.position.y);
    	reader.Play(reader.mySheet,10,false,true);
    }
}
