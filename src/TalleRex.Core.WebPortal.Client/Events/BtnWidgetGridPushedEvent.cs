/*
 * Event with no data; its type alone is the signal.
 */
namespace TalleRex.Core.WebPortal.Client.Events;

public sealed class BtnWidgetGridPushedEvent
{
    public BtnWidgetGridPushedEvent() { }
}
