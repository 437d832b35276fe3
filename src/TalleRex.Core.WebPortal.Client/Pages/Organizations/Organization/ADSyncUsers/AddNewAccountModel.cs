/*
 * Form model for adding an account: a domain name and a nullable service level, both marked with
 * LocRequired.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ADSyncUsers;

public class AddNewAccountModel
{
    [LocRequired]
    public string? DomainName { get; set; }
    
    [LocRequired]
    public int? ServiceLevel { get; set; }
}
