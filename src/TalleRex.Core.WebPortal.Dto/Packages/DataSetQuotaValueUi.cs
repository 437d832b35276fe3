/*
 * Extends the shared quota value with a quota id, the parent's and available values, and offer,
 * add-on and visibility fields used when editing plan quotas.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class DataSetQuotaValueUi : QuotaValueInfoUi
{
    public int QuotaId { get; set; }
    public int ParentQuotaValue { get; set; }
    public int AvailableQuotaValue { get; set; }
    public string OfferId { get; set; }
    public bool IsO365Addon { get; set; }
    public string O365UnitType { get; set; }
    public bool IsHidden { get; set; }
}
