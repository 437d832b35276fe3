using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// The restore sessions of a tenant, or why they could not be read.
/// </summary>
public class M365BackupRestoreSessionList
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public bool MissingConsent { get; set; }
    public List<M365BackupRestoreSession> Sessions { get; set; } = new List<M365BackupRestoreSession>();
}
