/// <summary>
/// Six input actions an implementer answers, and whether it can take focus.
/// </summary>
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
