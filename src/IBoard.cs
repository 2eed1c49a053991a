	
	/// <summary>
	/// Interface with a text setter and getter, SetText and GetText.
	/// </summary>
	interface IBoard
	{
		void SetText ( string str );
		string GetText ();
	}
