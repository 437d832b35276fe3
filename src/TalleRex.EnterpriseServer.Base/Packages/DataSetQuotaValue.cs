namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A quota value as offered for a plan or space, with its parent's value, what is still available
/// and, for Microsoft 365 add-ons, the offer it sells.
/// </summary>
public class DataSetQuotaValue : QuotaValueInfo
{
    public int QuotaId { get; set; }
    public int ParentQuotaValue { get; set; }
    public int AvailableQuotaValue { get; set; }
    public string OfferId { get; set; }
    public bool IsO365Addon { get; set; }
    public string O365UnitType { get; set; }
    public bool IsHidden { get; set; }
}
