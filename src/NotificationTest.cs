/*
 * MonoBehaviour declaring Unity's Awake and OnApplicationPause callbacks.
 */
using UnityEngine;
using Kakera;

public class NotificationTest : MonoBehaviour 
{
	void Awake()
	{
	}
	
	
	void OnApplicationPause(bool paused)
	{
	}
}
