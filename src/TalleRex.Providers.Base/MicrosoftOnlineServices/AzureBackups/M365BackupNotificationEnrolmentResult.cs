using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Outcome of enrolling a tenant for Microsoft 365 Backup change notifications.
/// </summary>
public class M365BackupNotificationEnrolmentResult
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
