/*
 * Event without fields; publishing this type is itself the notification.
 */
namespace TalleRex.Core.WebPortal.Client.Events;

public class CheckInEvent
{
    public CheckInEvent() {}
}
