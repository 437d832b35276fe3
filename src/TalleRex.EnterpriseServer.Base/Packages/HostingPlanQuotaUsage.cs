namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// How much of one quota of a plan a space built on it uses.
/// </summary>
public class HostingPlanQuotaUsage
{
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string Username { get; set; }
    public string QuotaName { get; set; }
    public int Usages { get; set; }
}
