using UnityEngine;

public class WorkTableTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OpenMenu() {
		// The menu is searched among the parent's children on every call.
		transform.parent.GetComponentInChildren<MenuController>().OpenMenu();
	}
}
