/// <summary>
/// Five display modes for dialogs, valued 0 to 4 in declared order.
/// </summary>
public enum DialogShow 
{
	DONT_SHOW_IF_OTHERS_SHOWING,
	REPLACE_CURRENT,
	STACK,
	SHOW_PREVIOUS,
	OVER_CURRENT	
}
