/*
 * Yes/no dialog whose yes button quits the application; Start wires this up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuitGameDialog : YesNoDialog
{

	protected override void Start ()
	{
		base.Start ();
		onYesClick = Quit;
	}

	void Quit ()
	{
		Application.Quit ();
	}
}
