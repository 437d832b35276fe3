/*
 * Describes one quota as shown to a user: title and name parts, allocated and used values,
 * exhaustion and permission flags, type and group ids, and an optional nested QuotaUi.
 */
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class QuotaValueInfoUi
{
    public string QuotaTitle { get; set; }
    public string MosQuotaNamePrefix { get; set; }
    public int QuotaAllocatedValue { get; set; }
    /// <summary>
    /// Kept separate from QuotaUsedValue; this class does not relate the two.
    /// </summary>
    public int QuotaUsedValueCurrentOrganization { get; set; }
    public int QuotaUsedValue { get; set; }
    public bool QuotaExhausted { get; set; }
    public string QuotaName { get; set; }
    public QuotaUi? Quota { get; set; }
    public string QuotaDescription { get; set; }
    public string DisplayNameExtraSuffix { get; set; }
    public string RenewingSuffix { get; set; }
    public int QuotaTypeId { get; set; }
    public int GroupId { get; set; }
    public bool Allowed { get; set; }
    /// <summary>
    /// Nullable, so a quota may carry no default.
    /// </summary>
    public int? DefaultValue { get; set; }
    public string QuotaMultiplier { get; set; }
    public bool IsCloudQuota { get; set; }
}
