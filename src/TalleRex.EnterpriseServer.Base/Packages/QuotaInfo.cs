using TalleRex.EnterpriseServer.Base.Licensing;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A quota with its resource group, type and the value used of it (esSystem.GetQuotas,
/// GetAccountManagementQuotas).
/// </summary>
public class QuotaInfo : LicenseFileQuota
{
    public int GroupId { get; set; }
    public string GroupName { get; set; }
    public string QuotaDescription { get; set; }
    public int QuotaTypeId { get; set; }
    public int QuotaUsedValue { get; set; }
}
