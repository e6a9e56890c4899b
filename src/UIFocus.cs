/*
 * Handles menu input for one focusable item. Each input handler invokes this item's UnityEvent if
 * it has Inspector-wired listeners, otherwise the matching event on the assigned UIFocusGroup if
 * that has them, and otherwise plays the bump sound. CanReceiveFocus reports whether the item
 * shows text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIFocus : MonoBehaviour, UIActionable {

	/// <summary>
	/// Optional fallback whose events answer presses this item leaves unwired.
	/// </summary>
	public UIFocusGroup group;

	/// <summary>
	/// Invoked by Up, Down, Left, Right, LeftBumper, RightBumper, Forward and Back in that order;
	/// GetPersistentEventCount counts only Inspector-added listeners, so listeners added at runtime
	/// with AddListener don't make an event count as wired.
	/// </summary>
	public UnityEvent u;
	public UnityEvent d;
	public UnityEvent l;
	public UnityEvent r;
	public UnityEvent lb;
	public UnityEvent rb;
	public UnityEvent f;
	public UnityEvent b;

	private Text myText;

	void Start () {
		myText = GetComponent<Text>();
	}

	public bool CanReceiveFocus() {
		bool retval = false;
		// myText is set in Start, so this returns false before Start runs, without a Text
		// component, or with empty text.
		if(myText != null && !string.IsNullOrEmpty(myText.text)) {
			retval = true;
		}
		return retval;
	}

	public void Up() {
		if(u.GetPersistentEventCount() > 0) {
			u.Invoke();
		} else if(group != null) {
			if(group.u.GetPersistentEventCount() > 0) {
				group.u.Invoke();
			} else {
				MenuController.PlayBump();
			}
		} else {
			MenuController.PlayBump();
		}
	}

	public void Down() {
		if(d.GetPersistentEventCount() > 0) {
			d.Invoke();
		} else if(group != null) {
			if(group.d.GetPersistentEventCount() > 0) {
				group.d.Invoke();
			} else {
				MenuController.PlayBump();
			}
		} else {
			MenuController.PlayBump();
		}
	}

	public void Left() {
		if(l.GetPersistentEventCount() > 0) {
			l.Invoke();
		} else if(group != null) {
			if(group.l.GetPersistentEventCount() > 0) {
				group.l.Invoke();
			} else {
				MenuController.PlayBump();
			}
		} else {
			MenuController.PlayBump();
		}
	}

	public void Right() {
		if(r.GetPersistentEventCount() > 0) {
			r.Invoke();
		} else if(group != null) {
			if(group.r.GetPersistentEventCount() > 0) {
				group.r.Invoke();
			} else {
				MenuController.PlayBump();
			}
		} else {
			MenuController.PlayBump();
		}
	}

	public void LeftBumper() {
		if(lb.GetPersistentEventCount() > 0) {
			lb.Invoke();
		} else if(group != null) {
			if(group.lb.GetPersistentEventCount() > 0) {
				group.lb.Invoke();
			} else {
				MenuController.PlayBump();
			}
		} else {
			MenuController.PlayBump();
		}
	}

	public void RightBumper() {
		if(rb.GetPersistentEventCount() > 0) {
			rb.Invoke();
		} else if(group != null) {
			if(group.rb.GetPersistentEventCount() > 0) {
				group.rb.Invoke();
			} else {
				MenuController.PlayBump();
			}
		} else {
			MenuController.PlayBump();
		}
	}

	/// <summary>
	/// Unlike the directional handlers, Forward and Back choose a sound after the event: the
	/// forward sound when an event fired, the bump otherwise.
	/// </summary>
	public void Forward() {
		bool played = false;
		if(f.GetPersistentEventCount() > 0) {
			f.Invoke();
			played = true;
		} else if(group != null && group.f.GetPersistentEventCount() > 0) {
			group.f.Invoke();
			played = true;
		} 
		if(played) {
			MenuController.PlayForward();
		} else {
			MenuController.PlayBump();
		}
	}

	/// <summary>
	/// Same routing as Forward, ending in the back sound when an event fired.
	/// </summary>
	public void Back() {
		bool played = false;
		if(b.GetPersistentEventCount() > 0) {
			b.Invoke();
			played = true;
		} else if(group != null && group.b.GetPersistentEventCount() > 0) {
			group.b.Invoke();
			played = true;
		}
		if(played) {
			MenuController.PlayBack();
		} else {
			MenuController.PlayBump();
		}
	}

	/// <summary>
	/// For wiring from Inspector events. GameObject.Find sees only active objects, so objectName must
	/// name an active object in the scene.
	/// </summary>
	public void Message(string objectName, string methodName) {
		GameObject.Find(objectName).SendMessage(methodName);
	}
}
