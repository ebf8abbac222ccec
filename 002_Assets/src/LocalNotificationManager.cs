using System.Linq;
using UnityEngine;

/// <summary>
/// Schedules a local notification for each building of the current base that is still being
/// built, so the player hears when it is done.
/// </summary>
public class LocalNotificationManager : MonoBehaviour
{
    public static LocalNotificationManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Drops the notifications scheduled before and schedules them anew.
    /// </summary>
    public void Start()
    {
        var manager = UTNotifications.Manager.Instance;
        manager.CancelAllNotifications();
        if (World.Instance == null || World.Instance.CurrentBase == null)
        {
            return;
        }

        foreach (var building in World.Instance.CurrentBase.Buildings().Where(p => p.AvailableFrom > Server.TimeStamp))
        {
            manager.ScheduleNotification((int) (building.AvailableFrom - Server.TimeStamp), Application.productName, building.ObjectId.ToString(), (int) building.Id);
        }
    }
}
