/// <summary>
/// Holds request and to strings; getString returns the to field.
/// </summary>
public class InviteResult
{
	public string request;
	public string to;

	public void setRequest (string request) 
	{
		this.request = request;
	}

	public string getRequest () 
	{
		return request;
	}

	public string getString () 
	{
		return to;
	}
}
