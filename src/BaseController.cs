using UnityEngine;

/// <summary>
/// Base of the scene controllers: reports the notification events that brought the player in,
/// and reschedules the local notifications when the app goes to the background.
/// </summary>
public class BaseController : MonoBehaviour
{
    protected virtual void Awake()
    {
        LocalNotificationManager.LogNotifyEvent();
    }

    public virtual void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            NetNotification.updateNotificationWithTime();
        }
        else
        {
            LocalNotificationManager.LogNotifyEvent();
        }
    }
}
