namespace TalleRex.Core.WebPortal.Components.FormControls.MessageBox;

/// <summary>
/// Kind of a message in the message box; it picks the alert variant and icon.
/// </summary>
public enum MessageBoxType
{
    Info,
    Success,
    Warning,
    Error,
    // The DNS records page's not-found message.
    Danger = Error
}
