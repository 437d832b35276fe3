using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Intune;

/// <summary>
/// Whether an account is in the groups an Intune app is assigned through, with the groups it misses.
/// </summary>
public class IntuneAppMembershipStatus
{
    public int AccountId { get; set; }
    public int ProfileId { get; set; }
    public int SettingId { get; set; }
    public int IntuneAppId { get; set; }
    public Guid AssignedGroupId { get; set; }
    public Guid CompanyPortalGroupId { get; set; }
    public bool IsRequiredGroupMember { get; set; }
    public bool IsCompanyPortalGroupMember { get; set; }
    public List<string> MissingGroupNames { get; set; } = [];
    public bool IsResolved { get; set; }
    public string Note { get; set; }
}
