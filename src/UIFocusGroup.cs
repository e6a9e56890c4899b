/*
 * Holds fallback menu events that UIFocus items invoke directly. Its own handlers go through
 * DoButton, which invokes the event whenever the field isn't null, without UIFocus's listener
 * check, and bumps only for a null event.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIFocusGroup : MonoBehaviour {

	public UIFocus focus;

	public UnityEvent u;
	public UnityEvent d;
	public UnityEvent l;
	public UnityEvent r;
	public UnityEvent lb;
	public UnityEvent rb;
	public UnityEvent f;
	public UnityEvent b;

	public void Start () {
		
	}
	
	public void Update () {
		
	}

	public void Up() {
		DoButton(u);
	}

	public void Down() {
		DoButton(d);
	}

	public void Left() {
		DoButton(l);
	}

	public void Right() {
		DoButton(r);
	}

	public void LeftBumper() {
		DoButton(lb);
	}

	public void RightBumper() {
		DoButton(rb);
	}

	public void Forward() {
		DoButton(f);
	}

	public void Back() {
		DoButton(b);
	}

	private void DoButton(UnityEvent x) {
		if(x != null) {
			x.Invoke();
		} else {
			MenuController.PlayBump();
		}
	}
}
