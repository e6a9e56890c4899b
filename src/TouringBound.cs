/*
 * Wraps each tourist horizontally between two bound objects: moving past either bound puts it at
 * the other bound's x, keeping its y.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouringBound : MonoBehaviour
{
	public GameObject leftBound;
	public GameObject rightBound;
	public List<GameObject> tourists;


	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		foreach (GameObject go in tourists) {
			if (go.transform.position.x < leftBound.transform.position.x) {
				// The two-argument Vector3 constructor sets z to 0.
				go.transform.position = new Vector3 (rightBound.transform.position.x, go.transform.position.y);
			}
			if (go.transform.position.x > rightBound.transform.position.x) {
				go.transform.position = new Vector3 (leftBound.transform.position.x, go.transform.position.y);
			}
		}
	}
}
