/// <summary>
/// Three states a quest can be in: unknown, started or completed.
/// </summary>
public enum QuestStatus
{
	Unknown,
	Started,
	Completed
}
