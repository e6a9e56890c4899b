using UnityEngine;

/// <summary>
/// Unknown is the first member, so a default QuestStatus value is Unknown.
/// </summary>
public enum QuestStatus
{
	Unknown,
	Started,
	Completed
}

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

public interface UIActionable
{
	void Up ();

	void Down ();

	void Left ();

	void Right ();

	void Forward ();

	void Back ();

	bool CanReceiveFocus ();
}
