using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// Outcome of enrolling an address for Microsoft 365 Backup notifications, with the notification settings that now apply.
/// </summary>
public class M365BackupNotificationEnrolmentUi
{
    public string Email { get; set; }
    public bool IsEnabled { get; set; }
    public string AdditionalEvents { get; set; }
    public string RecipientsRole { get; set; }
    public List<string> Recipients { get; set; } = new List<string>();
    public bool AlreadyEnrolled { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
