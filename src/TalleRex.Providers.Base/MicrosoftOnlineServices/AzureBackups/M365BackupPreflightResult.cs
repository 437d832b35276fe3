using TalleRex.Providers.Base.Common;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Checks run before Microsoft 365 Backup is turned on or taken over for a tenant.
/// </summary>
public class M365BackupPreflightResult
{
    /// <summary>What the operation did, step by step, for the panel to show.</summary>
    public ExternalLog Log { get; set; } = new();

    public List<string> RequiredRoles { get; set; }
    public List<string> RecommendedRoles { get; set; }
    public List<string> GrantedRoles { get; set; }
    public List<string> MissingRoles { get; set; }
    public List<string> MissingRecommendedRoles { get; set; }
    public bool RolesChecked { get; set; }
    public string TokenApplicationId { get; set; }
    public bool? HasBackupEntitlement { get; set; }
    public List<string> EntitlingServicePlans { get; set; }
    public string LicenceCheckError { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
    public bool CanProceed { get; set; }
}
