namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// Filter of the Office 365 offer list: search text, and flags / resource group passed as text (empty for no filter).
/// </summary>
public class O365OffersFilter
{
    public string Query { get; set; }
    public string NotAvailable { get; set; }
    public string OnlyInUse { get; set; }
    public string ResourceGroup { get; set; }
}
