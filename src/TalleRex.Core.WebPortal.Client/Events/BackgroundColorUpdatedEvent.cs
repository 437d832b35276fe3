/*
 * Event payload carrying an optional background color and image.
 */
namespace TalleRex.Core.WebPortal.Client.Events;

public sealed class BackgroundColorUpdatedEvent
{
    public string? BackgroundColor { get; set; }
    public string? BackgroundImage { get; set; }
}
