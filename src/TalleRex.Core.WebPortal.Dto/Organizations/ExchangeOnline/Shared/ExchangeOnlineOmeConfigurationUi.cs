namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;

/// <summary>
/// A Microsoft Purview Message Encryption (OME) configuration of the tenant, offered by the transport rule editor.
/// </summary>
public class ExchangeOnlineOmeConfigurationUi
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
