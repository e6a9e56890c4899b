/*
 * Declares what an interactable object exposes: collider, position, interactability, collision
 * triggering, triggering and execution.
 */
using UnityEngine;

public interface Interactable
{
	BoxCollider2D GetCollider ();

	Vector3 GetPosition ();

	bool CanInteract ();

	void SetInteractability (bool interactability);

	bool IsTriggeredOnCollision ();

	void Trigger ();

	void Execute ();

	void Refresh (bool important, bool triggerOnCollision);
}
