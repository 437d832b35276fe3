namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A quota of a space or plan: what is allocated, what is used, and whether it is used up.
/// </summary>
public class QuotaValueInfo
{
    public string QuotaTitle { get; set; }
    /// <summary>Prefix of the quota names of Microsoft 365 offers: "Mos.O." plus the offer id.</summary>
    public const string MosQuotaNamePrefix = "Mos.O.";
    public int QuotaAllocatedValue { get; set; }
    public int QuotaUsedValueCurrentOrganization { get; set; }
    public int QuotaUsedValue { get; set; }
    public bool QuotaExhausted { get; set; }
    public string QuotaName { get; set; }
    public string QuotaDescription { get; set; }
    public string DisplayNameExtraSuffix { get; set; }
    public string RenewingSuffix { get; set; }
    public int QuotaTypeId { get; set; }
    public int GroupId { get; set; }
    public bool Allowed { get; set; }
    public int? DefaultValue { get; set; }
    public TalleRex.Base.Access.Quota Quota { get; set; }
    public int QuotaId { get; set; }
}
