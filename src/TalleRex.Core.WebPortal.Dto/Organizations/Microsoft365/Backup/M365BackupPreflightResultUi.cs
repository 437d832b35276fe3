using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// Result of the Microsoft 365 Backup pre-flight check: the Entra roles required, recommended,
/// granted and missing, and whether the tenant holds a backup licence. HasBackupEntitlement is null
/// when the licence could not be checked (LicenceCheckError then says why). Written from the mapper
/// and the backup settings page.
/// </summary>
public class M365BackupPreflightResultUi
{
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
