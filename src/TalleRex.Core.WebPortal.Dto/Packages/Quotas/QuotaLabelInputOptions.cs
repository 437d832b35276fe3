/*
 * Inputs for building a quota label: limit, used and available counts, usage by others, an
 * organization text flag, name, package and quota type.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages.Quotas;

public class QuotaLabelInputOptions
{
    public int QuotaValue { get; set; }
    public bool InTheOrganizationText { get; set; }
    public int QuotaUsedOthersValue { get; set; }
    public int QuotaUsedValue { get; set; }
    public string? QuotaName { get; set; }
    public int PackageId { get; set; }
    public QuotaTypeUi QuotaTypeId { get; set; }
    public int QuotaAvailable { get; set; }
}
