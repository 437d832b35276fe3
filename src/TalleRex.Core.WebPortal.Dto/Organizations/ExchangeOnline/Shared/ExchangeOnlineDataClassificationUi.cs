namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;

/// <summary>
/// A sensitive information type (data classification) of the tenant, offered by the transport rule editor.
/// </summary>
public class ExchangeOnlineDataClassificationUi
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
