using UnityEngine;

public class DustCloud : MonoBehaviour
{
	public Retro.Sheet s_cloud;
	public Retro.Sheet s_cloud2;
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
        // The cloud deactivates itself once its one-shot sheet finishes, so a pool can reuse it
        // simply by reactivating it.
        if(!reader.IsPlaying()) {
           gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The grounded flag picks s_cloud; an airborne puff uses s_cloud2. Both play once at 12 fps.
    /// </summary>
    public void Explode(Vector3 pos, bool grounded) {
    	transform.position = pos;
    	if (grounded) {
    		reader.Play(s_cloud,12,false,true);
    	} else {
    		reader.Play(s_cloud2,12,false,true);
    	}
    }
}
