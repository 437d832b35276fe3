using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Outcome of enrolling a tenant for Microsoft 365 Backup change notifications.
/// </summary>
public class M365BackupNotificationEnrolmentResult
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public string Email { get; set; }
    public bool IsEnabled { get; set; }
    public string AdditionalEvents { get; set; }
    public string RecipientsRole { get; set; }
    public List<string> Recipients { get; set; } = new List<string>();
    public bool AlreadyEnrolled { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
