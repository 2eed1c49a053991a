/// <summary>
/// Two promotion types: QuitDialog is 0 and PopupDialog is 1.
/// </summary>
public enum PromoteType
{
	QuitDialog,
	PopupDialog,
}
