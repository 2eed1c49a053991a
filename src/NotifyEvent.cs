/*
 * Serializable type/result event and the list wrapper that getNotifyEvent parses into.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NotifyEvent
{
		public string type;
		public string result;
}


[System.Serializable]
public class NotifyEventWrapper
{
		public List<NotifyEvent> events;
}
