using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

/// <summary>
/// The tenant's backup billing policies; after provisioning, OurPolicy is the one bound to this app and Created says whether it was new.
/// </summary>
public class M365BackupBillingPolicyResultUi
{
    public List<M365BackupBillingPolicyUi> Policies { get; set; } = new List<M365BackupBillingPolicyUi>();
    public M365BackupBillingPolicyUi OurPolicy { get; set; }
    public bool Created { get; set; }
    public string AdminUrl { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
