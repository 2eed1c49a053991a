using UnityEngine;
using System;

public class CalendaDayTxt : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Shows the device's local day of month, for example "7".
		CExtension.SetText (this.gameObject, DateTime.Now.Day + "");

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
