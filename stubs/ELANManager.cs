// Stand-in for the ELAN local-notification plug-in (the device's notification scheduler): it keeps
// the scheduled notifications in a list, with ids that count up from 1; cancel removes one or all.
// Nothing is shown: Pending lets the host and tests see what is scheduled.
using System.Collections.Generic;

public class ELANNotification
{
    public int Id;
    public string Title;
    public string Message;

    /// <summary>
    /// Seconds from scheduling until the notification is due.
    /// </summary>
    public int Delay;
}

public static class ELANManager
{
    private static List<ELANNotification> pending = new List<ELANNotification>();
    private static int lastId;

    /// <summary>
    /// The scheduled notifications, oldest first.
    /// </summary>
    public static IReadOnlyList<ELANNotification> Pending
    {
        get { return pending.AsReadOnly(); }
    }

    public static int SendNotification(string title, string message, int delay)
    {
        lastId++;
        pending.Add(new ELANNotification { Id = lastId, Title = title, Message = message, Delay = delay });
        return lastId;
    }

    public static void CancelLocalNotification(int id)
    {
        pending.RemoveAll(notification => notification.Id == id);
    }

    public static void CancelAllNotifications()
    {
        pending.Clear();
    }
}
