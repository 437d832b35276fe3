using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Outcome of creating or reading the Microsoft 365 Backup billing policy of a tenant.
/// </summary>
public class M365BackupBillingPolicyResult
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public List<M365BackupBillingPolicy> Policies { get; set; } = new List<M365BackupBillingPolicy>();
    public M365BackupBillingPolicy OurPolicy { get; set; }
    public bool Created { get; set; }
    public string AdminUrl { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded => string.IsNullOrEmpty(ErrorMessage);
}
